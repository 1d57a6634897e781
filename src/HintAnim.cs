/// <summary>
/// Hand hint animations; Nothing is 0, so it is the default value.
/// </summary>
public enum HintAnim
{
    Nothing,
    Fist,
    Grab,
    GrabNThumb,
    Thumb,
    Warning
}
