/// <summary>
/// Object categories valued 0 to 3; an unset field reads as Craftable.
/// </summary>
public enum ObjectType
{
    Craftable,
    Object,
    Meuble,
    Other
}
