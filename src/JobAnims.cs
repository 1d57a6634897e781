/// <summary>
/// Job animation states valued 0 to 3; Enter is the default.
/// </summary>
public enum JobAnims
{
    Enter,
    CanBeCompleted,
    CannotBeCompleted,
    Exit
}
