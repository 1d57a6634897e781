/*
 * Shows one job reward. SetTag caches the sprite and quantity widgets once and hides the tag when
 * it gets no SubJob. Otherwise it stores the reward's object name and count, then shows the
 * object's sprite from ObjectDatabase next to the count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class RewardTag : MonoBehaviour
    {
        Image objectSprite;
        TextMeshProUGUI quantityTxt;

        SubJob subjob;

        internal string objectGiven;
        internal int quantityGiven;

        bool initialized;
        void Init()
        {
            if (initialized)
            {
                return;
            }
            objectSprite = transform.Find("ObjectSprite").GetComponent<Image>();
            quantityTxt = transform.Find("Quantity").GetComponentInChildren<TextMeshProUGUI>();

            initialized = true;
        }

        public void SetTag(SubJob _subjob)
        {
            Init();

            subjob = _subjob;

            // A null subjob hides the tag and leaves objectGiven and quantityGiven at their
            // previous values.
            gameObject.SetActive(subjob != null);
            if (subjob == null) return;
            objectGiven = _subjob.Object;
            quantityGiven = _subjob.Number;

            objectSprite.sprite = ObjectDatabase.Instance.findSprite(objectGiven);
            quantityTxt.text = quantityGiven.ToString();
        }
    }
}
