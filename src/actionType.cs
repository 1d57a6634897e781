/// <summary>
/// Action kinds valued 0 to 2; button is the default value.
/// </summary>
public enum actionType
{
    button,
    shake,
    twist
}
