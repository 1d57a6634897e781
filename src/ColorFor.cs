/// <summary>
/// Six window kinds, from RootWindow to JobsWindow, to pick colors for.
/// </summary>
public enum ColorFor
{
    RootWindow,
    RessourcesWindow,
    ToolsWindow,
    FurnitureWindow,
    SpecialWindow,
    JobsWindow
}
