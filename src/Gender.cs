// CharacterRandomizer tests Gender.Male for the male textures; NPC says Man where Dude and Garde say Male.
public enum Gender
{
    Male,
    Female,
    Man = Male
}
