// Parsed by name from the last column of the ressource tab (DealerDatabase).
public enum MarcketType
{
    None,
    Ressource,
    Furniture
}
