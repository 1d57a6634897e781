/// <summary>
/// Seven clusters, from Object to UIElements, as PoolingManager calls use them.
/// </summary>
public enum Clusters
{
    Object,
    Meuble,
    NPCs,
    NPCModels,
    ObjectModels,
    Particle,
    UIElements
}
