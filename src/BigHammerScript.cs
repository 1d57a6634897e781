/*
 * Ends a prison level once a hammer has struck the door hard enough more than ten times.
 * OnCollisionEnter counts each fast Door hit, spawns a particle and shakes the player. Update
 * watches that count and, once only, fills a LoadingDataCourier with level, save and end-of-prison
 * data, then switches to the PrisonScore scene. OnEnable rereads the prison ID and resets the
 * count and flag, so re-enabling the hammer starts over.
 */
using Jalvafen.Contrepoids;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigHammerScript : MonoBehaviour
{
    public GameObject loadingData;
    public GameObject particle;
    public GameObject particleEnd;
    public DataToLoad[] BaseLevel;
    /// <summary>
    /// Set on the frame the level ends, so the end sequence in Update runs only once.
    /// </summary>
    bool Load;
    public float MinimumVelocity;
    Vector3 basePos;
    Vector3 LastHitPos;
    Rigidbody rb;
    int hit;
    int nextPrisonID;
    private uint hitSound;
    private uint endLevel;

    // Use this for initialization
    void Start ()
    {
        rb = GetComponent<Rigidbody>();
        hitSound = AkSoundEngine.GetIDFromString("Play_Sfx_Hit_EndLevelDoor");
        endLevel = AkSoundEngine.GetIDFromString("Play_Sfx_Hit_EndLevelSmash");
    }

    private void OnEnable()
    {
        nextPrisonID = TabReader.Instance.prisonID;
        Load = false;
        hit = 0;
    }

    // Update is called once per frame
    void Update ()
    {
        // It takes eleven qualifying hits, because the test is strictly greater than 10.
        if(hit > 10 && !Load)
        {
            GameSystemScript.AnalyticsTime();
            AkSoundEngine._PostEvent(endLevel, gameObject);
            Load = true;
            PoolingManager.Create(particleEnd, LastHitPos, Quaternion.identity, Clusters.Particle, false);
            // Stays empty for prison IDs outside 1 to 4, so no item names are passed to the
            // tutorial check.
            string[] toCheck = new string[0];
            switch (nextPrisonID)
            {
                case 1:
                    toCheck = new string[3] { "Cigarette", "Erotic Letter", "Rope" };
                    break;
                case 2:
                    toCheck = new string[3] { "Hookah", "Alcohol", "Juice" };
                    break;
                case 3:
                    toCheck = new string[2] { "Cookie", "Cake" };
                    break;
                case 4:
                    toCheck = new string[3] { "Knife", "Erotic Sculpture", "Creepy Bear" };
                    break;
            }
            GameSystemScript.Instance.tutorialManager.CheckTutorialDone(toCheck, true);

            GameObject gObj = Instantiate(loadingData, Vector3.zero, Quaternion.identity);
            LoadingDataCourier ld = gObj.GetComponent<LoadingDataCourier>();
            // The courier's data is replaced only when BaseLevel has an entry at nextPrisonID.
            // Otherwise the data already on the loadingData prefab is kept and filled in below.
            if(BaseLevel.Length > nextPrisonID)
            {
                ld.data = BaseLevel[nextPrisonID];
            }
            ld.data.saveID = SaveManagerCommon.Instance.saveIDToSave.ToString();

            ld.data.daysPassed = GameSystemScript.Instance.daysPassed;
            ld.data.SaveName = SaveManagerCommon.Instance.SaveName;
            ld.data.laDate = GameSystemScript.Instance.laDate;
            ld.data.jour = GameSystemScript.Instance.jour;
            ld.data.mois = GameSystemScript.Instance.mois;
            ld.data.leMoisCommenceUn = GameSystemScript.Instance.leMoisCommenceUn;
            ld.data.secondesJouées = 0;
            ld.data.version = PlatformManager.version;

            // values holds, in order: items given to jobs plus items sold, days in this prison,
            // and times caught. The threshold key is "sandbox" in sandbox mode, otherwise "prison"
            // followed by the current ID, e.g. "prison2".
            ld.data.DataForEndPrison = new DataToLoadEndPrison
            {
                prevPrisonID = nextPrisonID,
                nextPrisonID = nextPrisonID + 1,
                treshold = StatistiqueData.GetStatThreshold(GameSystemScript.Instance.SandboxMode ? "sandbox" : "prison" + GameSystemScript.Instance.prisonID),
                values = new int[3] { GameSystemScript.Statistique.ItemsGivenToJobsValue + GameSystemScript.Statistique.ItemsSoldValue, GameSystemScript.Statistique.nbDayInThisPrison, GameSystemScript.Statistique.nbTimeCaught}
            };

            LoadingManager.Instance.ChangeScene("PrisonScore");
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if(other.transform.tag == "Door")
        {
            // A hit counts only when this hammer's own Rigidbody speed exceeds MinimumVelocity.
            if(rb.velocity.magnitude > MinimumVelocity)
            {
                AkSoundEngine._PostEvent(hitSound, gameObject);
                hit++;
                // The first contact point is kept, so the end particle appears where the last hit
                // landed.
                LastHitPos = other.contacts[0].point;
                PoolingManager.Create(particle, LastHitPos, Quaternion.identity, Clusters.Particle, false);
                basePos = GameSystemScript.Player.transform.position;
                StartCoroutine(Shake());
            }
        }
    }

    /// <summary>
    /// Moves the player by -0.01, 0 or +0.01 on each axis for 20 frames, then restores basePos.
    /// Integer Random.Range excludes its upper bound, so (-1, 2) yields -1, 0 or 1.
    /// </summary>
    IEnumerator Shake()
    {
        for(int i= 0; i < 20; i++)
        {
            GameSystemScript.Player.transform.position = basePos + new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), Random.Range(-1, 2)) * 0.01f;
            yield return 0;
        }
        GameSystemScript.Player.transform.position = basePos;
    }
}
