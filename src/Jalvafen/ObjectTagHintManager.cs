/*
 * Hover and click feedback for an ObjectTag row, plus a hint shown on the pointing VR hand. The
 * hint key comes from the name of the tag's container and from the item's sold, sandbox and skill
 * state, and the text is fetched with the item's localized name. The hint is rebuilt on Start, on
 * enable and on every pointer enter, so it follows state changes. Entering shows it on the hand
 * that matches the pointer; leaving or disabling hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NewtonVR;
using DG.Tweening;

namespace Jalvafen
{
    public class ObjectTagHintManager : EventTrigger
    {

        /// <summary>
        /// Keeps its last value when the container name matches none of the cases.
        /// </summary>
        int HintID = 0;
        ObjectTag objTag;
        string textToDisplay;
        NVRHand hand;
        Button button;
        Tweener tween;
        string type = string.Empty;

        void Start()
        {
            objTag = GetComponent<ObjectTag>();
            button = GetComponent<Button>();
            type = objTag.container.gameObject.name;
            RefreshHint();
        }

        void RefreshHint()
        {
            // OnEnable runs before Start, while type is still empty, so that first call returns
            // here and the real lookup begins in Start.
            if (type.Length <= 0)
            {
                return;
            }

            // Market rows choose their key by sold state first, then by sandbox mode and skill
            // unlock; basket and player-stuff rows each use one fixed key.
            if (type.Contains("Marcket"))
            {
                if (objTag.data.isSold)
                {
                    HintID = 4;
                }
                else
                {
                    if (GameSystemScript.Instance.SandboxMode)
                    {
                        if (objTag.data.isSkillSold)
                        {
                            HintID = 40;
                        }
                        else
                        {
                            HintID = 39;
                        }
                    }
                    else
                    {
                        HintID = 38;
                    }
                }
            }
            else if (type.Contains("Basket"))
            {
                HintID = 5;
            }

            else if (type.Contains("YourStuff"))
            {
                HintID = 37;
            }

            // Requires the item's dealObject to carry a Ressource component, whose Type gives the
            // text id for the item name.
            int id = (int)TabReader.Instance.GetProperty(objTag.data.dealObject.GetComponent<Ressource>().Type, TabReader.Property.textId);
            textToDisplay = GameTextManager.Instance.GetHint(HintID, GameTextManager.Instance.GetObjectName(id));
        }

        public override void OnPointerEnter(PointerEventData data)
        {
            base.OnPointerEnter(data);
            if (button != null && button.IsInteractable())
            {
                AkSoundEngine._PostEvent("Play_Sfx_UI_Highlight", gameObject);
                Animation();
            }

            RefreshHint();
            ShowHint(data);
        }
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            PlayParticle();
        }

        private void PlayParticle()
        {
            if (button == null || GameSystemScript.Instance == null)
            {
                return;
            }

            GameObject particle = PoolingManager.Create(GameSystemScript.Instance.MainParticule[(int)SpawnMainParticuleType.ButtonActive], transform.position, Quaternion.identity, Clusters.Particle);
            var main = particle.transform.GetChild(0).GetComponent<ParticleSystem>().main;
            main.startColor = button.colors.normalColor;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            HideHint();
        }

        void OnDisable()
        {
            HideHint();
        }

        void OnEnable()
        {
            RefreshHint();
        }

        void Animation()
        {
            tween.Kill();
            // Starts at 0.8 scale and springs elastically back to 1 over half a second; killing
            // the old tween first stops an unfinished pulse from fighting this one.
            transform.localScale = Vector3.one * 0.8f;
            tween = transform.DOScale(1f, 0.5f).SetEase(Ease.OutElastic);
        }

        public void ShowHint(PointerEventData data)
        {
            // Only pointer ids 0 and 1 map to hands.
            if (data.pointerId < 0 || data.pointerId > 1)
            {
                return;
            }
            // Maps pointer 0 to hand 1 and pointer 1 to hand 0.
            hand = NVRPlayer.Instance.Hands[(data.pointerId - 1) * -1];
            HintManager.One.ShowHint(hand, textToDisplay, HintAnim.Nothing, true);
        }

        public void HideHint()
        {
            // Hides the hint on the last hand that showed one, and does nothing if no hand has.
            if (hand != null)
            {
                HintManager.One.HideHint(hand);
            }
        }
    }
}
