/*
 * Shows reputation progress from DealerDatabase as a slider ratio RepLvl / RepToReach, and as
 * "RepLvl/RepToReach" text. GetReferences must run before Refresh. Refresh tweens the slider only
 * when the ratio changed, playing particles until the tween completes.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RepBarWrapper : SpawnableObject
{
    public TextMeshProUGUI repText;
    public float repValue;
    public float slideTime = 1f;
    private Slider repBarSlider;
    private float lastRepValue;
    private DG.Tweening.Tweener repTween;
    private ParticleSystem parts;

    public void GetReferences()
    {
        repBarSlider = GetComponent<Slider>();
        // lastRepValue is not set here and starts at 0, so the first Refresh tweens unless the
        // ratio is 0.
        repValue = GetRepValue();
        repBarSlider.value = repValue;
        parts = GetComponentInChildren<ParticleSystem>();
    }

    public void Refresh()
    {
        if (repBarSlider == null)
        {
            Debug.LogError("No repSlider Found !");
            return;
        }
        repValue = GetRepValue();
        if (repValue != lastRepValue)
        {
            repTween = repBarSlider.DOValue(repValue, slideTime);
            repTween.SetEase(Ease.InBounce);
            repTween.onComplete += endParticle;
            parts.Play();
        }

        lastRepValue = repValue;
    }

    private float GetRepValue()
    {
        repText.text = $"{DealerDatabase.Instance.RepLvl}/{DealerDatabase.Instance.RepToReach}";
        // Casting the numerator gives a fractional ratio: 3 of 4 gives 0.75.
        return (float)DealerDatabase.Instance.RepLvl / DealerDatabase.Instance.RepToReach;
    }

    public void endParticle()
    {
        parts.Stop();
    }
}
