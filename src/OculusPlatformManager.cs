/*
 * Starts the Oculus platform, finds the entitlement warning object and launches the logo sequence.
 * It also ties pausing to the headset: taking it off pauses the game and putting it back on
 * resumes it. The headset handlers are added in Init and removed in OnDisable, and the default
 * language comes from the logged-in user's locale.
 */
using System.Collections;
using UnityEngine;
using Oculus.Platform;

public class OculusPlatformManager : PlatformManager
{
    public const string OCULUS_APP_ID = "YOUR_OCULUS_APP_ID";

    private OculusEntitlementWarning _oculusEntitlementWarning;

    public override void Init()
    {
        Core.Initialize();
        _oculusEntitlementWarning = FindObjectOfType<OculusEntitlementWarning>();
        SubscribeEvents();
        LaunchLogoSequence();
    }

    private void SubscribeEvents()
    {
        // These OVRManager events are static, so without the removal in OnDisable a disabled
        // manager would still receive them.
        OVRManager.HMDMounted += OnOculusMounted;
        OVRManager.HMDUnmounted += OnOculusUnmounted;
    }

    void OnDisable()
    {
        OVRManager.HMDMounted -= OnOculusMounted;
        OVRManager.HMDUnmounted -= OnOculusUnmounted;
    }

    public override string GetDefaultLangagueString()
    {
        return CAPI.ovr_GetLoggedInUserLocale();
    }

    void OnOculusMounted()
    {
        // Checking isPaused first means mount and unmount events toggle pause only when the state
        // differs.
        if(PauseManager.Instance.isPaused)
            PauseManager.Instance.UnpauseGame();
    }
    void OnOculusUnmounted()
    {
        if (!PauseManager.Instance.isPaused)
            PauseManager.Instance.PauseGame();
    }

    private void EntitleUser()
    {
        Oculus.Platform.Entitlements.IsUserEntitledToApplication().OnComplete(EntitleUserCallback);
    }

    private void EntitleUserCallback(Oculus.Platform.Message msg)
    {
        if (!msg.IsError)
        {
            Debug.Log("User credentials verified. Proceeding to launch.");
            LaunchLogoSequence();

        }
        else
        {
            StartCoroutine(EntitlementFailMessage());
        }
    }

    IEnumerator EntitlementFailMessage()
    {
        Debug.Log("Unable to verify user credentials. Check your internet connection and restart the game.");
        yield return null;
        _oculusEntitlementWarning.gameObject.SetActive(true);
        yield return new WaitForSeconds(10);
        Application.Quit();
    }
}
