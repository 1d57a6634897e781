/*
 * One reward icon in a job panel, with up to three plus markers showing the reward's size.
 * JobBubbleWrapper fills the fields, then calls SetReward for the icon and one of the two marker
 * methods.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class JobRewardWrapper : SpawnableObject
{

    [HideInInspector]
    public string objectName;
    [HideInInspector]
    public int qty;
    [HideInInspector]
    public Sprite icon;
    public Sprite repIcon;
    public Sprite escapeIcon;
    [HideInInspector]
    public Image iconImage;
    public GameObject[] plusImages;

    // Use this for initialization
    private void GetReferences()
    {
        iconImage = transform.Find("Icon").GetComponent<Image>();
    }

    internal void SetReward()
    {
        GetReferences();
        iconImage.sprite = icon;
    }

    internal void CalculateRewardPlus()
    {
        int nbPlus = 0;

        // Clears the markers first so that a recalculation never leaves extra ones lit.
        foreach (GameObject objPlus in plusImages)
        {
            if (objPlus.activeInHierarchy)
            {
                objPlus.SetActive(false);
            }
        }

        // A quantity of 2 or less shows one plus, 3 or 4 shows two, and anything more shows three.
        // For example, qty 4 gives two, and plusImages needs at least three entries.
        if (qty <= 2)
        {
            nbPlus = 1;
        }
        else if (qty > 2 && qty <= 4)
        {
            nbPlus = 2;
        }
        else
        {
            nbPlus = 3;
        }

        for (int i = 0; i < nbPlus; i++)
        {
            plusImages[i].SetActive(true);
        }
    }

    internal void CalculateRepPlus()
    {
        int nbPlus = 0;
        // The float cast keeps the fraction. For example, qty 30 against RepToReach 50 gives 0.6,
        // which shows two pluses; 0.4 or less shows one and above 0.8 shows three.
        float percent = (float)qty / DealerDatabase.Instance.RepToReach;
        foreach (GameObject objPlus in plusImages)
        {
            if (objPlus.activeInHierarchy)
            {
                objPlus.SetActive(false);
            }
        }

        if (percent <= 0.4f)
        {
            nbPlus = 1;
        }
        else if (percent > 0.4f && percent <= 0.8f)
        {
            nbPlus = 2;
        }
        else
        {
            nbPlus = 3;
        }

        for (int i = 0; i < nbPlus; i++)
        {
            plusImages[i].SetActive(true);
        }
    }
}
