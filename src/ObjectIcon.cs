/*
 * On Start, shows the sprite that ObjectDatabase maps to the linked object's Ressource type. An
 * object without a Ressource leaves the icon unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectIcon : MonoBehaviour
{
    public GameObject objectLinked;
    Image _itemIcon;
    Ressource _ressourceToDisplay;

    void Start()
    {
        _itemIcon = transform.Find("Item").GetComponent<Image>();
        _ressourceToDisplay = objectLinked.GetComponent<Ressource>();


        if (_ressourceToDisplay != null)
        {
            _itemIcon.sprite = ObjectDatabase.Instance.findSprite(_ressourceToDisplay.Type);
        }
    }
}
