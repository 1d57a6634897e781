/*
 * Fills in one job panel. SetJob finds its child texts, complete button, tooltips and Animator,
 * then writes the title and a giver name. SetObjectives spawns one objective widget per sub-job at
 * the objPos anchors. SetRewards spawns a reputation or escape widget at repPos, then one widget
 * per reward at rewardPos. SetJob must run before the others, because they hand on the complete
 * button and SetAnimTrigger needs the Animator it fetches.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;

public class JobBubbleWrapper : MonoBehaviour
{
    internal DealerJobScript jobScript;

    public GameObject objectiveWrapperTemplate;
    public GameObject rewardWrapperTemplate;
    [HideInInspector]
    public int prisonID;
    [HideInInspector]
    public int jobID;
    public string jobTitle;
    public string jobDudeName;
    public string jobRewardName;
    public Transform[] objPos;
    public Transform repPos;
    public Transform[] rewardPos;

    /// <summary>
    /// Filled by SetRewards and SetObjectives in spawn order. The reputation widget is the first
    /// reward entry.
    /// </summary>
    internal List<JobRewardWrapper> jobRewardList = new List<JobRewardWrapper>();
    internal List<JobObjectiveWrapper> jobObjectivesList = new List<JobObjectiveWrapper>();

    Animator anim;

    internal TextMeshProUGUI jobTitleText;
    internal TextMeshProUGUI jobDudeText;
    internal TextMeshProUGUI jobRewartText;

    internal GameObject completeButton;

    GenericTooltip hint;
    GenericTooltip rewardHint;

    void GetReferences()
    {
        jobTitleText = transform.Find("JobTitleText").GetComponent<TextMeshProUGUI>();
        jobDudeText = transform.Find("JobDudeText").GetComponent<TextMeshProUGUI>();
        jobRewartText = transform.Find("JobRewartText").GetComponent<TextMeshProUGUI>();
        completeButton = transform.Find("DoneBttn").gameObject;
        hint = transform.Find("Hint").GetComponent<GenericTooltip>();
        rewardHint = transform.Find("HintReward").GetComponent<GenericTooltip>();

        anim = GetComponent<Animator>();
    }

    public void refreshHint()
    {
        hint.RefreshHint();
        rewardHint.RefreshHint();
    }

    internal void SetJob()
    {
        GetReferences();

        jobTitleText.text = jobTitle;

        // A title containing Ziegmarr uses that name as the giver. Any other title draws a random
        // first name, so the name can change each time SetJob runs.
        if (jobTitle.Contains("Ziegmarr"))
            jobDudeName = "Ziegmarr";
        else
            jobDudeName = GameSystemScript.Instance.NameGenerator.GetFirstName();
        // The giver name is joined to localized TabletMenu entries 14 and 15. Only the first join
        // adds a space.
        jobDudeText.text = jobDudeName + " " + GameTextManager.Instance.GetText("TabletMenu", 14);

        jobRewartText.text = jobDudeName + GameTextManager.Instance.GetText("TabletMenu", 15);

        // The button starts hidden. JobObjectiveWrapper.RefreshUI shows it once the job can be
        // completed.
        completeButton.SetActive(false);
    }

    internal void SetObjectives(SubJob[] objectives)
    {
        // Objective i is placed at objPos[i], so objPos needs at least as many entries as there
        // are objectives. objectiveID keeps the index that RefreshUI uses to read the matching
        // progress entry.
        for (int i = 0; i < objectives.Length; i++)
        {
            GameObject wrapperObj = UISpawnerManager.Instance.Spawn(objectiveWrapperTemplate, objPos[i].position, objPos[i].rotation);
            JobObjectiveWrapper wrapper = wrapperObj.GetComponent<JobObjectiveWrapper>();
            wrapperObj.transform.SetParent(objPos[i]);
            wrapperObj.transform.localScale = Vector3.one;
            jobObjectivesList.Add(wrapper);
            wrapper.jobBubble = this;
            wrapper.jobID = jobID;
            wrapper.objectiveID = i;
            wrapper.objectName = objectives[i].Object;
            wrapper.qtyNeeded = objectives[i].Number.ToString();
            // Starts at zero. RefreshUI replaces it with the count from DealerDatabase.
            wrapper.qtyOwned = "0";
            wrapper.icon = ObjectDatabase.Instance.findSprite(wrapper.objectName);
            wrapper.completeButton = completeButton;
            wrapper.SetObjective();
        }
    }

    internal void SetRewards(SubJob[] rewards, SubJob[] specialRewards)
    {
        // The first entry of specialRewards is always shown here, so that array must not be empty.
        // The rewards array may be empty.
        GameObject repWrapperObj = UISpawnerManager.Instance.Spawn(rewardWrapperTemplate, repPos.position, repPos.rotation);
        JobRewardWrapper repWrapper = repWrapperObj.GetComponent<JobRewardWrapper>();
        repWrapperObj.transform.SetParent(repPos);
        repWrapperObj.transform.localPosition = Vector3.zero;
        repWrapperObj.transform.localScale = Vector3.one;
        jobRewardList.Add(repWrapper);
        repWrapper.objectName = specialRewards[0].Object;
        repWrapper.qty = specialRewards[0].Number;

        // At tier 5 the widget shows escapeIcon with no plus markers. Below tier 5 it shows
        // repIcon, and CalculateRepPlus grades the markers against RepToReach.
        if (DealerDatabase.Instance.actualTier == 5)
        {
            repWrapper.icon = repWrapper.escapeIcon;
            repWrapper.SetReward();
        }
        else
        {
            repWrapper.icon = repWrapper.repIcon;
            repWrapper.SetReward();
            repWrapper.CalculateRepPlus();
        }




        for (int i = 0; i < rewards.Length; i++)
        {
            GameObject wrapperObj = UISpawnerManager.Instance.Spawn(rewardWrapperTemplate, rewardPos[i].position, rewardPos[i].rotation);
            JobRewardWrapper rewardWrapper = wrapperObj.GetComponent<JobRewardWrapper>();
            wrapperObj.transform.SetParent(rewardPos[i]);
            wrapperObj.transform.localPosition = Vector3.zero;
            wrapperObj.transform.localScale = Vector3.one;
            jobRewardList.Add(rewardWrapper);
            rewardWrapper.objectName = rewards[i].Object;
            rewardWrapper.qty = rewards[i].Number;
            rewardWrapper.icon = ObjectDatabase.Instance.findSprite(rewardWrapper.objectName);
            rewardWrapper.SetReward();
            rewardWrapper.CalculateRewardPlus();
        }
    }

    public void SpawnParticlesIdleLoop()
    {
        // Takes entry 10 of the shared particle list from the pool, parents it to the first child
        // and resets its local rotation.
        GameObject particle = PoolingManager.Create(GameSystemScript.Instance.MainParticule[10], transform.position, Quaternion.identity, Clusters.Particle, false);
        particle.transform.SetParent(transform.GetChild(0));
        particle.transform.localEulerAngles = Vector3.zero;
    }

    public void RefreshJobWindows()
    {
    }

    public void SetAnimTrigger(JobAnims status)
    {
        // Returns without effect until SetJob has fetched the Animator and the Animator is
        // initialized. Calls made earlier are dropped, not queued.
        if (!anim || !anim.isInitialized)
            return;

        // Enter and Exit fire one-shot triggers. The completable state is a bool that stays set
        // until CannotBeCompleted clears it.
        switch (status)
        {
            case JobAnims.Enter:
                anim.SetTrigger("jobEnter");
                break;
            case JobAnims.CanBeCompleted:
                anim.SetBool("jobReady", true);
                break;
            case JobAnims.CannotBeCompleted:
                anim.SetBool("jobReady", false);
                break;
            case JobAnims.Exit:
                anim.SetTrigger("jobExit");
                break;
            default:
                break;
        }
    }
}
