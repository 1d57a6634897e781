/// <summary>
/// Six menu values, where None means no menu is open.
/// </summary>
public enum CurrentMenu
{
    None,
    Root,
    Materials,
    Tools,
    Furniture,
    Jobs
}
