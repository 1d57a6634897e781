// Ids into the "TabletMenu" text table (GameTextManager.GetTabletMenuEntry).
public static class TextMenu
{
    public const int NewTier = 10;
    public const int EndTier = 11;
}
