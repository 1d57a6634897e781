/*
 * Shows the player's own items, which the parent TraderMaster holds. Rows are rebuilt from
 * trader.playerStuff on enable, and new items arrive through the trader's OnPlayerStuffAdded
 * event. Each change made here is sent back to the trader as a signed delta through
 * AddPlayerStuff. The class can also give everything back by spawning it, with furniture and other
 * objects kept apart, and then empty both lists.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class PlayerStuffContainer : ObjectTagContainer
    {
        private TraderMaster _trader;
        private TraderMaster trader
        {
            get
            {
                // Found in the parents on first use, then cached.
                _trader = _trader != null ? _trader : GetComponentInParent<TraderMaster>();
                return _trader;
            }
        }

        public int Skillpoint
        {
            get
            {
                // Reads the trader's list rather than the rows, and returns 0 when no entry is
                // named "Skillpoint".
                foreach (var data in trader.playerStuff)
                {
                    if (data.name == "Skillpoint")
                    {
                        return data.amount;
                    }
                }
                return 0;
            }
            set
            {
                foreach (var tag in tags)
                {
                    if (tag.data.name == "Skillpoint")
                    {
                        // Sends the difference to the trader: setting 5 to 3 sends -2, and setting
                        // it to 0 removes the row and sends -5.
                        int previousValue = tag.data.amount;
                        tag.data.amount = value;
                        if (value <= 0)
                        {
                            Destroy(tag.gameObject);
                            tags.Remove(tag);
                            trader.AddPlayerStuff(tag.data, -previousValue);
                        }
                        else
                        {
                            tag.RefreshValue();
                            trader.AddPlayerStuff(tag.data, -(previousValue - value));
                        }
                        break;
                    }
                }
            }
        }
        protected override void Start()
        {
            base.Start();
            trader.OnPlayerStuffAdded += OnPlayerStuffAddedHandler;
        }

        private void OnPlayerStuffAddedHandler(BuyingData data, int amount)
        {
            // Only additions create rows; decreases are handled by this class's own removal code.
            if (amount > 0)
            {
                AddData(data, amount);
            }
        }

        public override void OnTagTrigger(ObjectTag tag)
        {
            if (eventToPlay.Length > 0)
            {
                AkSoundEngine._PostEvent(eventToPlay, gameObject);
            }

            // Only the target's ReceiveTag changes the row's amount, so without a target a click
            // only plays the sound. The delta is sent afterwards: 4 becoming 3 sends -1.
            if (target != null)
            {
                int previousAmount = tag.data.amount;
                target.ReceiveTag(tag);
                if (tag.data.amount <= 0)
                {
                    Destroy(tag.gameObject);
                    tags.Remove(tag);
                    trader.AddPlayerStuff(tag.data, -previousAmount);
                }
                else
                {
                    tag.RefreshValue();
                    trader.AddPlayerStuff(tag.data, tag.data.amount - previousAmount);
                }
            }
        }

        void OnEnable()
        {
            // Locking is turned off, so every row shows its price and quantity.
            allowLock = false;
            PullPlayerStuff();
        }

        public void PullPlayerStuff()
        {
            // Clearing first stops repeated pulls from merging amounts into the existing rows and
            // doubling them.
            Clear();

            foreach (BuyingData data in trader.playerStuff)
            {
                AddData(data);
            }
        }

        public void ReturnToPlayer()
        {
            List<BuyingData> meubles = new List<BuyingData>();
            List<BuyingData> objects = new List<BuyingData>();

            foreach (BuyingData data in trader.playerStuff)
            {
                // Sorted by whether the dealObject has a Meuble component; each entry is wrapped
                // in a new BuyingData before the lists are cleared below.
                if (data.dealObject.GetComponent<Meuble>())
                {
                    meubles.Add(new BuyingData(data));
                }
                else
                {
                    objects.Add(new BuyingData(data));
                }
            }

            MainSpawnerManager.Instance.Spawn(meubles.ToArray(), objects.ToArray(), 0);
            ClearPlayerStuff();
        }

        public void ClearPlayerStuff()
        {
            Clear();
            trader.playerStuff.Clear();
        }

        public void ClearPlayerStuff(System.Predicate<BuyingData> ShouldDeleteData)
        {
            // Matching entries are dropped first; all the remaining ones are then returned to the
            // player and cleared.
            trader.playerStuff.RemoveAll(ShouldDeleteData);
            ReturnToPlayer();
        }
    }
}
