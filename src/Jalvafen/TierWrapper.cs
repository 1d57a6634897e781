/*
 * Shows tier progress. In sandbox mode the tier tags are hidden and a single counter shows "x"
 * followed by the unlocked tier. Otherwise the counter is hidden, SetTier shows the first maxTier
 * tags, and UnlockTier turns on the first child of the first tier tags: tier 2 turns on tags 0 and
 * 1.
 */
using TMPro;
using UnityEngine;

namespace Jalvafen
{
    public class TierWrapper : MonoBehaviour
    {
        public GameObject[] tierTag;
        public GameObject superTracker;
        public TextMeshProUGUI text;
        private void Start()
        {
            if (GameSystemScript.Instance.SandboxMode)
            {
                // text is assigned here only in sandbox mode, so UnlockTier in sandbox depends on
                // Start having run.
                text = superTracker.GetComponentInChildren<TextMeshProUGUI>();
                for (int i = 0; i < tierTag.Length; i++)
                {
                    tierTag[i].SetActive(false);
                }
            }
            else
            {
                superTracker.SetActive(false);
            }
        }
        public void SetTier(int maxTier)
        {
            if (GameSystemScript.Instance.SandboxMode)
            {
                return;
            }

            for (int i = 0; i < tierTag.Length; i++)
            {
                tierTag[i].SetActive(i < maxTier);
            }
        }

        public void UnlockTier(int tier)
        {
            if (GameSystemScript.Instance.SandboxMode)
            {
                text.text = "x" + tier;
            }

            for (int i = 0; i < tierTag.Length; i++)
            {
                tierTag[i].transform.GetChild(0).gameObject.SetActive(i < tier);
            }
        }
    }
}
