/*
 * Three scrollbar shade sprites, kept as an editable project asset.
 */
using UnityEngine;

public class ScrollbarScriptableAsset : ScriptableObject
{
    public Sprite BothShade;
    public Sprite TopShade;
    public Sprite BotShade;
}
