/*
 * Shows a crafted item's icon, looked up by name in ObjectDatabase, beside a quantity text.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FouilleDisplayWrapper : SpawnableObject
{

    public Image icon;
    public TextMeshProUGUI qtyText;

    public void Setup(string craftName, string qty)
    {
        icon.sprite = ObjectDatabase.Instance.findSprite(craftName);
        qtyText.text = qty;
    }
}
