/// <summary>
/// Two things to compare against: Tiers and TutorialDone.
/// </summary>
public enum CompareTo
{
    Tiers,
    TutorialDone
}
