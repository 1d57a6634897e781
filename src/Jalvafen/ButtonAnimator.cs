/*
 * Adds hover and click feedback to a UI button. On pointer enter, if the cached Button is
 * interactable, it posts a highlight sound and runs a scale pulse. On click it spawns a particle
 * through PoolingManager and sets the start color of its first child's ParticleSystem to the
 * button's normal color. The Button is cached in Start, so events that arrive before Start see
 * null and do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalvafen
{
    public class ButtonAnimator : EventTrigger
    {

        /// <summary>
        /// Holds the running pulse so that a new hover can kill it before restarting, which keeps
        /// pulses from stacking.
        /// </summary>
        private Tween tween;
        private Button button;

        private void Start()
        {
            button = GetComponent<Button>();
        }

        public override void OnPointerEnter(PointerEventData data)
        {
            base.OnPointerEnter(data);
            if (button != null && button.IsInteractable())
            {
                AkSoundEngine._PostEvent("Play_Sfx_UI_Highlight", gameObject);
                Animation();
            }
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

            GameObject particlegobject = PoolingManager.Create(GameSystemScript.Instance.MainParticule[(int)SpawnMainParticuleType.ButtonActive], transform.position, Quaternion.identity, Clusters.Particle);
            var main = particlegobject.transform.GetChild(0).GetComponent<ParticleSystem>().main;
            main.startColor = button.colors.normalColor;
        }

        private void Animation()
        {
            tween.Kill();
            // Scales toward 1.4 over 0.3 seconds with a flash ease, then forces the scale back to
            // one so the button never stays enlarged.
            tween = transform.DOScale(1.4f, 0.3f).SetEase(Ease.InOutFlash, 4, 0.7f).OnComplete(() =>
            transform.localScale = Vector3.one);
        }
    }
}
