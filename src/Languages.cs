// The int value indexes the per-language inspector arrays (GameTextManager.LanguageTabs, LanguageSizes, ...);
// English = 0 is their fallback. The names are saved in settings.truc, so keep them as they are.
public enum Languages
{
    English,
    French,
    Spanish,
    Russian,
    Japanese,
    Korean,
    Chinese,
    TraditionalChinese
}
