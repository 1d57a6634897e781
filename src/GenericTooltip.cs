using TMPro;
using UnityEngine;

// A help tooltip showing one entry of the "Hints" table; RefreshHint reads it again (language, state changes).
public class GenericTooltip : MonoBehaviour
{
    public int HintID;

    public void RefreshHint()
    {
        if (GameTextManager.Instance == null || GameTextManager.Instance.loadedTab == null)
            return;
        TextMeshProUGUI text = GetComponentInChildren<TextMeshProUGUI>(true);
        if (text != null)
            text.text = GameTextManager.Instance.GetHint(HintID);
    }
}
