/*
 * Base list of ObjectTags built from BuyingData. AddData merges an item into the existing row with
 * the same name, or instantiates a new tag under content with a new BuyingData built from the
 * caller's data. OnTagTrigger takes one unit out of a row and hands the tag to the target
 * receiver, and ReceiveTag adds one unit back, so two containers that target each other pass items
 * back and forth.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalvafen
{
    public class ObjectTagContainer : ObjectTagReceiver
    {
        public ObjectTagReceiver target;

        public Transform content;
        public GameObject objectTag;

        /// <summary>
        /// When true, rows for unsold items may be shown locked; see ObjectTag.RefreshValue.
        /// </summary>
        internal bool allowLock = true;

        internal List<ObjectTag> tags = new List<ObjectTag>();

        protected virtual void Start()
        {

        }

        public BuyingData[] GetBuyingData()
        {
            List<BuyingData> data = new List<BuyingData>();
            foreach (ObjectTag tag in tags)
            {
                data.Add(tag.data);
            }

            return data.ToArray();
        }

        /// <summary>
        /// Sum of amount × value over all rows: 3 × 5 plus 2 × 10 gives 35.
        /// </summary>
        internal int totalValue
        {
            get
            {
                int val = 0;
                foreach (ObjectTag tag in tags)
                {
                    val += tag.data.amount * tag.data.value;
                }

                return val;
            }
        }

        public void AddData(BuyingData[] datas)
        {
            for (int i = 0; i < datas.Length; i++)
            {
                AddData(datas[i]);
            }
        }

        public void AddData(BuyingData newData)
        {
            AddData(newData, newData.amount);
        }

        /// <summary>
        /// Rows are matched by name, not by id. An existing row adds amountOverride to its own
        /// data; a new row gets a new BuyingData whose amount is replaced by amountOverride.
        /// container is set before SetTag because RefreshValue reads allowLock.
        /// </summary>
        public virtual void AddData(BuyingData newData, int amountOverride)
        {
            bool found = false;
            foreach (ObjectTag tag in tags)
            {
                if (tag.data.name == newData.name)
                {
                    tag.data.amount += amountOverride;
                    tag.RefreshValue();
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                ObjectTag tag = Instantiate(objectTag, content.transform).GetComponent<ObjectTag>();
                BuyingData dataCopy = new BuyingData(newData);
                dataCopy.amount = amountOverride;
                tag.container = this;
                tag.SetTag(dataCopy);

                tags.Add(tag);
            }
        }

        public void Clear()
        {
            foreach (ObjectTag tag in tags)
            {
                Destroy(tag.gameObject);
            }
            // Destroy takes effect at the end of the frame, but the list is emptied at once, so
            // later calls see no rows.
            tags.Clear();
        }

        public virtual void OnTagTrigger(ObjectTag tag)
        {
            if (eventToPlay.Length > 0)
            {
                AkSoundEngine._PostEvent(eventToPlay, gameObject);
            }

            tag.data.amount--;

            // At zero the row is destroyed and removed from the list; because Destroy is deferred
            // to the end of the frame, the target below can still read tag.data.
            if (tag.data.amount <= 0)
            {
                Destroy(tag.gameObject);
                tags.Remove(tag);
            }
            else
            {
                tag.RefreshValue();
            }

            if (target != null)
            {
                target.ReceiveTag(tag);
            }
        }

        public string eventToPlay;

        public override void ReceiveTag(ObjectTag tagSent)
        {
            // Adds one unit per call, whatever amount the sender holds.
            AddData(tagSent.data, 1);
        }
    }
}
