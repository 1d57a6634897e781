/*
 * Runs a sequence of tutorials taken from one comma-separated entry of Tutorials. LoadTutorial
 * resolves the names against TutorialBank, registers their videos and checks the save string.
 * SetTutorial spawns each tutorial's resources in a grid and fills the step counters. ReceiveStep
 * counts matching events down and fires animator triggers; when no steps remain, GoToNextStep
 * moves on after four seconds. After the last tutorial or a skip, the ending branch stops the
 * projector sound, records the names as done, hands control back to GameSystemScript and removes
 * the per-tutorial videos. tutorialLoading blocks resets, skips and repeated advances while a
 * transition runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    #region Properties
    #region Public
    /// <summary>
    /// Valid only after LoadTutorial has filled ActualTutorials and while tutorialIndex is below
    /// its length.
    /// </summary>
    public Tutorial currentTutorial
    {
        get
        {
            return ActualTutorials[tutorialIndex];
        }
    }
    public GameObject halo;
    public float offset;
    /// <summary>
    /// Each entry is a comma-separated list of names matched against TutorialBank.TutorialDatabase;
    /// LoadTutorial's argument picks the entry.
    /// </summary>
    public string[] Tutorials;

    [HideInInspector]
    public int tutorialIndex;
    [HideInInspector]
    public bool OneShot;
    #endregion

    #region Private
    /// <summary>
    /// Index into the current tutorial's Triggers. Slot 0 is the intro trigger, and each completed
    /// step moves it up by one.
    /// </summary>
    int stepIndex;
    /// <summary>
    /// StepsToReach and TimeToReach are parallel lists: a step name and how many more times it must
    /// be received.
    /// </summary>
    List<string> StepsToReach;
    List<int> TimeToReach;
    /// <summary>
    /// Objects spawned for, or reported during, the current tutorial. SetTutorial deletes the
    /// active ones at each change.
    /// </summary>
    List<GameObject> trackedResources;
    GameObject resetButton;
    GameObject skipButton;
    GameObject AnimCanvas;
    GameObject projecteur;
    Animator Anim;
    TutorialBank bank;
    string[] rawData;
    Tutorial[] ActualTutorials;
    bool tutorialLoading;
    /// <summary>
    /// True when every name in the loaded entry was already in the save string; it decides whether
    /// the skip button shows.
    /// </summary>
    bool alreadyDone;
    bool ProjecteurSoundPlaying;
    Transform videos;
    Video videoPlaying;
    [SerializeField]
    Material videoMaterial;
    #endregion

    #region UnityEvents
    [Space(20)]
    public UnityEngine.Events.UnityEvent OnStepChange;
    public UnityEngine.Events.UnityEvent OnTutorialChange;
    public UnityEngine.Events.UnityEvent OnResetTutorial;
    #endregion
    #endregion

    #region Methods
    #region Privates
    /// <summary>
    /// Builds the Videos container and the three persistent videos before Start, so VideosWait
    /// finds them as the first three children.
    /// </summary>
    private void Awake()
    {
        GameObject videosObj = new GameObject();
        videosObj.name = "Videos";
        videos = videosObj.transform;
        videos.SetParent(transform.Find("TutorialScreen"), false);
        VideoRolls();

        projecteur = transform.Find("Projection").Find("Graph").Find("Projecteur").gameObject;
    }

    private void Start()
    {
        resetButton = transform.Find("ButtonReset").gameObject;
        skipButton = transform.Find("ButtonSkip").gameObject;
        AnimCanvas = transform.Find("TutorialScreen").gameObject;
        Anim = AnimCanvas.GetComponentInChildren<Animator>();
        tutorialIndex = 0;
        StepsToReach = new List<string>(0);
        TimeToReach = new List<int>(0);
        resetButton.SetActive(false);
        // ActualTutorials is only set by LoadTutorial, so the first tutorial starts here only if
        // LoadTutorial ran before Start.
        if (ActualTutorials != null)
        {
            StartCoroutine(LateStart());
        }
    }

    IEnumerator LateStart()
    {
        yield return 0;
        StartCoroutine(SetTutorial(false));
    }

    private void Update()
    {
        // Unfreezes the animator once the manager is in front of the camera: a normalised
        // camera-space z above 0.5 means within about 60° of the view axis. SetTutorial sets speed
        // to 0 and waits for this.
        if (Anim.speed == 0 && Camera.main.transform.InverseTransformPoint(transform.position).normalized.z > 0.5)
        {
            Anim.speed = 1;
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            SkipTutorial();
        }
    }

    /// <summary>
    /// Each entry whose name equals s loses one from its counter. Any entry at zero or below is
    /// removed, stepIndex advances and the next trigger fires. Removing the last entry also spawns
    /// a particle at go. For example, a step "Sell,2" needs two calls with "Sell".
    /// </summary>
    public void ReceiveStep(string s, GameObject go)
    {
        for (int i = 0; i < StepsToReach.Count; i++)
        {
            if (s == StepsToReach[i])
            {
                TimeToReach[i]--;
            }

            if (TimeToReach[i] <= 0)
            {
                StepsToReach.RemoveAt(i);
                TimeToReach.RemoveAt(i);
                // After RemoveAt, the next entry shifts into slot i, so the index steps back to
                // check it.
                i--;

                if (StepsToReach.Count <= 0)
                {
                     PoolingManager.Create(GameSystemScript.Instance.MainParticule[8], go.transform.position, transform.rotation, Clusters.Particle);
                }

                AkSoundEngine._PostEvent("Sfx_Merch_Sell", this.gameObject);

                stepIndex++;
                OnStepChange.Invoke();
                Anim.SetTrigger(ActualTutorials[tutorialIndex].Triggers[stepIndex]);
            }
        }

        bool alreadyTracked = false;
        // go is added only once, so it is cleaned up at the next tutorial change.
        foreach (GameObject resource in trackedResources)
        {
            if (resource == go)
            {
                alreadyTracked = true;
            }
        }

        if (!alreadyTracked)
        {
            trackedResources.Add(go);
        }

        // tutorialLoading is set at the start of GoToNextStep, so further calls during the
        // four-second wait don't queue another advance.
        if (StepsToReach.Count <= 0 && !tutorialLoading)
        {
            StartCoroutine(GoToNextStep());
        }
    }

    IEnumerator GoToNextStep()
    {
        tutorialLoading = true;
        resetButton.SetActive(false);
        yield return new WaitForSeconds(4f);
        loadNextTutorial();
    }

    public void LoadTutorial(int i, bool subTuto = false)
    {
        // Each call lifts the player by TutorialHeight again.
        GameSystemScript.Player.transform.position += Vector3.up * GameSystemScript.Instance.TutorialHeight;

        GameSystemScript.Instance.isTutorial = true;
        GameSystemScript.Instance.isSubTutorial = subTuto;
        FogManager.Fog = true;
        foreach (Kino.Contour contour in GameSystemScript.Contours)
        {
            contour.fallOffDepth = 3.5f;
        }

        tutorialIndex = 0;
        tutorialLoading = false;
        trackedResources = new List<GameObject>(0);
        bank = GetComponent<TutorialBank>();

        // For example, "Intro,Cigarette" gives two names; a name with no database match leaves its
        // slot null.
        rawData = Tutorials[i].Split(',');

        ActualTutorials = new Tutorial[rawData.Length];
        for (int j = 0; j < ActualTutorials.Length; j++)
        {
            foreach (var tutorial in bank.TutorialDatabase)
            {
                if (rawData[j] == tutorial.Name)
                {
                    ActualTutorials[j] = tutorial;
                    // The slot's Name becomes "Cigarette", the name used for the "<Name>Step1"
                    // state in resetTutorial.
                    if (rawData[j] == "CigaretteIntro")
                    {
                        ActualTutorials[j].Name = "Cigarette";
                    }
                    foreach (var video in tutorial.videos)
                    {
                        VideoAdd(video);
                    }
                }
            }
        }

        // The raw names get the same rename, so the save string records "Cigarette".
        for (int j = 0; j < rawData.Length; j++)
        {
            if (rawData[j] == "CigaretteIntro")
            {
                rawData[j] = "Cigarette";
            }
        }

        // addMissing is false, so this only reads the save; the names are recorded at the end of
        // the sequence.
        alreadyDone = CheckTutorialDone(rawData, false);

        VideoPlay("WhiteRoll");
    }

    /// <summary>
    /// Going past the last index makes SetTutorial take its ending branch.
    /// </summary>
    public void loadNextTutorial()
    {
        tutorialIndex++;
        tutorialLoading = true;

        if (tutorialIndex < ActualTutorials.Length)
        {
            StartCoroutine(SetTutorial(false));
        }
        else
        {
            StartCoroutine(SetTutorial(true));
        }
    }

    /// <summary>
    /// Replays the current tutorial from its first state without the intro: SetTutorial(true)
    /// respawns the resources and refills the step counters at the same index.
    /// </summary>
    public void resetTutorial()
    {
        if (!tutorialLoading)
        {
            Anim.CrossFade(ActualTutorials[tutorialIndex].Name + "Step1", 0);
            tutorialLoading = true;

            StartCoroutine(SetTutorial(true));

            StartCoroutine(delayUnactive(true));
        }
    }

    public void SkipTutorial()
    {
        if (!tutorialLoading && ActualTutorials != null)
        {
            StartCoroutine(SkipTutorial_Coroutine());
        }
    }

    IEnumerator SkipTutorial_Coroutine()
    {
        tutorialLoading = true;
        // An index past the end sends SetTutorial to the ending branch.
        tutorialIndex = ActualTutorials.Length + 1;
        yield return SetTutorial(true);
        yield return delayUnactive(false);
        VideoPauseAll();
    }

    IEnumerator delayUnactive(bool isReset)
    {
        yield return new WaitForSeconds(0.5f);
        if (!isReset)
        {
            resetButton.SetActive(false);
        }
    }

    /// <summary>
    /// Waits for the persistent videos to be prepared, removes the previous resources and freezes
    /// the animator. On a non-reset call, it then waits until Update unfreezes it, fires the intro
    /// trigger and waits IntroDuration. It ends either by loading the steps and resources of
    /// tutorialIndex or by closing the sequence when the index is past the end.
    /// </summary>
    public IEnumerator SetTutorial(bool isReset)
    {
        if (alreadyDone)
        {
            skipButton.SetActive(true);
        }
        else
        {
            skipButton.SetActive(false);
        }

        yield return StartCoroutine(VideosWait());

        if(!ProjecteurSoundPlaying)
        {
            AkSoundEngine._PostEvent("Play_Sfx_Projector_Start", projecteur);
            ProjecteurSoundPlaying = true;
        }
        AkSoundEngine._PostEvent("Sfx_Merch_Sell", this.gameObject);
        if (trackedResources != null)
        {
            foreach (GameObject tracked in trackedResources)
            {

                if (tracked.activeSelf)
                {
                    PoolingManager.Create(GameSystemScript.Instance.MainParticule[3], tracked.transform.position, transform.rotation, Clusters.Particle);
                    PoolingManager.Delete(tracked, Clusters.Object);
                }
            }
        }

        Anim.speed = 0;

        stepIndex = 0;
        if (!isReset)
        {
            while (Anim.speed == 0)
            {
                yield return null;
            }

            OnTutorialChange.Invoke();
            // On the last tutorial, the button text changes; the true argument also finds an
            // inactive TutorialButton.
            if (tutorialIndex == ActualTutorials.Length - 1) GetComponentInChildren<TutorialButton>(true).changeText();

            Anim.SetTrigger(ActualTutorials[tutorialIndex].Triggers[stepIndex]);
            yield return new WaitForSeconds(ActualTutorials[tutorialIndex].IntroDuration);

            AkSoundEngine._PostEvent("Sfx_Merch_Sell", this.gameObject);
        }
        
        else
        {
            OnResetTutorial.Invoke();
        }
        trackedResources.Clear();

        StepsToReach.Clear();
        TimeToReach.Clear();

        if (tutorialIndex < ActualTutorials.Length)
        {
            resetButton.SetActive(true);
            Vector3 BasePosition = transform.position - transform.forward * .3f - transform.right * offset + transform.up;

            foreach (string s in ActualTutorials[tutorialIndex].Steps)
            {
                // A step is either "name" or "name,count". For example, "Grab,3" needs three
                // ReceiveStep calls with "Grab", and a bare "Grab" needs one.
                string[] rawStep = s.Split(',');
                StepsToReach.Add(rawStep[0]);
                if (rawStep.Length > 1)
                {
                    TimeToReach.Add(int.Parse(rawStep[1]));
                }

                else
                {
                    TimeToReach.Add(1);
                }
            }

            for (int j = 0; j < ActualTutorials[tutorialIndex].Resources.Length; j++)
            {
                // Lays resources out three per row, offset apart. The row is (int)(j × 0.34): j
                // 0–2 give 0, j 3–5 give 1 (3 × 0.34 = 1.02) and j 6 gives 2. Rows go downward
                // from a base 0.3 behind, offset to the left and 1 up.
                float XRatio = (j % 3) * offset;
                float YRatio = ((int)(j * .34f)) * -offset;
                Vector3 ActualPosition = BasePosition + transform.right * XRatio + transform.up * YRatio;
                GameObject spawned = PoolingManager.Create(ActualTutorials[tutorialIndex].Resources[j], ActualPosition, transform.rotation, Clusters.Object);
                trackedResources.Add(spawned);
                // Made kinematic so the resource stays at its grid spot; the halo gets this body
                // through Init.
                spawned.GetComponent<Rigidbody>().isKinematic = true;
                GameObject halospawn = PoolingManager.Create(halo, ActualPosition, transform.rotation, Clusters.Particle);
                halospawn.GetComponent<HaloScript>().Init(spawned.GetComponent<Rigidbody>());
                PoolingManager.Create(GameSystemScript.Instance.MainParticule[3], ActualPosition, transform.rotation, Clusters.Particle);
            }
        }
        else
        {
            trackedResources = null;

            if(ProjecteurSoundPlaying)
            {
                AkSoundEngine._PostEvent("Play_Sfx_Projector_Stop", projecteur);
                ProjecteurSoundPlaying = false;
            }

            Anim.SetTrigger("blackRoll");
            VideoPlay("BlackRoll");

            // Update tutorial
            CheckTutorialDone(rawData);

            if (!OneShot)
            {
                GameSystemScript.Instance.EndTutorial();
            }
            else
            {
                GameSystemScript.Instance.GoToMenu();
            }
            VideosRemove();
            yield return new WaitForSeconds(2f);
            VideoPauseAll();
            resetButton.SetActive(false); // StopAllCoroutines arrête aussi SkipTutorial_Coroutine avant son delayUnactive

            // This also ends the current coroutine at its next yield, so tutorialLoading stays
            // true until LoadTutorial clears it, and reset and skip stay blocked.
            StopAllCoroutines();
        }

        yield return 0;
        tutorialLoading = false;
    }

    /// <summary>
    /// Vérifie si le tuto est déjà check dans les fichiers de save
    /// </summary>
    public bool CheckTutorialDone(string tutorial, bool addMissing = true)
    {

        // TutorialsDone is a comma-separated save string; a match must be exact.
        string[] tutorialsDone = GuidanceManager.Instance.TutorialsDone.Split(',');

        foreach (var item in tutorialsDone)
        {
            if (item == tutorial)
            {
                return true;
            }
        }

        if (addMissing)
        {
            // The comma is only added when the string already has content; for example, "Intro"
            // plus "Cigarette" gives "Intro,Cigarette".
            if (GuidanceManager.Instance.TutorialsDone != string.Empty)
            {
                GuidanceManager.Instance.TutorialsDone += ',' + tutorial;
            }

            else
                GuidanceManager.Instance.TutorialsDone += tutorial;
        }

        return false;
    }

    /// <summary>
    /// Every name is checked without stopping early, so with addMissing all missing names get
    /// appended in one pass.
    /// </summary>
    public bool CheckTutorialDone(string[] tutorials, bool addMissing = true)
    {
        bool done = true;
        foreach (string tutorial in tutorials)
        {
            if (!CheckTutorialDone(tutorial, addMissing))
            {
                done = false;
            }
        }
        return done;
    }

    /// <summary>
    /// These are created first so they become the first three children that VideosWait depends on;
    /// the two rolls loop.
    /// </summary>
    void VideoRolls()
    {
        VideoRoll("WhiteRoll");
        VideoRoll("BlackRoll");
        VideoAdd("PBVR-ShortIntro_00000");
    }

    void VideoRoll(string name)
    {
        Video video = VideoAdd(name);
        video.Loop();
    }

    /// <summary>
    /// An existing child with the same name is returned, so repeated names share one plane.
    /// Otherwise it builds a plane without collider, shadows or probes, using videoMaterial. It
    /// then prepares StreamingAssets/Tutorials/&lt;name&gt;.mp4.
    /// </summary>
    Video VideoAdd(string name)
    {
        Video video = VideoFind(name);
        if (video != null)
        {
            return video;
        }

        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Plane);
        Destroy(go.GetComponent<MeshCollider>());

        MeshRenderer mr = go.GetComponent<MeshRenderer>();
        mr.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mr.receiveShadows = false;
        mr.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
        mr.material = videoMaterial;

        go.name = name;
        Transform t = go.transform;
        t.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        t.SetParent(videos, false);

        video = go.AddComponent<Video>();
        video.Prepare(Application.streamingAssetsPath + "/Tutorials/" + name + ".mp4");

        return video;
    }

    Video VideoFind(string name)
    {
        Transform tr = videos.Find(name);
        return tr == null ? null : tr.GetComponent<Video>();
    }

    void VideosRemove()
    {
        for (int i = videos.childCount - 1; i >= 0; i--)
        {
            GameObject go = videos.GetChild(i).gameObject;
            // The three persistent videos survive; only per-tutorial videos are destroyed.
            if (go.name.Contains("WhiteRoll") || go.name.Contains("BlackRoll") || go.name.Contains("ShortIntro"))
            {
                continue;
            }
            Video video = go.GetComponent<Video>();
            // videoPlaying is cleared when its object is destroyed, so later play or pause calls
            // don't reach a removed video.
            if (video == videoPlaying)
            {
                videoPlaying = null;
            }
            Destroy(go);
        }
    }

    public void VideoPreload(string name)
    {
        Video video = VideoFind(name);
        video.Preload();
    }

    /// <summary>
    /// Only one video is tracked as playing: starting a different one pauses the previous one and
    /// re-enables the animator that VideoPauseAll turned off.
    /// </summary>
    public void VideoPlay(string name)
    {
        Video video = VideoFind(name);
        video.Play();

        if (videoPlaying == video)
        { 
            return;
        }
        if (videoPlaying != null)
        {
            videoPlaying.Pause();
        }
        videoPlaying = video;

        if(Anim != null)
        {
            Anim.enabled = true;
        }
    }

    void VideoPause(string name = "")
    {
        // An empty name means the current videoPlaying.
        Video video = name.Length == 0 ? videoPlaying : VideoFind(name);
        video.Pause();
        if (video == videoPlaying)
        {
            videoPlaying = null;
        }
    }

    void VideoPauseAll()
    {
        Anim.enabled = false;

        foreach (Transform child in videos)
        {
            VideoPause(child.name);
        }
    }

    /// <summary>
    /// Like VideoPlay, but it resumes from the paused position and pauses whichever other video was
    /// current.
    /// </summary>
    public void VideoUnpause(string name)
    {
        Video video = name.Length == 0 ? videoPlaying : VideoFind(name);
        video.Unpause();

        if (videoPlaying != null && videoPlaying != video)
        {
            videoPlaying.Pause();
        }
        videoPlaying = video;

        if(Anim != null)
        {
            Anim.enabled = true;
        }
    }

    public void VideoLoop(string name)
    {
        Video video = name.Length == 0 ? videoPlaying : VideoFind(name);
        video.Loop();
    }

    /// <summary>
    /// Waits until each of the first three children, the Awake videos, reports prepared.
    /// </summary>
    IEnumerator VideosWait()
    {
        for (int i = 0; i < 3; i++)
        {
            Video video = videos.GetChild(i).GetComponent<Video>();

            while (!video.prepared)
            {
                yield return null;
            }
        }
    }
    #endregion
    #endregion
}
