/*
 * Builds and keeps the dealer's market and job state. Resource table rows become a list of items
 * offered to the player and a list of items taken from the player. Offered items are priced from a
 * per-resource offer/demand sine wave stored in GameSystemScript. Reputation, tiers and the active
 * job slots are tracked here too. Initialize must run first: it loads tiers, builds both lists
 * through SetBuyNSell, then either replays tier bonuses and draws table jobs (regular game) or
 * unlocks starter items and uses a JobGenerator (sandbox).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewtonVR;
using Jalvafen;
using UnityEngine;

public class DealerDatabase : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize; other code reaches the database through it.
    /// </summary>
    public static DealerDatabase Instance;
    [HideInInspector]
    public Dictionary<string, int> OjToday = new Dictionary<string, int>();
    [HideInInspector]
    public int balanceTransaction, valueTraded, RepLvl, RepToReach, actualTier, maxTier;

    /// <summary>
    /// Items offered to the player. Each item's id equals its index here, which UnlockItem and the
    /// sandbox bitmask rely on.
    /// </summary>
    [HideInInspector]
    public BuyingData[] itemsVendusAuJoueur;
    /// <summary>
    /// Items taken from the player, built from rows whose column 15 starts with "Craft". Their
    /// price is fixed by MarketInit.
    /// </summary>
    [HideInInspector]
    public List<BuyingData> itemsAchetesAuJoueur;
    /// <summary>
    /// Pool of table jobs not yet drawn. Drawing a job removes it from this list so it is not
    /// offered twice.
    /// </summary>
    [HideInInspector]
    public List<Job> Jobs;
    [HideInInspector]
    public Tier[] Tiers;

    /// <summary>
    /// Active job slots, normally three; CheckJobs, CompleteJob and GiveReward address them by slot
    /// index.
    /// </summary>
    [HideInInspector]
    public List<Job> ActualJobs;

    private TabReader reader { get { return TabReader.Instance; } }
    public JobReader JR { get; private set; }

    private JobGenerator jobGen;

    /// <summary>
    /// Sandbox objective value target per tier: tier 0 gives 15, tier 2 gives 45.
    /// </summary>
    const int objectivesTargetMultiplier = 15;

    public void Initialize()
    {
        Instance = this;

        JR = FindObjectOfType<JobReader>();

        // OLD TAB USED

        Tiers = JR.LoadTierTab(TabReader.Instance.oldTabUsed);
        // In sandbox maxTier is left as it is because it serves as the unlock mask.
        if (!GameSystemScript.Instance.SandboxMode)
        {
            maxTier = Tiers.Length - 1;
        }

        // The item lists must exist before tier bonuses, unlocks or starter items are applied to
        // them.
        SetBuyNSell(GameSystemScript.Instance.newGame);
        if (ActualJobs == null)
            ActualJobs = new List<Job>(3);
        if (!GameSystemScript.Instance.SandboxMode)
        {
            // PRISON STUFF
            RepToReach = Tiers[actualTier].repRequired;


            // Replays the bonuses of every tier reached so far onto the freshly built items. Each
            // call adds its bonus once, so running this loop twice would double them.
            for (int i = 0; i <= actualTier; i++)
            {
                GetTierBonus(i, true);
            }

            // Each call also re-stocks and re-prices the offered items while keeping amountWanted.
            for (int i = 0; i <= actualTier; i++)
            {
                GetTierUnlocks(i);
            }
        
            // JOB GENERATOR INIT
            if (GameSystemScript.Instance.newGame)
            {
                // On a new game the full job table is loaded and three eligible jobs are drawn;
                // otherwise Jobs and ActualJobs are left as they are.
                Jobs = JR.LoadAllJobsTab();
                InitJob(actualTier);
            }
        }
        else
        {
            // INIT WITH STARTER PACK IF IT EXISTS

            if (GameSystemScript.Instance.starterPack != null)
            {
                foreach (GameObject pack in GameSystemScript.Instance.starterPack)
                {
                    // Starter pack items are matched to offered items by name and their bits set
                    // in the sandbox mask; a name with no match unlocks nothing.
                    Ressource currPackedItem = pack.GetComponent<Ressource>();

                    // Find the marketItem with the same name
                    foreach (BuyingData marketItem in itemsVendusAuJoueur)
                    {
                        if (currPackedItem.ID == marketItem.name)
                        {
                            Debug.LogFormat("Unlocking {0}", currPackedItem.ID);
                            SetDataSold(marketItem, true);
                            break;
                        }
                    }
                }
            }

            // Past the last table tier the requirement grows linearly from the last tier's value:
            // with five tiers whose last needs 200, tier 5 needs 200 and tier 6 needs 400.
            if (actualTier < Tiers.Length)
            {
                RepToReach = Tiers[actualTier].repRequired;
            }
            else
            {
                RepToReach = Tiers[Tiers.Length - 1].repRequired * (actualTier - Tiers.Length + 1);
            }

            // Sets sold state from the mask and random stock amounts; sandbox replays no tier
            // bonuses.
            SetItemsAvailable();

            jobGen = new JobGenerator(ObjectDatabase.Instance.CraftableObjects);

            // Generating jobs at newGame instead of jobGen's constructor to avoid
            // generating the jobs again after loading a game
            if (GameSystemScript.Instance.newGame)
            {
                 GenerateMissingJobs();
            }
            else
            {
                 // A loaded game only refreshes the generator's target and store state, keeping
                 // its existing jobs.
                 UpdateJobGenState();
            }
           
        }
    }

    /// <summary>
    /// The generator needs the current tier target and store lists before each generation, so
    /// GenerateMissingJobs and the sandbox branch of CompleteJob call this first.
    /// </summary>
    private void UpdateJobGenState()
    {
        jobGen.SetJobObjectiveValueTarget((actualTier + 1) * objectivesTargetMultiplier);
        jobGen.UpdateStoreState(itemsVendusAuJoueur, itemsAchetesAuJoueur, ActualJobs);
    }

    public void InitJob(int tier)
    {
        // Indexes point into this snapshot, so removing picks from Jobs does not shift them.
        // chosenIndexes starts at -1 so no real index matches at first.
        Job[] jobs = Jobs.ToArray();
        int[] chosenIndexes = new int[] { -1, -1, -1 };
        int i = 0, randomIndex, checkInterrupt = 0;
        // Stops after 10000 attempts, leaving fewer than three jobs when too few jobs of tier at
        // most tier remain.
        while (i < 3 && checkInterrupt < 10000)
        {
            bool notChosenYet = true;
            checkInterrupt++;
            randomIndex = UnityEngine.Random.Range(0, jobs.Length);
            foreach (int element in chosenIndexes)
            {
                if (randomIndex == element)
                {
                    notChosenYet = false;
                }
            }
            if (notChosenYet && jobs[randomIndex].Tier <= tier)
            {
                ActualJobs.Add(jobs[randomIndex]);
                chosenIndexes[i] = randomIndex;
                i++;
                Jobs.Remove(jobs[randomIndex]);
            }
        }
    }

    /// <summary>
    /// Tops ActualJobs up to three. Starting from one job it adds slots 1 and 2 with arguments 10
    /// and 20, the same slot-times-ten value CompleteJob passes.
    /// </summary>
    private void GenerateMissingJobs()
    {
        UpdateJobGenState();

        for (int i = ActualJobs.Count; i < 3; i++)
        {
            ActualJobs.Add(jobGen.GenerateNewJob(i * 10));
        }
    }

    /* This function sets a new job list containing only the
    jobs contained in the last tier (the endgame jobs). Used when the player
    cannot be promoted to a new tier anymore (reached the last tier). */
    public void ChooseLastJobs()
    {
        // Sandbox jobs come from the generator, so they are left alone.
        if (GameSystemScript.Instance.SandboxMode)
            return;
        // The result holds every remaining job of the last tier, which may be more or fewer than
        // three.
        ActualJobs.Clear();
        foreach (Job currJob in Jobs)
        {
            if (currJob.Tier == maxTier)
            {
                ActualJobs.Add(currJob);
            }
        }
    }

    /// <summary>
    /// Recounts one slot's objectives from scratch against everything currently spawned, both
    /// objects and furniture taken from the pool.
    /// </summary>
    public void CheckJobs(int jobID)
    {
        ActualJobs[jobID].objectifsCompleted = 0;
        ActualJobs[jobID].canComplete = false;
        foreach (SubJob element in ActualJobs[jobID].Objectifs)
        {
            element.CurrentNumber = 0;
            element.objectifCanComplete = false;
        }

        SpawnableObject[] activeObjects = PoolingManager.Pool.GetActiveObjectClusterToArray(Clusters.Object);

        //Added to check the furnitures as well
        SpawnableObject[] activeMeubles = PoolingManager.Pool.GetActiveObjectClusterToArray(Clusters.Meuble);
        int previousTableLength = activeObjects.Length;

        // Furniture is appended after the objects so both are scanned in one pass.
        Array.Resize<SpawnableObject>(ref activeObjects, activeObjects.Length + activeMeubles.Length);
        System.Array.Copy(activeMeubles, 0, activeObjects, previousTableLength, activeMeubles.Length);

        foreach (SpawnableObject element in activeObjects)
        {
            BoxScript boxScriptElement = element.GetComponent<BoxScript>();
            Ressource RessourceElement = element.GetComponent<Ressource>();

            foreach (SubJob subJobElement in ActualJobs[jobID].Objectifs)
            {
                // A container counts its full capacity toward an objective matching the type it
                // stocks; a box of capacity 6 adds 6.
                if (RessourceElement.Type == "Container" && subJobElement.Object == boxScriptElement.TypeToStock)
                {
                    subJobElement.CurrentNumber += boxScriptElement.capacity;
                }

                // Any non-tutorial resource whose own type matches counts one. A container whose
                // type is the objective therefore adds one on top of any capacity.
                if (!RessourceElement.tutorialResource && subJobElement.Object == RessourceElement.Type)
                {
                    subJobElement.CurrentNumber++;
                }

                // Re-evaluated after each object, so the flag reflects the final total once the
                // scan ends.
                if (subJobElement.CurrentNumber >= subJobElement.Number)
                {
                    subJobElement.objectifCanComplete = true;
                }
                else
                {
                    subJobElement.objectifCanComplete = false;
                }
            }
        }

        // canComplete ends true only when the count of met objectives reaches the objective count:
        // with three objectives and two met, the count of 2 leaves it false.
        foreach (SubJob subJobElement in ActualJobs[jobID].Objectifs)
        {
            if (subJobElement.objectifCanComplete)
            {
                ActualJobs[jobID].objectifsCompleted++;

                if (ActualJobs[jobID].objectifsCompleted >= ActualJobs[jobID].Objectifs.Length)
                {
                    //Can work again when all objectives are done at the same time
                    ActualJobs[jobID].canComplete = true;
                }
                else
                {
                    ActualJobs[jobID].canComplete = false;
                }
            }
        }
    }
    /// <summary>
    /// Index of the first job with a "Golden Bobby" reward, compared case-insensitively, or -1 when
    /// none has one.
    /// </summary>
    private int GetGoldenBobbyJobId(Job[] jobs)
    {
        for (int i = 0; i < jobs.Length; i++)
        {
            var job = jobs[i];

            foreach (var reward in job.Rewards)
            {
                if (string.Compare(reward.Object, "Golden Bobby", true) == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Regular game: refills the finished slot from the pool. At or past the last tier, the whole
    /// slot list is replaced by last-tier jobs instead.
    /// </summary>
    public void CompleteJob(int jobID)
    {
        if (!GameSystemScript.Instance.SandboxMode)
        {
            if (actualTier >= maxTier)
            {
                ChooseLastJobs();
                return;
            }

            Job[] validJobs = Jobs.Where((j) => j.Tier <= actualTier).ToArray();

            // With nothing drawable the slot keeps the finished job.
            if (validJobs.Length == 0)
            {
                Debug.LogError("There are no more job to choose.");
                return;
            }

            // A Golden Bobby job is always preferred over a random pick.
            int chosen = GetGoldenBobbyJobId(validJobs);

            if (chosen == -1) // If Golden Bobby job not found, we search another random quest
            {
                chosen = UnityEngine.Random.Range(0, validJobs.Length);
            }

            ActualJobs[jobID] = validJobs[chosen];

            // Removing the job from the pool keeps it from being drawn again.
            Jobs.Remove(validJobs[chosen]);

        }
        else
        {
            UpdateJobGenState();
            // Sandbox regenerates the slot, passing slot index times ten.
            ActualJobs[jobID] = jobGen.GenerateNewJob(jobID * 10);
        }
    }

    public void GiveReward(Job job)
    {
        //Special Reward
        foreach (SubJob rewardElement in job.SpecialRewards)
        {
            switch (rewardElement.Object)
            {
                // XP is added before the promotion check, so it can trigger a promotion in the
                // same call.
                case "XP":
                    RepLvl += rewardElement.Number;
                    break;
                // Plays the jingle and spawns a BigHammer in the particle cluster.
                case "Escape":
                    AkSoundEngine._PostEvent("Play_Jingle", this.gameObject);
                    MainSpawnerManager.Instance.Spawn(ObjectDatabase.Instance.FindRessource("BigHammer"), Clusters.Particle);
                    break;
            }
        }

        //REP (a regular game has no tier after its last one)
        if (RepLvl >= RepToReach && (GameSystemScript.Instance.SandboxMode || actualTier < maxTier))
        {
            // Surplus is carried over: RepLvl 130 with RepToReach 100 leaves 30 at the next tier.
            // Only one promotion happens per call, even when the surplus already covers the next
            // requirement.
            RepLvl -= RepToReach;
            actualTier++;
            // In a regular game this adds the new tier's amount bonuses. In sandbox it only builds
            // return data, which is discarded here.
            GetTierBonus(actualTier, true);
            if (actualTier < Tiers.Length)
            {
                RepToReach = Tiers[actualTier].repRequired;
            }
            else
            {
                RepToReach = Tiers[Tiers.Length - 1].repRequired * (actualTier - Tiers.Length + 1);
            }

            if (GameSystemScript.Instance.SandboxMode)
            {
                // Sandbox replaces all three jobs so they use the new tier's objective target.
                ActualJobs.Clear();
                GenerateMissingJobs();
            }

        }

        //Reward
        List<BuyingData> rewardObjects = new List<BuyingData>();
        List<BuyingData> rewardMeubles = new List<BuyingData>();
        foreach (SubJob rewardElement in job.Rewards)
        {
            BuyingData tempData = new BuyingData();
            tempData.dealObject = ObjectDatabase.Instance.FindRessource(rewardElement.Object);
            tempData.name = rewardElement.Object;
            tempData.amount = rewardElement.Number;
            // Rewards are split by whether their object carries a Meuble component, then spawned
            // together below.
            if (tempData.dealObject.GetComponent<Meuble>())
            {
                rewardMeubles.Add(tempData);
            }
            else
            {
                rewardObjects.Add(tempData);
            }
            // Each Golden Bobby unit adds to the collection at one position of the four-character
            // key, chosen by prison id 1 to 4; other ids add nothing.
            for (int i = 0; i < rewardElement.Number; i++)
            {
                if (rewardElement.Object == "Golden Bobby")
                {
                    switch(Jalvafen.TraderMaster.Instance.jobScript.prisonID)
                    {
                        case (1):
                        {
                            AchievementsManager.Instance.AddOneToCollection("BOBBY_FOUND", "1000");
                            break;
                        }
                        case (2):
                        {
                            AchievementsManager.Instance.AddOneToCollection("BOBBY_FOUND", "0100");
                            break;
                        }
                        case (3):
                        {
                            AchievementsManager.Instance.AddOneToCollection("BOBBY_FOUND", "0010");
                            break;
                        }
                        case (4):
                        {
                            AchievementsManager.Instance.AddOneToCollection("BOBBY_FOUND", "0001");
                            break;
                        }
                    }
                }
            }
        }

        MainSpawnerManager.Instance.Spawn(rewardMeubles.ToArray(), rewardObjects.ToArray(), 0);
    }

    /// <summary>
    /// Sandbox builds one new item from the first reward of the tier, clamped to the last tier, and
    /// ignores applyBonuses. A regular game returns the offered items named in the tier's rewards.
    /// </summary>
    public BuyingData[] GetTierBonus(int tier, bool applyBonuses = false)
    {
        if (GameSystemScript.Instance.SandboxMode)
        {

            // Tiers beyond the table reuse the last tier: with five tiers, tier 7 reads tier 4.
            int rewardTier = tier >= Tiers.Length ? Tiers.Length - 1 : tier;
            SubJob reward = Tiers[rewardTier].Reward[0];
          
            BuyingData tempData = new BuyingData();
            tempData.name = reward.Object;
            tempData.iconToDisplay = ObjectDatabase.Instance.findSprite(tempData.name);
            tempData.dealObject = ObjectDatabase.Instance.findCompleted(tempData.name);
            tempData.type = MarcketType.Ressource;
            // IsValidDataForSandbox rejects this id, so the item never reads or sets a mask bit.
            tempData.id = 999; // ID NULL
            tempData.amount = reward.Number;

            return new BuyingData[1] { tempData };

        }

        else
        {
            List<BuyingData> tempTierRewards = new List<BuyingData>();

            // Returns the shared item objects themselves, and each call with applyBonuses adds the
            // bonus again.
            foreach (SubJob element in Tiers[tier].Reward)
            {
                foreach (BuyingData tierItem in itemsVendusAuJoueur)
                {
                    if (tierItem.name == element.Object)
                    {
                        if (applyBonuses)
                        {
                            tierItem.amountBonus += element.Number;
                        }
                        tempTierRewards.Add(tierItem);
                    }
                }
            }
            return tempTierRewards.ToArray();           
        }


    }

    /// <summary>
    /// Collects the names of rows whose column 4 parses to tier; a non-numeric column 4 throws.
    /// </summary>
    public string[] GetTierUnlocks(int tier)
    {
        List<string> TierUnlocks = new List<string>();
        foreach (string[] element in reader.ressources)
        {
            if (int.Parse(element[4]) == tier)
            {
                TierUnlocks.Add(element[0]);
            }
        }

        // live true keeps amountWanted while re-pricing.
        SetItemsAvailable(true);

        return TierUnlocks.ToArray();
    }

    /// <summary>
    /// Same collection plus a parallel flag per name. Sandbox returns two empty arrays.
    /// </summary>
    public string[] GetTierUnlocks(int tier, out bool[] isNewItem)
    {
        if (GameSystemScript.Instance.SandboxMode)
        {
            isNewItem = new bool[0];
            return new string[0];
        }

        List<string> TierUnlocks = new List<string>();
        List<bool> isNewItemList = new List<bool>();
        foreach (string[] element in reader.ressources)
        {
            if (int.Parse(element[4]) == tier)
            {
                TierUnlocks.Add(element[0]);
                // Compared with its trailing carriage return, so only a column 15 exactly equal to
                // "Craft" followed by \r counts as new.
                isNewItemList.Add(element[15] == "Craft\r");
            }
        }

        // Unlike the other overload, this resets amountWanted to 0.
        SetItemsAvailable();
        isNewItem = isNewItemList.ToArray();
        return TierUnlocks.ToArray();
    }

    /// <summary>
    /// Builds the name filter used by SetBuyNSell: everything passes in a regular game.
    /// </summary>
    private System.Predicate<string> ComputeAvailableItemFromUnlock()
    {
        if (!GameSystemScript.Instance.SandboxMode)
        {
            return (string val) => true;
        }
        int unlock = MenuManager.PrisonUnlock;
        // At unlock 4, finishing all three named tutorials raises the unlock to 5.
        if (unlock == 4)
        {
            string[] completedTutorials = GuidanceManager.Instance.TutorialsDone.Split(',');
            int numTutorialDone = 0;
            foreach (string tutName in completedTutorials)
            {
                if (tutName == "Erotic Sculpture" || tutName == "Knife"  || tutName == "Creepy Bear")
                {
                    ++numTutorialDone;
                }
            }
            if (numTutorialDone == 3) {
                unlock = 5;
            }
        }
        HashSet<string> itemsSet = new HashSet<string>();
        // Gathers items of every level below unlock: unlock 3 collects levels 1 and 2.
        for (int i = 1; i < unlock; ++i)
        {
            string[][] newItemsStrings = reader.FakeLoadRessource(i, false);
            
            foreach (string[] row in newItemsStrings)
            {
                itemsSet.Add(row[0]);
            }
        }
        // Skillpoint is always available in sandbox.
        itemsSet.Add("Skillpoint");
        return (string val) => itemsSet.Contains(val);     
    }

    /// <summary>
    /// Rebuilds both item lists from the resource table, skipping names the filter rejects.
    /// </summary>
    public void SetBuyNSell(bool newGame)
    {
        itemsAchetesAuJoueur = new List<BuyingData>(0);
        List<BuyingData> tempResult = new List<BuyingData>(0);

        System.Predicate<string> filter = ComputeAvailableItemFromUnlock();

        for (int i = 0; i < reader.ressources.Length; i++)
        {
            if (reader.ressources[i][15].IndexOf("Craft") == 0)
            {
                BuyingData tempData = new BuyingData();
                tempData.name = reader.ressources[i][0];
                // Filtered rows are skipped before an id is given, so ids stay contiguous.
                if (!filter(tempData.name))
                {
                    continue;
                }
                tempData.isSold = true;
                tempData.iconToDisplay = ObjectDatabase.Instance.findSprite(reader.ressources[i][0]);
                tempData.dealObject = ObjectDatabase.Instance.findCompleted(reader.ressources[i][0]);
                itemsAchetesAuJoueur.Add(tempData);
            }
            else
            {
                BuyingData tempData = new BuyingData();
                tempData.name = reader.ressources[i][0];
                if (!filter(tempData.name))
                {
                    continue;
                }
                tempData.iconToDisplay = ObjectDatabase.Instance.findSprite(reader.ressources[i][0]);
                tempData.dealObject = ObjectDatabase.Instance.findSelledObject(reader.ressources[i][0]);
                // Column 15 must name a MarcketType value or Enum.Parse throws.
                tempData.type = (MarcketType)Enum.Parse(typeof(MarcketType), reader.ressources[i][15]);
                tempData.id = (tempResult.Count);
                tempResult.Add(tempData);
                
                // A new game appends one offer/demand row per Ressource item: name, phase, phase
                // step, amplitude, OJ, percentage. The rows are appended in the same order as
                // Ressource items appear in itemsVendusAuJoueur, which SetItemsAvailable relies
                // on.
                if (tempData.type == MarcketType.Ressource && newGame)
                {
                    string item = reader.ressources[i][0];
                    float rad = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
                    float radIncrement = UnityEngine.Random.Range(0.2f * Mathf.PI, 0.6f * Mathf.PI);
                    float amplitude = UnityEngine.Random.Range(0f, 50f);
                    float OJ = 0f;
                    // Percentage lies between 50 and 150; phase π/2 with amplitude 30 gives 130.
                    int percentageValue = Mathf.RoundToInt(100f + Mathf.Sin(rad) * amplitude);

                    GameSystemScript.Instance.ressourcesOffreDemande.Add(new string[] { item, rad.ToString(), radIncrement.ToString(), amplitude.ToString(), OJ.ToString(), percentageValue.ToString() });

                }

            }
        }
        itemsVendusAuJoueur = tempResult.ToArray();

        MarketInit();
    }

    /// <summary>
    /// Sets the item the player wants in stable values
    /// </summary>
    public void MarketInit()
    {
        // Taken items always have 999 wanted at 100% of base price (property 1).
        foreach (BuyingData element in itemsAchetesAuJoueur)
        {
            if (element != null)
            {
                element.amountWanted = 999;
                element.percentageValue = 100;
                element.value = (int)reader.GetProperty(element.name, 1);
            }
        }
    }

    /// <summary>
    /// Sets the amount and the value of sold items
    /// </summary>
    public void refreshStockValue()
    {
        // Regular game only: items at or below the current tier get fresh stock; others are
        // withdrawn.
        for (int i = 0; i < itemsVendusAuJoueur.Length; i++)
        {
            BuyingData element = itemsVendusAuJoueur[i];
            if (element != null && !GameSystemScript.Instance.SandboxMode)
            {
                if (reader.GetProperty(element.name, 4) <= actualTier)
                {
                    element.isSold = true;
                    // Random.Range on ints excludes the upper bound, so properties 5 and 10 give 5
                    // to 9 before the bonus.
                    element.amount = UnityEngine.Random.Range((int)reader.GetProperty(element.name, 5), (int)reader.GetProperty(element.name, 6)) + element.amountBonus;
                }
                else
                {
                    element.isSold = false;
                    element.amount = 0;
                }
            }
        }
    }

    /// <summary>
    /// Clears the day's totals, then re-prices and re-stocks with amountWanted reset.
    /// </summary>
    public void PriceCalculationSequence()
    {
        balanceTransaction = 0;
        valueTraded = 0;
        SetItemsAvailable();
    }

    public void SetItemsAvailable(bool live = false)
    {
        int index = 0;
        for (int i = 0; i < itemsVendusAuJoueur.Length; i++)
        {
            BuyingData element = itemsVendusAuJoueur[i];
            if (element != null)
            {
                // Only Ressource items consume an offer/demand row, so index counts Ressource
                // items to stay aligned with row order; items without a row use 100%.
                element.percentageValue = element.type == MarcketType.Ressource && GameSystemScript.Instance.ressourcesOffreDemande.Count > index ? int.Parse(GameSystemScript.Instance.ressourcesOffreDemande[index][5]) : 100;
                index = index + (element.type == MarcketType.Ressource? 1 : 0);
                // Base price 40 at 130% gives 52.
                element.value = (int)Mathf.Round(reader.GetProperty(element.name, 1) * element.percentageValue * 0.01f);
                if (!live)
                    element.amountWanted = 0;

                if (GameSystemScript.Instance.SandboxMode)
                {
                    SetupSoldSandbox(element);
                }
                else
                {
                    SetupSoldRegular(element);
                }
            }
        }
    }

    private void SetupSoldRegular(BuyingData data)
    {
        // Property 4 is the tier an item becomes available at.
        if (reader.GetProperty(data.name, 4) <= actualTier)
        {
            data.isSold = true;
            data.amount = UnityEngine.Random.Range((int)reader.GetProperty(data.name, 5), (int)reader.GetProperty(data.name, 6)) + data.amountBonus;
        }
        else
        {
            data.isSold = false;
            data.amount = 0;
        }
    }

    private void SetupSoldSandbox(BuyingData data)
    {
        // Sold state comes from the maxTier bitmask. Stock is randomized whether or not the item
        // is sold.
        data.isSold = IsDataSold(data);
        data.amount = UnityEngine.Random.Range((int)reader.GetProperty(data.name, 5), (int)reader.GetProperty(data.name, 6)) + data.amountBonus;

        // skillValue is filled from property 4 only while it is still 0.
        if (data.skillValue == 0)
        {
            data.skillValue = (int)reader.GetProperty(data.name, 4);
        }
    }

    private bool IsValidDataForSandbox(BuyingData data)
    {
        // An int mask has 32 bits, so ids 32 and up cannot be stored.
        if (data.id >= 32)
        {
            Debug.LogErrorFormat("The data {0} with id {1} is not valid for sandbox use.", data.name, data.id);
            return false;
        }
        return true;
    }

    private bool IsDataSold(BuyingData data)
    {
        if (IsValidDataForSandbox(data))
        {
            // Checks the item's bit: id 3 tests mask 8.
            return (maxTier & (1 << data.id)) != 0;
        }
        return false;
    }

    private void SetDataSold(BuyingData data, bool sold)
    {
        if (IsValidDataForSandbox(data))
        {
            // id 3 sets or clears bit 8. isSold changes only when the id is valid.
            int mask = 1 << data.id;
            if (sold)
                maxTier |= mask;
            else
                maxTier &= ~mask;
            data.isSold = sold;
        }
    }

    /// <summary>
    /// Advances every resource's price wave one step and rebuilds the list of rows.
    /// </summary>
    public void MarketProgression()
    {
        List<string[]> newState = new List<string[]>();

        foreach (string[] OfferDemandState in GameSystemScript.Instance.ressourcesOffreDemande)
        {
            string item = OfferDemandState[0];
            float rad = float.Parse(OfferDemandState[1]);
            float radIncrement = float.Parse(OfferDemandState[2]);
            float amplitude = float.Parse(OfferDemandState[3]);
            float OJ = float.Parse(OfferDemandState[4]);
            int percentageValue = int.Parse(OfferDemandState[5]);

            bool wasIncreasing = Mathf.Sin(rad) > 0;
            // The phase wraps at 2π.
            rad = (rad + radIncrement) % (2f * Mathf.PI);

            // A sign change of the sine means the price crossed 100%; this picks a new step and
            // amplitude. From phase 2.8 with step 0.5, the phase becomes 3.3, the sine turns
            // negative, and a new wave is drawn.
            if ((wasIncreasing && Mathf.Sin(rad) < 0) || (!wasIncreasing && Mathf.Sin(rad) > 0))
            {
                wasIncreasing = !wasIncreasing;
                // The day's OJ count lengthens the step: OJ 5 adds 0.5π to a random 0.2π–0.6π.
                radIncrement = ((OJ * 0.1f) + UnityEngine.Random.Range(0.2f, 0.6f)) * Mathf.PI;
                amplitude = UnityEngine.Random.Range(0f, 50f);
            }
            percentageValue = Mathf.RoundToInt(100f + Mathf.Sin(rad) * amplitude);

            string[] tempData = new string[]{item, rad.ToString(), radIncrement.ToString(), amplitude.ToString(), OJ.ToString(), percentageValue.ToString()};

            newState.Add(tempData);
        }

        GameSystemScript.Instance.ressourcesOffreDemande.Clear();
        GameSystemScript.Instance.ressourcesOffreDemande = newState;

        // Emptied here, so OJ must be copied out before this runs.
        OjToday.Clear();
    }

    public void DealEndCalculations()
    {
        //OJ Resets
        
        for (int i = 0; i < GameSystemScript.Instance.ressourcesOffreDemande.Count; i++)
        {
            // Every row starts at 0 so resources without activity today contribute nothing.
            GameSystemScript.Instance.ressourcesOffreDemande[i][4] = "0";
        }
        foreach (KeyValuePair<string, int> element in OjToday)
        {
            for (int i = 0; i < GameSystemScript.Instance.ressourcesOffreDemande.Count; i++)
            {
                if (GameSystemScript.Instance.ressourcesOffreDemande[i][0] == element.Key)
                {
                    // Matching is by item name; names with no row are ignored.
                    GameSystemScript.Instance.ressourcesOffreDemande[i][4] = element.Value.ToString();
                }
            }
        }
        // Must follow the copy, because progression reads OJ and then empties OjToday.
        MarketProgression();
    }

    public void UnlockItem(BuyingData data)
    {
        // data.id indexes itemsVendusAuJoueur, so the item must come from that array.
        SetDataSold(itemsVendusAuJoueur[data.id], true);
        AchievementsManager.Instance.TriggerAchievement("BRAND_NEW_PRODUCT");
    }
}
