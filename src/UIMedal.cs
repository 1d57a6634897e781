/*
 * Steps an Image through the medals sprites, one per UpgradeMedal call with a bounce; calls past
 * the last sprite are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using NewtonVR;
using UnityEngine.Analytics;

public class UIMedal : MonoBehaviour {
    public Sprite[] medals;
    int value = 0;
    Image img;

    void Start()
    {
        this.img = GetComponent<Image>();
    }

    public void UpgradeMedal()
    {
        if (value >= medals.Length)
            return;
        this.img.sprite = medals[value];
        this.transform.DOScale(Vector3.one * 1.3f, 0.2f).SetEase(Ease.InBounce).SetLoops(2, LoopType.Yoyo);
        // At the third medal outside sandbox, prevPrison 2 gives the field "0100"; prevPrison must
        // be 1 to 4 for Insert to accept the index.
        if (value == 2)
        {
            UIStatTablet tablet = this.GetComponentInParent<UIStatTablet>();
            if (tablet != null && tablet.Sandbox == false)
            {
                int prison = tablet.prevPrison - 1;
                string field = "000".Insert(prison,"1");
                AchievementsManager.Instance.TriggerAchievement("CLEAN_JOB");
                AchievementsManager.Instance.AddOneToCollection("MASTERMIND", field);
            }
        }
        value++;
    }
}
