/*
 * Fills a reward entry. SetRepReward looks up the "Description" and "Icon" children on every call,
 * then copies the description text and icon sprite into them; objectName is not displayed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RepRewardWrapper : SpawnableObject
{
    [HideInInspector]
    public string objectName;
    [HideInInspector]
    public string description;
    [HideInInspector]
    public Sprite icon;

    [HideInInspector]
    public TextMeshProUGUI descriptionText;
    [HideInInspector]
    public Image iconImage;

    private void GetReferences()
    {
        descriptionText = transform.Find("Description").GetComponent<TextMeshProUGUI>();
        iconImage = transform.Find("Icon").GetComponent<Image>();
    }

    public void SetRepReward()
    {
        GetReferences();
        iconImage.sprite = icon;
        descriptionText.text = description;
    }
}
