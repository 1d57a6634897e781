/// <summary>
/// Three game modes: Campaign, Arcade and Sandbox.
/// </summary>
public enum GameMode
{
    Campaign,
    Arcade,
    Sandbox
}
