// Saved in GameSystemData: keep the name and the values (Winter = 1 .. Fall = 4, the ids of the "Mois" texts).
public enum lesMois
{
    Winter = 1,
    Spring,
    Summer,
    Fall
}
