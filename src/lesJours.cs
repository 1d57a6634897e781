// Saved in GameSystemData: keep the name and the values (Monday = 1 .. Sunday = 7, the ids of the "Jour" texts).
public enum lesJours
{
    Monday = 1,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday,
    Sunday
}
