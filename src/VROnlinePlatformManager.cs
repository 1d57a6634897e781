/// <summary>
/// Platform manager whose Init does nothing and whose default language is always "chinese".
/// </summary>
public class VROnlinePlatformManager : PlatformManager
{
    public override void Init()
    {
        return;
    }

    public override string GetDefaultLangagueString()
    {
        return "chinese";
    }
}
