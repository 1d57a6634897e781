/// <summary>
/// Three arrow feedback kinds: nothing, Clock and Bobby.
/// </summary>
public enum Arrowfeedback
{
    nothing,
    Clock,
    Bobby
}
