/*
 * Runs the game without Steam: Init starts a coroutine that logs the offline state, shows the
 * OculusEntitlementWarning object with an offline notice for five seconds, and starts the logo
 * sequence meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using Facepunch.Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NoSteamPlatformManager : PlatformManager
{
    public override void Init()
    {
        StartCoroutine(NoSteamMessage());
    }

    IEnumerator NoSteamMessage()
    {
        Debug.Log("Steam offline, no achievements will be earned.");
        OculusEntitlementWarning _oculusEntitlementWarning = FindObjectOfType<OculusEntitlementWarning>();
        TextMeshProUGUI text = _oculusEntitlementWarning.GetComponentInChildren<TextMeshProUGUI>();
        // The text is changed one frame after the warning and its text component are found.
        yield return null;
        text.text = "Steam offline!\nAchievements disabled!";
        _oculusEntitlementWarning.gameObject.SetActive(true);
        LaunchLogoSequence();
        yield return new WaitForSeconds(5);
        _oculusEntitlementWarning.gameObject.SetActive(false);
    }
}
