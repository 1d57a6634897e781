using System;
using TMPro;
using UnityEngine;

// Shows a text of the language tables in this object's text and follows language changes.
// plateformTexts[0] is the text shown (the other entries are for other platforms).
public class GameTextLink : MonoBehaviour
{
    [Serializable]
    public class PlateformText
    {
        public string Type = "HeadDisplay";
        public int ID;
    }

    public PlateformText[] plateformTexts = new PlateformText[] { new PlateformText() };

    private void OnEnable()
    {
        if (GameTextManager.Instance != null)
            GameTextManager.Instance.LanguageChanged.AddListener(SetText);
        SetText();
    }

    private void OnDisable()
    {
        if (GameTextManager.Instance != null)
            GameTextManager.Instance.LanguageChanged.RemoveListener(SetText);
    }

    public void SetText()
    {
        if (GameTextManager.Instance == null || GameTextManager.Instance.loadedTab == null || plateformTexts.Length == 0)
            return;
        TextMeshProUGUI text = GetComponentInChildren<TextMeshProUGUI>(true);
        if (text != null)
            text.text = GameTextManager.Instance.GetText(plateformTexts[0].Type, plateformTexts[0].ID);
    }
}
