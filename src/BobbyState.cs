/// <summary>
/// Four Bobby states: Idle, Talk, Fear and Happy.
/// </summary>
public enum BobbyState
{
    Idle,
    Talk,
    Fear,
    Happy
}
