/// <summary>
/// Four announcer kinds: Basic, GameStart, PostFouille and FirstFouille.
/// </summary>
public enum AnnouncerType
{
    Basic,
    GameStart,
    PostFouille,
    FirstFouille
}
