/*
 * Market list that files each item into a grid for its category and resyncs its tags from the
 * dealer database. On a tag click it either unlocks the item with skill points in sandbox mode or
 * moves one unit to the target receiver.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class MarcketContainer : ObjectTagContainer
    {
        public DealerTradeScript tradeScript;

        public void Refesh(bool refreshStock = true)
        {
            foreach (ObjectTag tag in tags)
            {
                tag.SyncWithDatabase(refreshStock);
            }
        }

        public override void AddData(BuyingData newData, int amountOverride)
        {
            Transform originalContent = content;

            // The category index picks a child of content, and None falls back to Ressource, so
            // untyped items land in the resource grid.
            int idx = (int)(newData.type == MarcketType.None ? MarcketType.Ressource : newData.type);
            content = content.GetChild(idx).Find("Grid");

            base.AddData(newData, amountOverride);

            // content must be restored here, because the base AddData instantiates under it and
            // later calls expect the original root.
            content = originalContent;
        }
        private void OnEnable()
        {
            content.GetComponent<VerticalLayoutGroup>().SetLayoutHorizontal();
            tradeScript.DealerRefreshUI(false);
        }

        public override void OnTagTrigger(ObjectTag tag)
        {
            if (eventToPlay.Length > 0)
            {
                AkSoundEngine._PostEvent(eventToPlay, gameObject);
            }

            if (GameSystemScript.Instance.SandboxMode && tag.data.isSkillSold && !tag.data.isSold)
            {
                if (tradeScript == null)
                {
                    Debug.LogError("TradeScript is null and we tried to unlock an item with skill point.");
                    return;
                }
                tradeScript.TryUnlock(tag);
            }
            else
            {
                // Unlike the base container, this one never removes the tag when the amount
                // reaches zero; RefreshValue decides how the tag is then shown.
                tag.data.amount--;
                tag.RefreshValue();

                if (target != null)
                {
                    target.ReceiveTag(tag);
                }
            }
        }
    }
}
