/*
 * Polls an NVRButton when buttonObj is set, or an NVRLever otherwise, every frame, and calls
 * Result while that control is pushed or engaged. With singleCall, calledOnce latches after the
 * first call and clears only once the control is released, so each press fires once. Without it,
 * Result runs on every frame of the press.
 */
using UnityEngine;
using NewtonVR;
using UnityEngine.SceneManagement;

public class ButtonLeverEngagedResult : MonoBehaviour
{

    public bool buttonObj;
    NVRLever lever;
    NVRButton button;
    public bool singleCall;
    bool calledOnce;

    public string queFaire;

    private void Awake()
    {
        // The lever is searched in children. The button is searched on this object first and then
        // in children, and only the control chosen by buttonObj is read.
        lever = GetComponentInChildren<NVRLever>();
        button = GetComponent<NVRButton>();

        if (button == null)
        {
            button = GetComponentInChildren<NVRButton>();
        }
    }

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        if (buttonObj == true)
        {
            if (singleCall == true)
            {
                if (button.ButtonIsPushed == true && calledOnce == false)
                {
                    Result();
                    calledOnce = true;
                }
                else if (button.ButtonIsPushed == false && calledOnce == true)
                {
                    calledOnce = false;
                }

            }
            else
            {
                if (button.ButtonIsPushed == true)
                {
                    Result();
                }
            }
        }
        else if (singleCall == true)
        {
            if (lever.LeverEngaged == true && calledOnce == false)
            {
                Result();
                calledOnce = true;
            }
            else if (lever.LeverEngaged == false && calledOnce == true)
            {
                calledOnce = false;
            }
        }
        else
        {
            if (lever.LeverEngaged == true)
            {
                Result();
            }
        }
    }

    /// <summary>
    /// queFaire is compared as an exact, case-sensitive string, and any unmatched value does
    /// nothing.
    /// </summary>
    void Result()
    {
        if (queFaire == "loadMainScene")
        {
        }
        else if (queFaire == "applicationQuit")
        {
            Debug.Log("On quitte le jeu");
        }
    }
}
