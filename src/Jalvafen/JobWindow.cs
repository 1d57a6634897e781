/*
 * Displays one job on a trader's board and tracks whether it can be handed in. SetJob fills in the
 * name, the background colour and the need and reward tags. Refresh copies the player's current
 * stock amounts into the job's objectives, updates each need tag, and enables the completion
 * button only when every objective is met. Refresh runs on enable and whenever the trader reports
 * added player stuff, and the button calls CompleteJob, which reports this window's id to the
 * trader at most once per SetJob.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class JobWindow : MonoBehaviour
    {
        TraderMaster _trader;
        /// <summary>
        /// Looks up the parent TraderMaster on first use and caches it.
        /// </summary>
        TraderMaster trader { get { _trader = _trader != null? _trader : GetComponentInParent<TraderMaster>(); return _trader; } }

        public Color normalColor;
        public Color finalJobColor;

        TMPro.TextMeshProUGUI jobName;
        
        internal JobTag[] needs;
        internal RewardTag[] rewards;
        internal string jobDudeName;

        
        Button globalState;
        StateTag globalStateTag;
        Image[] backgrounds;

        Job job;
        bool completed;
        int windowID;
        bool initialized;

        void Init()
        {
            if (initialized)
                return;

            jobName = transform.Find("Label").GetComponentInChildren<TMPro.TextMeshProUGUI>();

            backgrounds = transform.Find("Background").GetComponentsInChildren<Image>();
            needs = GetComponentsInChildren<JobTag>(true);
            rewards = GetComponentsInChildren<RewardTag>(true);
            globalState = GetComponentInChildren<Button>();
            globalStateTag = globalState.GetComponent<StateTag>();

            // The initialized guard keeps this subscription and the click listener from being
            // added more than once.
            trader.OnPlayerStuffAdded += OnPlayerStuffAddedHandler;

            globalState.onClick.AddListener(CompleteJob);
            initialized = true;
        }

        public void SetJob(Job _job, int id)
        {
            Init(); // just in case
            var oldJob = job;
            job = _job;
            windowID = id;

            gameObject.SetActive(job != null); // If no job is linked to it, remove it from View
            completed = false;

            // Assigning the same job again still resets completed and the window id, but skips
            // rebuilding the display.
            if (job == null || oldJob == job) // if the job is the same, no need to refresh display
                return;

            if (!GameSystemScript.Instance.SandboxMode && job.Tier == DealerDatabase.Instance.maxTier) { 
                // Have to use foreach instead of backgrounds.all(set) as it deactivates the sprites calls 
                foreach (var img in backgrounds)
                {
                    img.color = finalJobColor;
                }
            }
            else{
                foreach (var img in backgrounds)
                {
                    img.color = normalColor;
                }
            }

            // The name is expected as two integers joined by an underscore; for example, "2_7"
            // calls GetJobName(2, 7), and any other shape makes int.Parse throw.
            var splitted = job.Name.Split('_');

            jobName.text = GameTextManager.Instance.GetJobName(int.Parse(splitted[0]), int.Parse(splitted[1]));
            jobDudeName = jobName.text.Contains("Ziegmarr")? "Ziegmarr" : GameSystemScript.Instance.NameGenerator.GetFirstName();

            // Regular rewards fill the first tags and special rewards follow them; tags beyond the
            // combined count get null and are hidden.
            var loadedRewards = job.Rewards.Concat(job.SpecialRewards).ToArray();

            // On set les satisfaction (les objectifs)
            for (int i = 0; i < needs.Length; i++)
            {
                needs[i].SetTag(i < job.Objectifs.Length ? job.Objectifs[i] : null);
            }

            // On set les recompenses
            for (int i = 0; i < rewards.Length; i++)
            {
                rewards[i].SetTag(i < loadedRewards.Length ? loadedRewards[i] : null);
            }

            globalState.interactable = false;
            globalStateTag.SetState(false);

            transform.DOScale(1, 0.5f);
            transform.DOLocalRotate(Vector3.forward * 10, 0.75f).SetEase(Ease.Flash, 4, 0);
        }

        void CompleteJob()
        {
            // Stops a second click from completing the same job twice; SetJob resets the flag.
            if (completed)
                return;

            completed = true;

            trader.jobScript.CompleteJob(windowID);

            //click animation
            transform.localScale = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        void OnEnable()
        {
            Refresh();
        }

        public void OnPlayerStuffAddedHandler(BuyingData data, int amount)
        {
            Refresh();
        }

        public void Refresh()
        {
            Refresh(trader.playerStuff.ToArray());
        }

        public void Refresh(BuyingData[] datas)
        {
            if (job == null)
                return;

            // An objective takes the amount of the stock entry with the same name, and the last
            // match wins if there are several; with no match its count is reset to 0.
            for (int j = 0; j < job.Objectifs.Length; j++)
            {
                bool found = false;
                for (int i = 0; i < datas.Length; i++)
                {
                    if (job.Objectifs[j].Object == datas[i].name)
                    {
                        job.Objectifs[j].CurrentNumber = datas[i].amount;
                        found = true;
                    }
                }

                job.Objectifs[j].CurrentNumber = found ? job.Objectifs[j].CurrentNumber : 0;
            }

            int met = 0;
            // needs is indexed by objective, so the window must have at least as many JobTag
            // children as the job has objectives.
            for (int i = 0; i < job.Objectifs.Length; i++)
            {
                needs[i].Refresh();
                met += needs[i].state.value? 1 : 0;
            }

            // With zero objectives, met 0 >= 0 makes the job completable at once.
            bool canComplete = met >= job.Objectifs.Length;
            globalState.interactable = canComplete;
            globalStateTag.SetState(canComplete);
        }
    }
}
