/*
 * One objective line in a job panel. SetObjective writes the needed count, the owned count and the
 * icon that JobBubbleWrapper assigned. RefreshUI rereads progress from DealerDatabase and drives
 * the panel's shared complete button. SetObjective must run first, because it looks up the text
 * and icon components that RefreshUI writes to.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class JobObjectiveWrapper : SpawnableObject
{
    [HideInInspector]
    public JobBubbleWrapper jobBubble;
    [HideInInspector]
    public int jobID;
    [HideInInspector]
    public int objectiveID;
    [HideInInspector]
    public string objectName;
    [HideInInspector]
    public string qtyNeeded;
    [HideInInspector]
    public string qtyOwned;
    [HideInInspector]
    public TextMeshProUGUI qtyNeededText;
    [HideInInspector]
    public TextMeshProUGUI qtyOwnedText;
    [HideInInspector]
    public Image iconImage;
    [HideInInspector]
    public GameObject completeButton;
    [HideInInspector]
    public Sprite icon;

    // Use this for initialization
    private void GetReferences()
    {
        qtyNeededText = transform.Find("ObjNeededText").GetComponent<TextMeshProUGUI>();
        qtyOwnedText = transform.Find("ObjOwnedText").GetComponent<TextMeshProUGUI>();
        iconImage = transform.Find("Icon").GetComponent<Image>();
    }

    public void SetObjective()
    {
        GetReferences();

        qtyNeededText.text = qtyNeeded;
        qtyOwnedText.text = qtyOwned;
        iconImage.sprite = icon;
    }

    public void RefreshUI()
    {
        // CheckJobs is called for this job before its count and canComplete are read. jobID
        // indexes ActualJobs and objectiveID indexes that job's Objectifs.
        DealerDatabase.Instance.CheckJobs(jobID);
        qtyOwned = DealerDatabase.Instance.ActualJobs[jobID].Objectifs[objectiveID].CurrentNumber.ToString();
        qtyOwnedText.text = qtyOwned;

        // At tier 5, a completable job's button is also switched to endLevel; below tier 5 its
        // click action is left as it is. Either way intValue carries jobID. A job that cannot be
        // completed hides the button, sets intValue to 0 and clears objectsToComplete.
        if (DealerDatabase.Instance.ActualJobs[jobID].canComplete && DealerDatabase.Instance.actualTier == 5)
        {
            completeButton.SetActive(true);
            completeButton.GetComponent<Animator>().SetTrigger("buttonAppear");
            jobBubble.SetAnimTrigger(JobAnims.CanBeCompleted);
            completeButton.GetComponent<ButtonScript>().onButtonClick = ButtonScript.OnButtonClick.endLevel;
            completeButton.GetComponent<ButtonScript>().intValue = jobID;
        }
        else if (DealerDatabase.Instance.ActualJobs[jobID].canComplete)
        {
            completeButton.SetActive(true);
            jobBubble.SetAnimTrigger(JobAnims.CanBeCompleted);
            completeButton.GetComponent<Animator>().SetTrigger("buttonAppear");
            completeButton.GetComponent<ButtonScript>().intValue = jobID;
        }
        else
        {
            completeButton.SetActive(false);
            jobBubble.SetAnimTrigger(JobAnims.CannotBeCompleted);
            completeButton.GetComponent<ButtonScript>().intValue = 0;
            completeButton.GetComponent<ButtonScript>().objectsToComplete = null;
        }
    }
}
