/// <summary>
/// Talk states valued 0 to 6 in order; Mad is the default.
/// </summary>
public enum TalkStatus
{
    Mad,
    Mumbling,
    Surprise,
    Welcome,
    Buying,
    Coughing,
    Whistling
}
