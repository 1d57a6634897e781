/*
 * Runs one prison session as a scene-wide singleton. It sets up the scene's managers when the
 * scene loads, keeps the day and night clock and the calendar date, and swaps the music and camera
 * shader settings at each phase change. Update advances the night timer and hands over to
 * switchToTheDay when the night runs out, while ClockSkip jumps between phases through
 * skipToTheNight and skipToTheDay. A guard search runs from DetectObjectsNotHidden to TrashObject,
 * then to DestroyObjects or FakeDestroyObjects and on to WaitForGarde, and these steps share the
 * detected-object and lost-item lists. FreezeJourNuit holds the day switch while a search is
 * pending. The class also handles tutorial entry and exit, arcade scoring, starter packs, crafting
 * achievements and analytics events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSystemScript : MonoBehaviour
{
	/// <summary>
	/// Wwise event IDs looked up once in Start. DayID and NightID keep their default 0 when the
	/// prison number is outside 1 to 4.
	/// </summary>
	uint DayID, NightID, TutorialID, StingerID, AlarmID;
	/// <summary>
	/// Child named MusicPlayer that the music events are posted on. Start throws if that child is
	/// missing.
	/// </summary>
	GameObject musicPlayer;
	/// <summary>
	/// Assigned first thing in Awake. The static properties and the Analytics helpers read it, so
	/// they only work after this component has woken.
	/// </summary>
	public static GameSystemScript Instance;
	public bool debugModeGardes = false;

	public GameMode Mode;

	public float timeBonusPerObject;
	[HideInInspector]
	public bool isTutorial = false;
	[HideInInspector]
	public bool isSubTutorial = false;
	/// <summary>
	/// Day length in seconds. Update only uses it to compute ratioAvancementJour; the day has no
	/// automatic end in this class.
	/// </summary>
	[HideInInspector]
	public float tempsDeLaJournee = 500f;
	[HideInInspector]
	public float facteurMultiplicateurAiguilles = 1f;
	[HideInInspector]
	public int arcadeScore = 0;
	[HideInInspector]
	public float arcadeTotalTime;
	[HideInInspector]
	public bool freezeCrafting = false;

	/// <summary>
	/// Night length in seconds. arcadeTrade lengthens it, so the same elapsed time then gives a
	/// smaller ratioAvancementNuit.
	/// </summary>
	public float tempsDeLaNuit;

	public int delaiJoursAvantGardes;

	public bool nightTime;

	/// <summary>
	/// Seconds elapsed in the current day and night. Each is reset to 0 when its phase begins, and
	/// Update divides it by the phase length to fill the ratio fields.
	/// </summary>
	[HideInInspector]
	public float valeurActuelleJour;
	[HideInInspector]
	public float valeurActuelleNuit;

	public float ratioAvancementNuit;
	[HideInInspector]
	public float ratioAvancementJour;
	[HideInInspector]
	public Coroutine isGoingToBed;

	/// <summary>
	/// While true, Update still counts night time but never switches to day. TrashObject sets it,
	/// and DestroyObjects or FakeDestroyObjects clear it.
	/// </summary>
	[HideInInspector]
	public bool FreezeJourNuit = false;

	public StatistiqueData StatistiqueData;

	public lesMois mois;
	public lesJours jour;
	/// <summary>
	/// Day of a 30-day month. dateSwitch wraps it back to 1 after 30.
	/// </summary>
	public int laDate = 0;
	/// <summary>
	/// Weekday number on which the current month started. LateStart derives jour from it, and
	/// dateSwitch resets it at each month change.
	/// </summary>
	public int leMoisCommenceUn = 0;

	[HideInInspector]
	public List<string[]> lesCommandes = new List<string[]>();
	[HideInInspector]
	public List<string[]> ressourcesOffreDemande = new List<string[]>();

	/// <summary>
	/// Seconds played in earlier sessions. SecondesÉcoulées adds the time since tempsDépart, which
	/// LateStart sets.
	/// </summary>
	[HideInInspector]
	public int secondesJouées = 0;
	[HideInInspector]
	public float tempsDépart;

	[HideInInspector]
	public int daysPassed;
	[HideInInspector]
	public int dayMax;

	public static StatistiqueData Statistique { get { return Instance.StatistiqueData; } }
	public bool ArcadeMode => Mode == GameMode.Arcade;
	public bool SandboxMode => Mode == GameMode.Sandbox;

	/// <summary>
	/// Parallel lists filled by TrashObject. Index i holds a detected item's type and its capacity.
	/// </summary>
	[HideInInspector]
	public List<string> objectsLost;
	[HideInInspector]
	public List<int> objectsLostCapacity;

	/// <summary>
	/// Parallel lists rebuilt by WaitForGarde. They hold objectsLost merged by type, with the
	/// capacities summed.
	/// </summary>
	[HideInInspector]
	public List<string> objectsToShow;
	[HideInInspector]
	public List<int> objectsNb;

	public float PercentageLost;

	[HideInInspector]
	public bool fouilleIsActive;

	[HideInInspector]
	public List<GameObject> objToDestroy;

	/// <summary>
	/// Snapshot taken by the latest DetectObjectsNotHidden call. TrashObject walks this same array,
	/// so a detection must run before it.
	/// </summary>
	DetectableObject[] _detectableObjects;

	[HideInInspector]
	public Vector3 morningSearchHead;

	NewtonVR.NVRHand[] bothHand;

	[HideInInspector]
	public NewtonVR.NVRHand leftHand;

	[HideInInspector]
	public NewtonVR.NVRHand rightHand;

	static GameObject _player;
	/// <summary>
	/// Looks up the object tagged Player on first use and reuses it afterwards. A new search
	/// happens only once the cached object is destroyed or was never found.
	/// </summary>
	public static GameObject Player
	{
		get
		{
			if (_player == null)
				_player = GameObject.FindGameObjectWithTag("Player");
			return _player;
		}
	}

	/// <summary>
	/// Each of these searches the player's children on every access with no caching, so a caller
	/// that loops should store the array first, as ChangeFilter does.
	/// </summary>
	public static Camera[] Cameras { get { return Player.GetComponentsInChildren<Camera>(); } }
	public static ColorSuite[] ColorSuites { get { return Player.GetComponentsInChildren<ColorSuite>(); } }
	public static DrawingShader[] DrawingShaders { get { return Player.GetComponentsInChildren<DrawingShader>(); } }
	public static Kino.Contour[] Contours { get { return Player.GetComponentsInChildren<Kino.Contour>(); } }

	[HideInInspector]
	public ArcadeBank arcadeBank;

	[HideInInspector]
	public int prisonID = 0;

	[HideInInspector]
	public NameGenerator NameGenerator;

	/// <summary>
	/// Index of the first TabReader starter entry whose objects have the same count and the same
	/// names, in the same order, as starterPack. Returns -1 and logs an error when no entry
	/// matches.
	/// </summary>
	public int SandboxStarterPack
	{
		get
		{
			var starters = TabReader.Instance.SandboxStarterPack;
			for (int i = 0; i < starters.Length; i++)
			{
				if (starterPack.Length != starters[i].objs.Length)
					continue;
				var objs = starters[i].objs;
				bool check = true;
				// The loop stops at the first name mismatch. The lengths were already checked to
				// be equal, so starterPack[j] is in range.
				for (int j = 0; j < objs.Length && check; j++)
					check &= starterPack[j].name == starters[i].objs[j].name;
				if (check)
					return i;
			}
			Debug.LogError("Did not find the sandbox starter pack");
			return -1;
		}
	}

	public BaseShaderValue StaticShaderValues;

	public DayNightShaderValue DynamicShadersValues;

	public GameObject[] MainParticule;

	//0 noir, 1Blanc, 2DownJaune, 3DownRouge, 4Pad, 5selec, 6titre, 7legerblack, 8cyan, 9JauneKaki
	public Color[] palette;

	//0Interagible, 1UI_Warning, 2Changing, 3Collision, 4Black
	public Color[] UIColor;

	//Actif quand on passe le jour, et la nuit.
	public UnityEvent DayNightTrigger;

	[HideInInspector]
	public UnityEvent OnTutorialBegin;
	[HideInInspector]
	public UnityEvent OnTutorialEnd;
	[HideInInspector]
	public UnityEvent OnFirstDay;

	public GameObject loadingData;

	[HideInInspector]
	public GameObject[] starterPack;

	[HideInInspector]
	public bool newGame;

	bool _firstDay;
	[HideInInspector]
	public bool FirstDay
	{
		get { return _firstDay; }
		set
		{
			// Setting false runs OnFirstDay and triggers an achievement (BACK_TO_BUSINESS in
			// sandbox, FIRST_DAY_IN_JAIL otherwise) on every such assignment, even if the value
			// was already false. Setting true only stores it.
			if (value == false)
			{
				if (OnFirstDay != null)
					OnFirstDay.Invoke();
				if (SandboxMode)
					AchievementsManager.Instance.TriggerAchievement("BACK_TO_BUSINESS");
				else
					AchievementsManager.Instance.TriggerAchievement("FIRST_DAY_IN_JAIL");
			}
			_firstDay = value;
		}
	}

	[HideInInspector]
	public TutorialManager tutorialManager;

	/// <summary>
	/// Crafts counted by CraftedItem since the last day switch. ResetItemCraftedCount clears it on
	/// both paths into the day.
	/// </summary>
	int NbItemCraftedDuringTheNight;
	/// <summary>
	/// Crafting is allowed at night, in arcade and in tutorials, unless freezeCrafting is set.
	/// Arcade mode sets freezeCrafting at each day switch and clears it at night.
	/// </summary>
	[HideInInspector]
	public bool canCraft => (nightTime || ArcadeMode || isTutorial) && !freezeCrafting;

	/// <summary>
	/// Bit mask of crafted recipe indexes from GetCraftId. It is set only in sandbox mode.
	/// </summary>
	public int GeneralStore;

	public float TutorialHeight = 40;

	/// <summary>
	/// True while the bed coroutine reference is held or the BackToViz fade-back is still pending.
	/// </summary>
	[HideInInspector]
	public bool SkipingToDay => isGoingToBed != null || CoroutineBackToViz != null;

	/// <summary>
	/// Instance is assigned before any initializer runs, so code they call can already reach it.
	/// The loading courier must be present, and its three loads run before the FirstDay check reads
	/// the loaded state.
	/// </summary>
	void Awake()
	{
		Instance = this;

		GetComponent<ObjectDatabase>().init();
		FindObjectOfType<JailWallManager>().Init();
		NameGenerator = GetComponent<NameGenerator>();
		NameGenerator.Initialize();
		FindObjectOfType<SaveManager>().Init();
		tutorialManager = FindObjectOfType<TutorialManager>();
		var tsc = FindObjectOfType<TutorialSelectionCarier>();
		if (tsc != null)
			tsc.Spread(tutorialManager);
		var lc = FindObjectOfType<LoadingDataCourier>();
		lc.LoadObjects();
		lc.LoadProgression();
		lc.LoadGameSystem();
		FindObjectOfType<UISpawnerManager>().Initialize();
		FindObjectOfType<DealerDatabase>().Initialize();
		FindObjectOfType<Jalvafen.TraderMaster>().Initialize();

		if (FirstDay)
			StatistiqueData.daysFirst = daysPassed;
	}

	/// <summary>
	/// Picks the music for the prison and the current phase, applies the static and phase-specific
	/// shader values to every player camera, then defers the rest to LateStart.
	/// </summary>
	void Start()
	{
		arcadeBank = FindObjectOfType<ArcadeBank>();
		if (ArcadeMode)
			AdaptativeArcadeCarier.Instance.Spread(arcadeBank);
		objToDestroy = new List<GameObject>(0);
		objectsLost = new List<string>(0);
		objectsLostCapacity = new List<int>(0);
		objectsToShow = new List<string>(0);
		objectsNb = new List<int>(0);
		musicPlayer = transform.Find("MusicPlayer").gameObject;
		int prison;
		// Prison IDs 1 to 4 are used as they are. For 0 or anything from 5 up, the number comes
		// from the scene name: for a name like "abcn3", splitting on 'n' gives "3" at index 1.
		// int.Parse throws if that piece is not a number.
		if (prisonID == 0 || prisonID >= 5)
		{
			string jail = SceneManager.GetActiveScene().name.Split('n')[1];
			prison = int.Parse(jail);
		}
		else
			prison = prisonID;
		TutorialID = AkSoundEngine.GetIDFromString("Play_Music_Tutorial");
		// Night music is the arcade track in arcade mode whatever the prison. Day music always
		// follows the prison number.
		switch (prison)
		{
			case 1:
				if (ArcadeMode)
					NightID = AkSoundEngine.GetIDFromString("Play_Music_Arcade_Mode");
				else
					NightID = AkSoundEngine.GetIDFromString("Play_Music_Level1_Night");
				DayID = AkSoundEngine.GetIDFromString("Play_Music_Level1_Day");
				break;
			case 2:
				if (ArcadeMode)
					NightID = AkSoundEngine.GetIDFromString("Play_Music_Arcade_Mode");
				else
					NightID = AkSoundEngine.GetIDFromString("Play_Music_Level2_Night");
				DayID = AkSoundEngine.GetIDFromString("Play_Music_Level2_Day");
				break;
			case 3:
				if (ArcadeMode)
					NightID = AkSoundEngine.GetIDFromString("Play_Music_Arcade_Mode");
				else
					NightID = AkSoundEngine.GetIDFromString("Play_Music_Level3_Night");
				DayID = AkSoundEngine.GetIDFromString("Play_Music_Level3_Day");
				break;
			case 4:
				if (ArcadeMode)
					NightID = AkSoundEngine.GetIDFromString("Play_Music_Arcade_Mode");
				else
					NightID = AkSoundEngine.GetIDFromString("Play_Music_Level4_Night");
				DayID = AkSoundEngine.GetIDFromString("Play_Music_Level4_Day");
				break;
			default:
				break;
		}
		AlarmID = AkSoundEngine.GetIDFromString("Play_Sfx_Alarm_Start");
		StingerID = AkSoundEngine.GetIDFromString("Play_Stinger_Morning");

		// The tutorial and the day both get the day filter and exposure; only the music differs.
		// The chosen lambdas are then applied to every ColorSuite and DrawingShader below.
		Action<DrawingShader> cell;
		Action<ColorSuite> color;
		if (isTutorial)
		{
			cell = (CellShading) =>
			{
				CellShading._Color = DynamicShadersValues.DayFilter;
				CellShading.MixFilter = DynamicShadersValues.DayFilterIntensity;
				CellShading.ApplyChange();
			};
			color = (ColorManager) => { ColorManager.exposure = DynamicShadersValues.DayExposure; };
			AkSoundEngine._PostEvent(TutorialID, musicPlayer);
		}
		else if (nightTime == true)
		{
			cell = (CellShading) =>
			{
				CellShading._Color = DynamicShadersValues.NightFilter;
				CellShading.MixFilter = DynamicShadersValues.NightFilterIntensity;
				CellShading.ApplyChange();
			};
			color = (ColorManager) => { ColorManager.exposure = DynamicShadersValues.NightExposure; };
			AkSoundEngine._PostEvent(NightID, musicPlayer);
		}
		else
		{
			cell = (CellShading) =>
			{
				CellShading._Color = DynamicShadersValues.DayFilter;
				CellShading.MixFilter = DynamicShadersValues.DayFilterIntensity;
				CellShading.ApplyChange();
			};
			color = (ColorManager) => { ColorManager.exposure = DynamicShadersValues.DayExposure; };
			AkSoundEngine._PostEvent(DayID, musicPlayer);
		}
		foreach (var c in Cameras)
			c.backgroundColor = StaticShaderValues.background;
		foreach (var cm in ColorSuites)
		{
			cm.saturation = StaticShaderValues.Saturation;
			cm._rCurve = StaticShaderValues.Red;
			cm._gCurve = StaticShaderValues.Green;
			cm._bCurve = StaticShaderValues.Blur;
			cm._cCurve = StaticShaderValues.Combined;
			color(cm);
		}
		foreach (var cs in DrawingShaders)
			cell(cs);
		//Temps et compte de nuits.
		arcadeTotalTime = tempsDeLaNuit;
		StartCoroutine(LateStart());
	}

	IEnumerator LateStart()
	{
		yield return null; // need to wait for one frame because the initialisation isn't fast enough for that very game.
		// Unity's integer Random.Range excludes its upper bound, so laDate falls in 1 to 29,
		// leMoisCommenceUn in 1 to 7 and mois in 1 to 4.
		if (newGame)
		{
			laDate = UnityEngine.Random.Range(1, 30);
			leMoisCommenceUn = UnityEngine.Random.Range(1, 8);
			secondesJouées = 0;
			// Weekday number from the date and the month's first weekday. For example, laDate 10
			// with leMoisCommenceUn 3 gives (10 + 3 - 1) % 7 + 1 = 6.
			jour = (lesJours)((laDate + leMoisCommenceUn - 1) % 7 + 1);
			mois = (lesMois)UnityEngine.Random.Range(1, 5);

		}
		tempsDépart = Time.time;
		// Tutorials skip the phase trigger; FadeToJail fires it later when the tutorial ends. Both
		// saves run in every case.
		if (!isTutorial)
			DayNightTrigger.Invoke();
		SaveManagerCommon.Instance.SaveData();
		SaveManagerCommon.Instance.SaveGlobalProgression();
		// Tout est maintenant initialisé.
	}

	/// <summary>
	/// Night and day timers advance only outside tutorials, so time stops there.
	/// </summary>
	void Update()
	{
		// While either hand reference is missing, every NVRHand in the scene is found again and
		// each is told to fetch its reference. This repeats each frame until both are set.
		if (rightHand == null || leftHand == null)
		{
			bothHand = FindObjectsOfType<NewtonVR.NVRHand>();
			foreach (var hand in bothHand)
				hand.getHandReference();
		}
		if (nightTime && !isTutorial)
		{
			valeurActuelleNuit += Time.deltaTime;
			ratioAvancementNuit = valeurActuelleNuit / tempsDeLaNuit;
			// Once the night runs out, switchToTheDay is attempted every frame while
			// FreezeJourNuit is true. It fires on the first frame after the search clears the
			// flag.
			if ((valeurActuelleNuit >= tempsDeLaNuit) && !FreezeJourNuit)
			{
				switchToTheDay();
			}
		}
		else if (!isTutorial)
		{
			valeurActuelleJour += Time.deltaTime;
			ratioAvancementJour = valeurActuelleJour / tempsDeLaJournee;
		}

	}

	/// <summary>
	/// Snaps straight to night settings with no fade. The only caller in this class is ClockSkip.
	/// </summary>
	void skipToTheNight()
	{
		nightTime = true;
		valeurActuelleNuit = 0;
		DayNightTrigger.Invoke();
		AkSoundEngine._PostEvent(NightID, musicPlayer);
		foreach (var c in DrawingShaders)
		{
			c._Color = DynamicShadersValues.NightFilter;
			c.MixFilter = DynamicShadersValues.NightFilterIntensity;
			c.ApplyChange();
		}
		foreach (var cm in ColorSuites)
		{
			cm.exposure = DynamicShadersValues.NightExposure;
		}
		// Arcade crafting reopens at night after being frozen at the start of the day.
		if (ArcadeMode)
			freezeCrafting = false;
	}
	/// <summary>
	/// Immediate switch to day used by ClockSkip and by the destroy paths. It advances the date,
	/// may start a morning search, then snaps the filters to day.
	/// </summary>
	void skipToTheDay()
	{
		valeurActuelleJour = 0f;
		nightTime = false;
		dateSwitch();
		// The && skips the raycasts while a search is already active. A hit on contraband sets
		// fouilleIsActive inside DetectObjectsNotHidden, so the DayNightTrigger listeners that run
		// next see the search as active.
		var doManualSearch = !fouilleIsActive && DetectObjectsNotHidden(morningSearchHead, true);
		DayNightTrigger.Invoke();
		// A morning search plays the alarm through TrashObject instead of the morning stinger.
		if (doManualSearch)
			TrashObject(true);
		else
			AkSoundEngine._PostEvent(StingerID, musicPlayer);
		foreach (var c in DrawingShaders)
		{
			c._Color = DynamicShadersValues.DayFilter;
			c.MixFilter = DynamicShadersValues.DayFilterIntensity;
			c.ApplyChange();
		}
		foreach (var cm in ColorSuites)
		{
			cm.exposure = DynamicShadersValues.DayExposure;
		}
		AkSoundEngine._PostEvent(DayID, musicPlayer);
		// In arcade mode the night music is stopped explicitly and crafting is frozen for the day.
		if (ArcadeMode)
		{
			AkSoundEngine.ExecuteActionOnEvent(NightID, AkActionOnEventType.AkActionOnEventType_Stop);
			freezeCrafting = true;
		}
		ResetItemCraftedCount();
		SaveManagerCommon.Instance.SaveData();
	}
	/// <summary>
	/// Day switch reached when the night timer runs out. Unlike skipToTheDay, it does no morning
	/// search, always plays the stinger, and blends the filters over time with ChangeFilter.
	/// </summary>
	void switchToTheDay()
	{
		valeurActuelleJour = 0f;
		nightTime = false;
		dateSwitch();

		DayNightTrigger.Invoke();
		AkSoundEngine._PostEvent(StingerID, musicPlayer);
		AkSoundEngine._PostEvent(DayID, musicPlayer);
		if (ArcadeMode)
		{
			AkSoundEngine.ExecuteActionOnEvent(NightID, AkActionOnEventType.AkActionOnEventType_Stop);
			freezeCrafting = true;
		}
		ResetItemCraftedCount();
		SaveManagerCommon.Instance.SaveData();
		StartCoroutine(ChangeFilter());
	}

	/// <summary>
	/// Blends from night to day. MixFilter drops from NightFilterIntensity toward 0 and exposure
	/// moves linearly from night to day. At 0.1 × deltaTime per frame the ratio reaches 1 after
	/// about 10 seconds, so about 600 frames at 60 fps. The day colour and intensity are then
	/// applied in one step.
	/// </summary>
	IEnumerator ChangeFilter()
	{
		var cellShadings = DrawingShaders;
		var colorManagers = ColorSuites;
		// The shader arrays are captured once so that both the loop and the final step act on the
		// same components.
		for (float ratio = 0; ratio < 1; ratio += .1f * Time.deltaTime)
		{
			foreach (var c in cellShadings)
			{
				c.MixFilter = DynamicShadersValues.NightFilterIntensity - (ratio * DynamicShadersValues.NightFilterIntensity);
				c.ApplyChange();
			}
			foreach (var cm in colorManagers)
			{
				cm.exposure = DynamicShadersValues.NightExposure + ((DynamicShadersValues.DayExposure - DynamicShadersValues.NightExposure) * ratio);
			}
			yield return 0;
		}
		foreach (var c in cellShadings)
		{
			c._Color = DynamicShadersValues.DayFilter;
			c.MixFilter = DynamicShadersValues.DayFilterIntensity;
			c.ApplyChange();
		}
	}

	/// <summary>
	/// Weekdays wrap from Sunday back to Monday. Months have 30 days; at the end of one, the season
	/// advances with Fall wrapping to Winter, and the new month's first weekday becomes the current
	/// jour.
	/// </summary>
	void dateSwitch()
	{
		laDate++;
		if (jour == lesJours.Sunday)
			jour = lesJours.Monday;
		else
			jour = (lesJours)((int)jour + 1);

		// For example, laDate 30 becomes 31 here and is reset to 1.
		if (laDate > 30)
		{
			laDate = 1;
			if (mois == lesMois.Fall)
				mois = lesMois.Winter;
			else
				mois = (lesMois)((int)mois + 1);

			leMoisCommenceUn = (int)jour;
		}
		daysPassed++;
		AchievementsManager.Instance.AddOneToStat("DAYS_PASSED");
	}

	/// <summary>
	/// Only an exact match between daysPassed and dayMax in sandbox mode ends the run. It spawns a
	/// loading courier filled with the save, the date and the end-of-prison statistics, then loads
	/// the SandboxScore scene.
	/// </summary>
	public void TriggerSandboxMaxDay()
	{
		if (daysPassed == dayMax) //if the max day is reached
		{
			if (SandboxMode)
			{
				var go = Instantiate(loadingData, Vector3.zero, Quaternion.identity);
				var ld = go.GetComponent<LoadingDataCourier>();
				ld.data.GameMode = "Sandbox";
				ld.data.saveID = SaveManagerCommon.Instance.saveIDToSave.ToString();
				ld.data.daysPassed = Instance.daysPassed;
				ld.data.SaveName = SaveManagerCommon.Instance.SaveName;
				ld.data.laDate = Instance.laDate;
				ld.data.jour = Instance.jour;
				ld.data.mois = Instance.mois;
				ld.data.leMoisCommenceUn = Instance.leMoisCommenceUn;
				ld.data.secondesJouées = 0;
				// The previous and next prison are both the current one. The values array holds
				// the item value given plus sold, the days in this prison, the times caught and
				// the dealer tier, scored against the sandbox threshold.
				ld.data.DataForEndPrison = new DataToLoadEndPrison
				{
					prevPrisonID = prisonID,
					nextPrisonID = prisonID,
					treshold = StatistiqueData.GetStatThreshold(Instance.SandboxMode ? "sandbox" : "prison" + Instance.prisonID),
					values = new[]
					{
						Statistique.ItemsGivenToJobsValue + Statistique.ItemsSoldValue,
						Statistique.nbDayInThisPrison,
						Statistique.nbTimeCaught,
						DealerDatabase.Instance.actualTier
					}
				};
				LoadingManager.Instance.ChangeScene("SandboxScore");
			}
		}
	}

	/// <summary>
	/// Speeds up the clock hands while a 3-second Clock fade runs. Each step adds 0.05 and waits
	/// 0.02 s, so about 150 steps take the multiplier from 1 to roughly 8.5 over at least 3
	/// seconds. The phase then flips and the multiplier returns to 1.
	/// </summary>
	internal IEnumerator ClockSkip(GameObject o)
	{
		FadeManager.Instance.StartFade(0f, 3f, "Clock");
		for (float i = 0; i < 3; i += .02f)
		{
			facteurMultiplicateurAiguilles += 0.05f;
			yield return new WaitForSeconds(.02f);
		}
		// The fade back is started before the phase flip and waits one second on its own, so the
		// new phase's settings are already in place when it begins.
		StartBackToViz();
		if (nightTime)
			skipToTheDay();
		else
			skipToTheNight();
		isGoingToBed = null;
		facteurMultiplicateurAiguilles = 1f;
		AkSoundEngine._PostEvent("Play_Sfx_Clock_Stop", o);
	}

	IEnumerator CoroutineBackToViz;
	/// <summary>
	/// Restarting cancels any earlier pending fade back, so only one is ever queued. The stored
	/// enumerator also drives SkipingToDay.
	/// </summary>
	void StartBackToViz()
	{
		if (CoroutineBackToViz != null)
			StopCoroutine(CoroutineBackToViz);
		CoroutineBackToViz = BackToViz();
		StartCoroutine(CoroutineBackToViz);
	}

	/// <summary>
	/// Clears its own reference once the fade has started, which ends SkipingToDay unless the bed
	/// coroutine is still held.
	/// </summary>
	IEnumerator BackToViz()
	{
		yield return new WaitForSeconds(1);
		FadeManager.Instance.StartFade(1f, 1f, "Clock");
		CoroutineBackToViz = null;
	}

	/// <summary>
	/// Runs a 0.15 s WhiteFlash fade, resets the clock hands midway, and starts the WhiteFlash fade
	/// with value 1 after another 0.15 s.
	/// </summary>
	internal IEnumerator whiteFlash()
	{
		FadeManager.Instance.StartFade(0f, .15f, "WhiteFlash");
		yield return new WaitForSeconds(.15f);
		facteurMultiplicateurAiguilles = 1f;
		yield return new WaitForSeconds(.15f);
		FadeManager.Instance.StartFade(1f, 1f, "WhiteFlash");
	}

	/// <summary>
	/// Detect the objects not affected by detectableobject.
	/// </summary>
	/// <param name="source"></param>
	/// <param name="morningSeach"></param>
	/// <returns>Return true when a contraband is detected</returns>
	public bool DetectObjectsNotHidden(Vector3 source, bool morningSeach = false)
	{
		var returnValue = false;
		var nonContrabandDetected = false;
		_detectableObjects = PoolingManager.Pool.GetAllDetectableObjects();
		// The detectable objects are snapshotted before this check, so TrashObject has an array to
		// walk even when no search ran.
		if (!nightTime && !morningSeach)
			return false;
		for (int i = 0; i < _detectableObjects.Length; i++)
		{
			if (!_detectableObjects[i].isHidden)
			{
				RaycastHit hit;
				var dir = _detectableObjects[i].gameObject.transform.position - source;
				// Rays go from source toward each visible detectable object, up to 10 units.
				// Whatever the ray hits first is tested, so another object in the way is what gets
				// judged.
				if (Physics.Raycast(source, dir, out hit, 10f))
				{
					var ress = hit.transform.GetComponent<Ressource>();
					if (ress != null && ress.contreband)
					{
						Instance.fouilleIsActive = true;
						returnValue = true;
						PoolingManager.Create(Instance.MainParticule[4], ress.transform.position, Quaternion.identity, Clusters.Particle);
					}
					else
						nonContrabandDetected = true;
				}
			}
		}
		// The achievement fires only when at least one ray hit something and none of the hits was
		// contraband.
		if (returnValue == false && nonContrabandDetected)
			AchievementsManager.Instance.TriggerAchievement("HIDDEN_IN_PLAIN_SIGHT");
		return returnValue;
	}

	/// <summary>
	/// Called when an object is detected by the guard.
	/// </summary>
	public void TrashObject(bool morningSearch = false)
	{
		// Records every non-hidden object from the last detection snapshot as lost and queues it
		// for destruction, freezes the day switch and starts the alarm feedback. Each detectable
		// object needs a Ressource component here.
		Analytics("Caught");
		StatistiqueData.nbTimeCaught++;
		FreezeJourNuit = true;
		objectsLost.Clear();
		objectsLostCapacity.Clear();
		objToDestroy.Clear();
		foreach (var detect in _detectableObjects)
		{
			if (!detect.isHidden)
			{
				
				var r = detect.GetComponent<Ressource>();
				// A Type of "null" is counted as one unit of "other".
				if (r.Type == "null")
				{
					objectsLost.Add("other");
					objectsLostCapacity.Add(1);
				}
				else
				{
					objectsLost.Add(r.Type);
					objectsLostCapacity.Add(r.capacity);
				}
				objToDestroy.Add(detect.gameObject);
			}
		}
		AkSoundEngine._PostEvent(AlarmID, gameObject);

		// A morning search sends a guard from the cell to the entrance and resolves the loss after
		// a delay. Otherwise the alarm pulses from the night filter, and DestroyObjects or
		// FakeDestroyObjects must be called from elsewhere.
		if (morningSearch)
		{
			CrowdManager.Instance.CallDummyGarde(PathsManager.Instance.jailCell.position, PathsManager.Instance.entrance.position);
			StartCoroutine(MorningSearchFeedback());
			StartCoroutine(alarmFeedback(DynamicShadersValues.DayFilter, DynamicShadersValues.DayFilterIntensity));
		}
		else
			StartCoroutine(alarmFeedback(DynamicShadersValues.NightFilter, DynamicShadersValues.NightFilterIntensity));
	}

	/// <summary>
	/// The 6-second wait roughly matches the three one-second-up, one-second-down pulses of
	/// alarmFeedback. Before the search tutorial has been seen, items are only hidden, not deleted.
	/// </summary>
	IEnumerator MorningSearchFeedback()
	{
		yield return new WaitForSeconds(6);
		if (!GuidanceManager.Instance.HadSearchTutorial)
			FakeDestroyObjects(true);
		else
			DestroyObjects(true);
	}

	/// <summary>
	/// Pulses the filter from the base colour and intensity toward the alarm values and back, three
	/// times, each half taking about one second of frame time. It ends exactly at the base values
	/// only if the last step lands on 0.
	/// </summary>
	IEnumerator alarmFeedback(Color BaseColor, float BaseIntensity)
	{
		var CellShadings = DrawingShaders;
		for (int i = 0; i < 3; i++)
		{
			for (float ratio = 0; ratio < 1; ratio += Time.deltaTime)
			{
				foreach (var c in CellShadings)
				{
					c.MixFilter = BaseIntensity + ((DynamicShadersValues.AlarmFilterIntensity - BaseIntensity) * ratio);
					c._Color = Color.Lerp(BaseColor, DynamicShadersValues.AlarmFilter, ratio);
					c.ApplyChange();
				}
				yield return 0;
			}
			for (float ratio = 1; ratio > 0; ratio -= Time.deltaTime)
			{
				foreach (var c in CellShadings)
				{
					c.MixFilter = BaseIntensity + ((DynamicShadersValues.AlarmFilterIntensity - BaseIntensity) * ratio);
					c._Color = Color.Lerp(BaseColor, DynamicShadersValues.AlarmFilter, ratio);
					c.ApplyChange();
				}
				yield return 0;
			}
		}

	}

	/// <summary>
	/// Refunds the traded value from the dealer balance, clears the player's trade stock, deletes
	/// the active resources in the object cluster, spawns the starter pack and brings the given
	/// object back to its reset position.
	/// </summary>
	public void ClaimStarterPack(GameObject bobby)
	{
		DealerDatabase.Instance.balanceTransaction -= DealerDatabase.Instance.valueTraded;
		Jalvafen.TraderMaster.Instance.tradeScript.playerStuff.ClearPlayerStuff(IsDeletedWhenClaimingStarterPack);
		var remove = PoolingManager.Pool.GetActiveObjectClusterToArray(Clusters.Object);
		// Both delete predicates keep skill points, matched case-insensitively. Non-resource
		// spawnables and furniture entries are kept too.
		MainSpawnerManager.Instance.Delete(from r in remove where IsDeletedWhenClaimingStarterPack(r) select r, Clusters.Object);
		MainSpawnerManager.Instance.Spawn(starterPack, Clusters.Object);
		bobby.SetActive(true);
		bobby.GetComponent<BobbyReturnToMenu>().ResetPos();
	}
	bool IsDeletedWhenClaimingStarterPack(SpawnableObject so)
	{
		var ress = so as Ressource;
		if (ress == null)
			return false;
		else if (ress.Type.Equals("SkillPoint", StringComparison.OrdinalIgnoreCase))
			return false;
		else
			return true;
	}
	bool IsDeletedWhenClaimingStarterPack(BuyingData bd)
	{
		if (bd.type == MarcketType.Furniture)
			return false;
		else if (string.Equals(bd.name, "skillpoint", StringComparison.OrdinalIgnoreCase))
			return false;
		else
			return true;
	}

	/// <summary>
	/// Hides the detected objects instead of deleting them. For a night search it then ends the
	/// night through skipToTheDay. In both cases it releases the day switch, saves, and starts the
	/// guard report.
	/// </summary>
	public void FakeDestroyObjects(bool isMorningSearch = false)
	{
		MainSpawnerManager.Instance.FakeDelete(objToDestroy.ToArray());
		if (!isMorningSearch)
			skipToTheDay();
		FreezeJourNuit = false;
		SaveManagerCommon.Instance.SaveData();
		StartCoroutine(WaitForGarde());
	}
	/// <summary>
	/// Same order as FakeDestroyObjects, but the detected objects are deleted from the object
	/// cluster.
	/// </summary>
	public void DestroyObjects(bool isMorningSearch = false)
	{
		MainSpawnerManager.Instance.Delete(objToDestroy.ToArray(), Clusters.Object);
		if (!isMorningSearch)
			skipToTheDay();
		FreezeJourNuit = false;
		SaveManagerCommon.Instance.SaveData();
		StartCoroutine(WaitForGarde());
	}

	/// <summary>
	/// Called at the time of the garde leaving the cell with the lost objects in his hand.
	/// </summary>

	public void PostFouille()
	{
		// Fires DayNightTrigger only once per search, so a repeat call does nothing.
		if (fouilleIsActive)
		{
			fouilleIsActive = false;
			DayNightTrigger.Invoke();
		}
	}

	/// <summary>
	/// After 3 seconds, merges the lost items by type and sends name and count pairs to the
	/// announcer. The first search uses the FirstFouille announcer with extra visuals and marks the
	/// tutorial as seen. Arcade mode only ends the search.
	/// </summary>
	IEnumerator WaitForGarde()
	{
		objectsToShow.Clear();
		objectsNb.Clear();
		yield return new WaitForSeconds(3.0f);

		if (!ArcadeMode)
		{
			var queue = new Queue<string>();
			// For example, types rope, rope and other with capacities 2, 3 and 1 give
			// objectsToShow rope and other with counts 5 and 1. The queue is then rope, 5, other,
			// 1.
			for (int lostId = 0; lostId < objectsLost.Count; ++lostId)
			{
				var containInTable = false;
				for (int stockId = 0; stockId < objectsToShow.Count; ++stockId)
				{
					if (objectsToShow[stockId] == objectsLost[lostId])
					{
						objectsNb[stockId] += objectsLostCapacity[lostId];
						containInTable = true;
						// Setting the index to Count ends the inner loop after the first match.
						stockId = objectsToShow.Count;
					}
				}
				if (!containInTable)
				{
					objectsToShow.Add(objectsLost[lostId]);
					objectsNb.Add(objectsLostCapacity[lostId]);
				}
			}
			for (int i = 0; i < objectsToShow.Count; ++i)
			{
				queue.Enqueue(objectsToShow[i]);
				queue.Enqueue(objectsNb[i].ToString());
			}
			if (!GuidanceManager.Instance.HadSearchTutorial)
			{
				GuidanceManager.Instance.HadSearchTutorial = true;
				SaveManagerCommon.Instance.SaveGlobalProgression();
				CrowdManager.Instance.CallAnnouncer(AnnouncerType.FirstFouille, queue, CrowdManager.Instance.visualBank.visuals[2].objs);
			}
			else
				CrowdManager.Instance.CallAnnouncer(AnnouncerType.PostFouille, queue);
		}
		else
			fouilleIsActive = false;
	}

	/// <summary>
	/// If an object is sold in arcade mode, show a little score text.
	/// </summary>
	public void arcadeTrade(int caValaitQuoi)
	{
		// Each trade adds its value to the score and extends both the current night and the total
		// arcade time by timeBonusPerObject.
		arcadeScore += caValaitQuoi;
		tempsDeLaNuit += timeBonusPerObject;
		arcadeTotalTime += timeBonusPerObject;
		// Above 10000 both score achievements fire; between 5001 and 10000 only the first does.
		if (arcadeScore > 10000)
		{
			AchievementsManager.Instance.TriggerAchievement("ARCADE_SCORE_RANK2");
			AchievementsManager.Instance.TriggerAchievement("ARCADE_SCORE");
		}
		else if (arcadeScore > 5000)
			AchievementsManager.Instance.TriggerAchievement("ARCADE_SCORE");
	}
	/// <summary>
	/// For UnityEvent.
	/// </summary>
	#region MovingForTest
	public void StartArcade()
	{
		// Uses ClockSkip to toggle the phase with the fast clock and the fade, and stops the day
		// music right away.
		StartCoroutine(ClockSkip(this.gameObject));
		AkSoundEngine.ExecuteActionOnEvent(DayID, AkActionOnEventType.AkActionOnEventType_Stop);
		arcadeBank.StartArcade();
	}

	/// <summary>
	/// Overwrites the first tutorial slot, which FadeToTutorial then loads at index 0.
	/// </summary>
	public void StartTutorial(string tutorials)
	{
		tutorialManager.Tutorials[0] = tutorials;
		StartCoroutine(FadeToTutorial());
	}

	IEnumerator FadeToTutorial()
	{
		FadeManager.Instance.StartFade(0f, 2f, "Clock");
		yield return new WaitForSeconds(2f);
		OnTutorialBegin.Invoke();
		tutorialManager.LoadTutorial(0, true);
		tutorialManager.StartCoroutine(tutorialManager.SetTutorial(false));
		// Tutorials always use the day filter. At night the night music stops and the filters
		// switch to day.
		if (nightTime)
		{
			AkSoundEngine.ExecuteActionOnEvent(NightID, AkActionOnEventType.AkActionOnEventType_Stop);
			foreach (var c in DrawingShaders)
			{
				c._Color = DynamicShadersValues.DayFilter;
				c.MixFilter = DynamicShadersValues.DayFilterIntensity;
				c.ApplyChange();
			}
		}
		else
			AkSoundEngine.ExecuteActionOnEvent(DayID, AkActionOnEventType.AkActionOnEventType_Stop);
		AkSoundEngine._PostEvent(TutorialID, musicPlayer);
		FadeManager.Instance.StartFade(1f, 2f, "Clock");
	}

	public void GoToMenu()
	{
		SaveManagerCommon.Instance.SaveGlobalProgression();
		LoadingManager.Instance.ChangeScene("_MainMenu");
	}

	/// <summary>
	/// A sub-tutorial returns to the current phase as it was; a full tutorial starts the jail day
	/// with the date, the trigger and both saves.
	/// </summary>
	public void EndTutorial()
	{
		if (!isSubTutorial)
			StartCoroutine(FadeToJail());
		else
			StartCoroutine(SimpleFadeToJail());
	}

	/// <summary>
	/// Restores the night music and filter if it is night. It leaves DayNightTrigger and SaveData
	/// alone, because the clock never left its phase during the tutorial.
	/// </summary>
	IEnumerator SimpleFadeToJail()
	{
		FadeManager.Instance.StartFade(0f, 2f, "Clock");
		yield return new WaitForSeconds(2f);
		Jalvafen.StandingManager.Instance.ApplyLayout(0, true);
		OnTutorialEnd.Invoke();
		AkSoundEngine.ExecuteActionOnEvent(TutorialID, AkActionOnEventType.AkActionOnEventType_Stop);
		if (nightTime)
		{
			AkSoundEngine._PostEvent(NightID, musicPlayer);
			foreach (var c in DrawingShaders)
			{
				c._Color = DynamicShadersValues.NightFilter;
				c.MixFilter = DynamicShadersValues.NightFilterIntensity;
				c.ApplyChange();
			}
		}
		else
			AkSoundEngine._PostEvent(DayID, musicPlayer);

		// Lowers the player by TutorialHeight, back down from the tutorial position.
		Player.transform.position += Vector3.down * TutorialHeight;

		foreach (var s in Contours)
			s.fallOffDepth = 100f;

		FogManager.Fog = false;
		isTutorial = false;
		FadeManager.Instance.StartFade(1f, 2f, "Clock");
		SaveManagerCommon.Instance.SaveGlobalProgression();
	}
	/// <summary>
	/// Always resumes with day music. It invokes DayNightTrigger because LateStart skipped it for
	/// the tutorial.
	/// </summary>
	IEnumerator FadeToJail()
	{
		FadeManager.Instance.StartFade(0f, 2f, "Clock");
		yield return new WaitForSeconds(2f);
		Jalvafen.StandingManager.Instance.ApplyLayout(0, true);
		OnTutorialEnd.Invoke();
		AkSoundEngine.ExecuteActionOnEvent(TutorialID, AkActionOnEventType.AkActionOnEventType_Stop);
		AkSoundEngine._PostEvent(DayID, musicPlayer);

		Player.transform.position += Vector3.down * TutorialHeight;

		foreach (var s in Contours)
			s.fallOffDepth = 100f;

		FogManager.Fog = false;
		isTutorial = false;
		UIManager.Instance.SwitchDate();
		DayNightTrigger.Invoke();
		FadeManager.Instance.StartFade(1f, 2f, "Clock");
		SaveManagerCommon.Instance.SaveGlobalProgression();
		SaveManagerCommon.Instance.SaveData();
	}
	#endregion

	/// <summary>
	/// Hides the object, waits half a second, then spawns it again through MainSpawnerManager's
	/// fake calls.
	/// </summary>
	public void ManageOOBObject(GameObject o)
	{
		StartCoroutine(MoveObject(o));
	}

	public IEnumerator MoveObject(GameObject o)
	{
		MainSpawnerManager.Instance.FakeDelete(o);
		yield return new WaitForSeconds(0.5f);
		MainSpawnerManager.Instance.FakeSpawn(o);
	}

	/// <summary>
	/// Stops every Wwise sound when this component is destroyed, for example on a scene change.
	/// </summary>
	void OnDestroy()
	{
		AkSoundEngine.StopAll();
	}

	/// <summary>
	/// For example, 120 saved seconds plus 45.7 seconds since tempsDépart gives 165.
	/// </summary>
	public int SecondesÉcoulées()
	{
		return secondesJouées + (int)(Time.time - tempsDépart);
	}

	void ResetItemCraftedCount()
	{
		NbItemCraftedDuringTheNight = 0;
	}
	/// <summary>
	/// For example, "Skill Point" becomes "skillpoint".
	/// </summary>
	static string UnifyStringID(string id)
	{
		return id.Replace(" ", string.Empty).ToLower();
	}
	/// <summary>
	/// Index of the recipe among the craft rows of the resource table, in table order, not counting
	/// the money and skillpoint rows. For example, craft rows A, money, B give A 0 and B 1. Rows
	/// whose column 15 is not "Craft" are ignored, and a name that is not found returns -1.
	/// </summary>
	int GetCraftId(string name)
	{
		name = UnifyStringID(name);
		var crafts = TabReader.Instance.ressources;
		var returnValue = 0;
		foreach (var row in crafts)
		{
			var otherName = UnifyStringID(row[0]);
			// The "\r" form matches a craft value that still carries a carriage return from a line
			// ending.
			if (row[15] != "Craft" && row[15] != "Craft\r")
				continue;
			if (otherName == name)
				return returnValue;
			switch (otherName)
			{
				case "money":
				case "skillpoint":
					break;
				default:
					returnValue++;
					break;
			}
		}
		return -1; // not found
	}
	public void CraftedItem(string name)
	{
		NbItemCraftedDuringTheNight++;
		// The achievement fires on the tenth craft of a night and again on every craft after it.
		if (NbItemCraftedDuringTheNight >= 10)
			AchievementsManager.Instance.TriggerAchievement("WORKAHOLIC");
		if (SandboxMode)
		{
			int id = GetCraftId(name);
			if (id >= 0)
			{
				// An id of 31 or more would shift past the bits of an int, so only indexes below
				// that map to distinct bits.
				GeneralStore |= (1 << id);
				// The mask must equal 2047 exactly, meaning bits 0 to 10 set and no other bit.
				if (GeneralStore == (1 << 11) - 1)
					AchievementsManager.Instance.TriggerAchievement("GENERAL_STORE");
			}
		}
	}
	/// <summary>
	/// Custom analytics events carry the session's total seconds and the prison ID. This overload
	/// also sends a value string.
	/// </summary>
	public static void Analytics(string eventName, string eventValue)
	{
		AnalyticsEvent.Custom(eventName, new Dictionary<string, object>
		{
			{ "Value", eventValue },
			{ "Time", Instance.SecondesÉcoulées().ToString() },
			{ "Prison", Instance.prisonID.ToString() }
		});
	}
	public static void Analytics(string eventName)
	{
		AnalyticsEvent.Custom(eventName, new Dictionary<string, object>
		{
			{ "Time", Instance.SecondesÉcoulées().ToString() },
			{ "Prison", Instance.prisonID.ToString() }
		});
	}
	public static void AnalyticsTime()
	{
		var seconds = (int)(Time.time - Instance.tempsDépart);
		// Sends nothing until at least one whole second has passed since tempsDépart.
		if (seconds > 0)
			AnalyticsEvent.Custom("TimeSpent", new Dictionary<string, object>
			{
				{ "Time", Instance.SecondesÉcoulées().ToString() },
				{ "Prison", Instance.prisonID.ToString() }
			});
	}
}
