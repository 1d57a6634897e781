using System;
using System.Collections.Generic;
using TMPro;

// The fallback fonts (extra glyphs) a language needs on top of the game's base fonts.
[Serializable]
public class FallBackFonts
{
    public string language;
    public TMP_FontAsset[] fonts;

    public void Apply(TMP_FontAsset[] baseFonts)
    {
        foreach (TMP_FontAsset baseFont in baseFonts)
        {
            if (baseFont != null)
                baseFont.fallbackFontAssetTable = new List<TMP_FontAsset>(fonts ?? new TMP_FontAsset[0]);
        }
    }
}
