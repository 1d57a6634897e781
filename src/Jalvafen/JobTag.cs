/*
 * Shows one objective tag in a job window. SetTag shows or hides the tag and fills its icon and
 * count from a SubJob, and Refresh ticks its state once the current count reaches the required
 * one.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    /// <summary>
    /// Represents a job tag of the JobWindow.
    /// </summary>
    public class JobTag : MonoBehaviour
    {
        internal StateTag state;
        Image objectSprite;
        TMPro.TextMeshProUGUI quantityTxt;

        SubJob subjob;
        internal string objectGiven;
        internal int quantityGiven;
        bool initialized;

        void Init()
        {
            // SetTag calls this on every use, so the child lookups run on the first call only.
            if (initialized)
                return;

            objectSprite = transform.Find("ObjectSprite").GetComponent<Image>();
            quantityTxt = transform.Find("Quantity").GetComponentInChildren<TMPro.TextMeshProUGUI>();
            state = GetComponentInChildren<StateTag>();
            initialized = true;
        }

        public void SetTag(SubJob _subjob)
        {
            Init();

            subjob = _subjob;

            // A null SubJob hides the tag and leaves objectGiven and quantityGiven at their
            // previous values.
            gameObject.SetActive(subjob != null);
            if (subjob == null)
                return;

            objectGiven = _subjob.Object;
            quantityGiven = _subjob.Number;
            
            objectSprite.sprite = ObjectDatabase.Instance.findSprite(subjob.Object);
            quantityTxt.text = subjob.Number.ToString();
        }

        public void Refresh()
        {
            // Needs an earlier SetTag with a non-null SubJob; for example, CurrentNumber 3 against
            // Number 2 counts as met.
            state.SetState(subjob.CurrentNumber >= subjob.Number);
        }
    }
}
