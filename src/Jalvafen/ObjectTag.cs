/*
 * One item row in a trade list. SetTag caches the child widgets once through Init, stores the
 * BuyingData and renders it. RefreshValue picks one of three views: priced with quantity and a
 * price-variation arrow, a sandbox lock that skill points can open, or a plain lock. The owning
 * container must be set before SetTag because RefreshValue reads its allowLock, and clicks are
 * passed back to that container.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class ObjectTag : MonoBehaviour
    {
        internal ObjectTagContainer container;
        internal BuyingData data;

        Button button;
        Image objectSprite;

        GameObject valueObject;
        TextMeshProUGUI valueTxt;

        GameObject quantityObject;
        TextMeshProUGUI quantityTxt;

        GameObject lockTag;
        TextMeshProUGUI lockTagTxt;
        Image lockTagImage;

        GameObject variationObject;
        Animator variationAnim;

        GameObject SoldoutObject;

        bool initialized;
        /// <summary>
        /// Looks up children by fixed names, so the prefab needs ObjectSprite, SoldOut, Price, Lock
        /// with a child named lock, Quantity and an Animator; the flag makes repeat calls do
        /// nothing.
        /// </summary>
        void Init()
        {
            if (initialized)
            {
                return;
            }
            objectSprite = transform.Find("ObjectSprite").GetComponent<Image>();
            SoldoutObject = transform.Find("SoldOut").gameObject;
            valueObject = transform.Find("Price").gameObject;
            valueTxt = valueObject.GetComponentInChildren<TextMeshProUGUI>();
            lockTag = transform.Find("Lock").gameObject;
            lockTagTxt = lockTag.GetComponentInChildren<TextMeshProUGUI>();
            lockTagImage = lockTag.transform.Find("lock").GetComponent<Image>();
            quantityObject = transform.Find("Quantity").gameObject;
            quantityTxt = quantityObject.GetComponentInChildren<TextMeshProUGUI>();
            variationAnim = GetComponentInChildren<Animator>();

            variationObject = variationAnim.gameObject;

            button = GetComponent<Button>();

            initialized = true;
        }

        void OnEnable()
        {
            // A tag enabled before SetTag has no data yet; once it has data, the variation is set
            // again here, because UpdateVariation skips an inactive animator.
            if (data != null)
            {
                UpdateVariation();
            }
        }
        public void SetTag(BuyingData _data)
        {
            Init();

            data = _data;
            objectSprite.sprite = data.iconToDisplay;
            RefreshValue();
        }

        public void SyncWithDatabase(bool refreshStock = true)
        {
            //Game object of the dealer sold
            BuyingData dealerData = DealerDatabase.Instance.itemsVendusAuJoueur[data.id];
            data.isSold = dealerData.isSold;

            if (refreshStock)
            {
                data.amount = dealerData.amount;
                data.value = dealerData.value;
                data.percentageValue = dealerData.percentageValue;
            }

            data.isSkillSold = dealerData.isSkillSold;
            data.skillValue = dealerData.skillValue;

            RefreshValue();
        }

        public void RefreshValue()
        {
            // Everything is hidden first, so each branch shows only its own parts.
            valueObject.SetActive(false);
            quantityObject.SetActive(false);
            variationObject.SetActive(false);
            lockTag.SetActive(false);

            int value = data.value;

            // The priced view is used when the item is sold or the container turns locking off.
            // The button is enabled only while amount is above zero: an amount of 0 shows SoldOut
            // and disables the button.
            if (data.isSold || !container.allowLock)
            {
                valueObject.SetActive(value > 0);
                valueTxt.text = value.ToString();

                quantityObject.SetActive(true);
                quantityTxt.text = data.amount.ToString();

                variationObject.SetActive(true);

                button.interactable = data.amount > 0;

                SoldoutObject.SetActive(data.amount <= 0);

                UpdateVariation();
            }
            else if (GameSystemScript.Instance.SandboxMode)
            {
                lockTag.SetActive(true);

                lockTagTxt.text = data.skillValue.ToString();

                if (data.isSkillSold)
                {
                    // The pulse plays only when the button was off, that is, at the moment an item
                    // becomes unlockable, and not on every refresh.
                    if (!button.interactable)
                    {
                        transform.DOScale(1.2f, 0.3f).SetEase(Ease.InOutFlash, 4, 0.7f).OnComplete(() =>
                transform.localScale = Vector3.one);
                    }

                    lockTagImage.color = Color.green;
                    button.interactable = true;
                }
                else
                {
                    lockTagImage.color = Color.white;
                    button.interactable = false;
                }
            }
            else
            {
                lockTag.SetActive(true);
                button.interactable = false;
            }
        }

        void UpdateVariation()
        {
            if (variationAnim.isActiveAndEnabled)
            {
                variationAnim.SetInteger("variation", GetVariation());
            }
        }

        /// <summary>
        /// Compares the current value with the base price from TabReader, rounded to an int, and
        /// returns the sign. A value of 12 against a base of 10.4 gives 12 − 10 = 2, so the result
        /// is 1; an equal value gives 0 and a lower one gives -1.
        /// </summary>
        int GetVariation()
        {
            //get the difference between value and the base value
            int difference = data.value - Mathf.RoundToInt(TabReader.Instance.GetProperty(data.name, 1));

            if (difference == 0)
                return 0;

            return (int)Mathf.Sign(difference);
        }

        public void OnClick()
        {
            container.OnTagTrigger(this);
        }
    }
}
