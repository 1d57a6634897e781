/// <summary>
/// Three furniture kinds: None, Basic and Robinet.
/// </summary>
public enum FurnitureType
{
    None,
    Basic,
    Robinet
}
