/*
 * Fills five sibling slates with localized tutorial text and shows one slate at a time. Initialize
 * finds the TutorialManager, collects the slates, and fills the fixed slates and each tutorial's
 * text array from GameTextManager. It then hides every slate and subscribes to the manager's step,
 * tutorial and reset events. Those events move a shared progress index into currentTutorial.texts,
 * and the Activate methods display the text at that index. The general intro swaps currentTutorial
 * to the "Intro" entry and remembers the previous name so SetTutorialInMemory can bring it back.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.Events;
using System;
using TMPro;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TutoTextManager : MonoBehaviour
{
    #region enum
    /// <summary>
    /// Values double as indices into layoutTransforms (Steps 0 to End 4), because ActivateSlate
    /// casts the loop index to this enum.
    /// </summary>
    private enum Layouts
    {
        Steps,
        Title,
        MainTitle,
        PSA,
        End
    };
    #endregion

    #region variables

    /* Layouts at different positions and gather texts inside */
    private Transform[] layoutTransforms;
    public TutorialTextInfos[] tutorialStrings;

    /* Contains tutorial and step number for each craftable */
    public TutorialTextInfos currentTutorial;
    /// <summary>
    /// Index into currentTutorial.texts with no bounds check; pushing it past texts.Length makes
    /// the next Activate call throw IndexOutOfRangeException.
    /// </summary>
    private int _intProgress;
    private string _tempCraftMemory;

    
    private TutorialManager _tutorialManager;

    /// <summary>
    /// One shared argument array handed to GameTextManager.GetTutorial for most lookups.
    /// </summary>
    object[] enter = new object[] { "\n" };
    #endregion

    #region Initialization Methodes
    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Slates must be collected before the Set methods index them, and all texts are filled before
    /// any event can move the progress index.
    /// </summary>
    public void Initialize()
    {
        _tutorialManager = FindObjectOfType<TutorialManager>();

        GetSlateTransforms();

        SetStandardSlates();
        SetSpecificSlates();

        DeactivateSlates();

        _tutorialManager.OnStepChange.AddListener(OnStepChangeHandler);
        _tutorialManager.OnTutorialChange.AddListener(OnTutorialChangeHandler);
        _tutorialManager.OnResetTutorial.AddListener(OnResetTutorialHandler);
    }
    #endregion

    #region Handler Methods
    private void OnStepChangeHandler()
    {
        _intProgress += 1;
    }

    private void OnTutorialChangeHandler()
    {
        SetBaseTutorial(_tutorialManager.currentTutorial.Name);
    }

    private void OnResetTutorialHandler()
    {
        // Texts hold intro lines first and steps after, so a reset lands on the first step and
        // skips the intro.
        _intProgress = currentTutorial.introLines;
    }

    #endregion

    #region Tutorial Methodes
    private void SetBaseTutorial(string craftName)
    {
        currentTutorial = GetTutorialStrings(craftName);
        // Starts at 1 because index 0 is the tutorial's title, which ActivateCurrentTitle shows.
        _intProgress = 1;
    }

    public void SetTutorialInMemory()
    {
        currentTutorial = GetTutorialStrings(_tempCraftMemory);
        _intProgress = 1;
    }

    public void ManualIncrement()
    {
        _intProgress += 1;
    }
    #endregion

    #region Public Methodes



    public void DeactivateSlates()
    {
        foreach (Transform slate in layoutTransforms)
        {
            slate.gameObject.SetActive(false);
        }
    }

    public void ActivateCurrentTitle()
    {
        ActivateSlate(Layouts.Title);

        // Index 1 is the Title slate; its first child holds the title text.
        var TitleText = layoutTransforms[(int)Layouts.Title].GetChild(0).GetComponent<TextMeshProUGUI>();
        TitleText.text = currentTutorial.texts[0];
    }

    public void ActivateGeneralIntro()
    {
        // Keeps the current tutorial's name so SetTutorialInMemory can reload it once the intro is
        // over.
        _tempCraftMemory = currentTutorial.name;
        currentTutorial = GetTutorialStrings("Intro");
        _intProgress = 0;

        ActivateSlate(Layouts.Steps);

        var introText = layoutTransforms[(int)Layouts.Steps].GetChild(0).GetComponent<TextMeshProUGUI>();
        introText.text = currentTutorial.texts[_intProgress];
        ScaleCanvasToContent(introText.text);
    }




    public void ActivateCurrentContent()
    {
        ActivateSlate(Layouts.Steps);
        var stepText = layoutTransforms[(int)Layouts.Steps].GetChild(0).GetComponent<TextMeshProUGUI>();
        stepText.text = currentTutorial.texts[_intProgress];

        ScaleCanvasToContent(stepText.text);
    }

    public void ActivateAndIncrementContent()
    {
        ActivateSlate(Layouts.Steps);
        // Increments before reading, so each call shows the next line; from progress 1 it shows
        // texts[2].
        _intProgress += 1;
        var stepText = layoutTransforms[(int)Layouts.Steps].GetChild(0).GetComponent<TextMeshProUGUI>();
        stepText.text = currentTutorial.texts[_intProgress];

        ScaleCanvasToContent(stepText.text);
    }

    public void ActivateTitleSlate()
    {
        ActivateSlate(Layouts.MainTitle);
    }

    public void ActivatePSA()
    {
        ActivateSlate(Layouts.PSA);
    }



    public void ActivateEnd()
    {
        ActivateSlate(Layouts.End);
    }
    #endregion

    #region Private Methodes
    /// <summary>
    /// Linear search by name: the first match wins and no match returns null, so callers that then
    /// read texts or name would throw.
    /// </summary>
    TutorialTextInfos GetTutorialStrings(string craftName)
    {
        for (int i = 0; i < tutorialStrings.Length; i++)
        {
            if (tutorialStrings[i].name == craftName)
            {
                return tutorialStrings[i];
            }
        }
        return null;
    }
    
    
    
    /// <summary>
    /// Children of MainTitle (2), PSA (3) and End (4) get fixed tutorial ids 1–5, 11 and 12; the
    /// PSA middle line and both ending lines are fetched without the extra argument.
    /// </summary>
    private void SetStandardSlates()
    {
        var trash = layoutTransforms[(int)Layouts.MainTitle].GetChild(0).GetComponent<TextMeshProUGUI>();
        trash.text = GameTextManager.Instance.GetTutorial(1, enter);
        var end = layoutTransforms[(int)Layouts.MainTitle].GetChild(1).GetComponent<TextMeshProUGUI>();
        end.text = GameTextManager.Instance.GetTutorial(2, enter);

        var psaStart = layoutTransforms[(int)Layouts.PSA].GetChild(0).GetComponent<TextMeshProUGUI>();
        psaStart.text = GameTextManager.Instance.GetTutorial(3,enter);
        var psaMid = layoutTransforms[(int)Layouts.PSA].GetChild(1).GetComponent<TextMeshProUGUI>();
        psaMid.text = GameTextManager.Instance.GetTutorial(4);
        var psaEnd = layoutTransforms[(int)Layouts.PSA].GetChild(2).GetComponent<TextMeshProUGUI>();
        psaEnd.text = GameTextManager.Instance.GetTutorial(5, enter);

        var ending = layoutTransforms[(int)Layouts.End].GetChild(0).GetComponent<TextMeshProUGUI>();
        ending.text = GameTextManager.Instance.GetTutorial(11);
        var endingB = layoutTransforms[(int)Layouts.End].GetChild(1).GetComponent<TextMeshProUGUI>();
        endingB.text = GameTextManager.Instance.GetTutorial(12);
        
       
    }

    /// <summary>
    /// Turns on only the requested slate and turns off the rest, calling SetActive only when the
    /// state actually changes.
    /// </summary>
    private void ActivateSlate(Layouts slate)
    {
        for (int i = 0; i < layoutTransforms.Length; i++)
        {
            if (slate == (Layouts)i && !layoutTransforms[i].gameObject.activeSelf)
            {
                layoutTransforms[i].gameObject.SetActive(true);
            }
            else if (slate != (Layouts)i && layoutTransforms[i].gameObject.activeSelf)
            {
                layoutTransforms[i].gameObject.SetActive(false);
            }

        }
    }

    private void SetSpecificSlates()
    {
        foreach (TutorialTextInfos tuto in tutorialStrings)
        {
            // Example: firstID 20 with introLines 2 and steps 3 gives ids 20–24, where indices 0–1
            // are intro lines and 2–4 are steps.
            tuto.texts = new string[tuto.introLines + tuto.steps];
            
            for(int i = 0; i< tuto.texts.Length; i++)
            {
                tuto.texts[i] = GameTextManager.Instance.GetTutorial(tuto.firstID + i , enter);
            }
        }
    }

    void GetSlateTransforms()
    {
        layoutTransforms = new Transform[5];
        for (int i = 0; i < layoutTransforms.Length; i++)
        {
            // Child 0 of the parent is skipped, so the parent needs at least six children ordered
            // as in Layouts.
            layoutTransforms[i] = transform.parent.GetChild(i + 1);
        }
    }

    private void ScaleCanvasToContent(string s)
    {
    }
    #endregion

    #region VideoPlayer Stuff

    /// <summary>
    /// The video calls are forwarded to TutorialManager, which is only set once Initialize has run.
    /// </summary>
    public void VideoPreload(string name)
    {
        _tutorialManager.VideoPreload(name);
    }

    public void VideoLoop(string name)
    {
        _tutorialManager.VideoLoop(name);
    }

    public void VideoPlay(string name)
    {
        _tutorialManager.VideoPlay(name);
    }

    public void VideoUnpause(string name)
    {
        _tutorialManager.VideoUnpause(name);
    }

    public void VideoDone()
    {
    }
    #endregion
}
