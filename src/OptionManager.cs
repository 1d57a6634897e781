/*
 * Drives the options menu. Start prepares the scene (jail walls, fog, outline falloff) and loads
 * an Option through Option.FromAllFiles. A frame later, LateStartApply applies it and syncs the
 * sliders, hand toggle, calibration button and accessibility label. UI handlers edit the in-memory
 * option and apply each change at once through static Apply methods, the same ones Option.ApplyAll
 * uses. ApplyChange and LauchCalibration save to disk before switching scene. Only LateStartApply
 * checks that option is not null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Kino;
using LIV.SDK.Unity;
using NewtonVR;
using TMPro;
using Jalvafen;
using Jalvafen.Contrepoids;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class OptionManager : MonoBehaviour {
    /// <summary>
    /// Null when neither settings file yields data; LateStartApply then leaves the UI untouched.
    /// </summary>
    public Option option;

    [Space]
    public Button calibrationButton;

    public Slider musicSlider;
    public Slider sfxSlider;

    public UIColorSwitch showHandImage;
    public TextMeshProUGUI AccessibilityLabel;

    /// <summary>
    /// Count of Languages names, computed lazily on the first ChangeLangage call and cached.
    /// </summary>
    private int LanguageCount;
    private static Action<string> urlReceivedCallback;

    private void Start() {
        FindObjectOfType<JailWallManager>().Init();

        GameObject Player = GameObject.FindGameObjectWithTag("Player");

        FogManager.Fog = true;

        Player.GetComponentInChildren<Contour>().fallOffDepth = 3.5f;

        option = Option.FromAllFiles();
        StartCoroutine(LateStartApply());
    }

    public IEnumerator LateStartApply() {
        // Waiting one frame lets components started in the same frame finish their own Start
        // before values are pushed to them.
        yield return null;

        if (option != null) {
            option.ApplyAll();
            musicSlider.value = option.musicVolume;
            sfxSlider.value = option.sfxVolume;

            SetToggle(showHandImage, option.LIVShowHand);

            if (calibrationButton != null)
                calibrationButton.interactable = option.standing != StandingSystemLevel.None;

            // The Menu text index is 29 minus the standing's numeric value: value 0 shows entry
            // 29, value 2 shows entry 27.
            AccessibilityLabel.text = GameTextManager.Instance.GetText("Menu", 29 - (int)option.standing);
        }
    }

    public void ChangeMusicVolume() {
        option.musicVolume = musicSlider.value;

        ApplyMusicVolume(option.musicVolume);
    }
    /// <summary>
    /// Sets the Wwise RTPC "music_volume" to the slider value.
    /// </summary>
    public static void ApplyMusicVolume(float volume) {
        AkSoundEngine.SetRTPCValue("music_volume", volume);
    }

    public void ChangeSFXVolume() {
        option.sfxVolume = sfxSlider.value;

        ApplySFXVolume(option.sfxVolume);
    }

    public static void ApplySFXVolume(float volume) {
        AkSoundEngine.SetRTPCValue("sfx_volume", volume);
    }

    public void SfxFeedback() {
        AkSoundEngine._PostEvent("Play_Sfx_Merch_Buy", gameObject);
    }

    public void UnityAnalyticsDataPrivacy() {
        DataPrivacy.FetchPrivacyUrl(DataPrivacyOnURLReceived, DataPrivacyOnFailure);
    }

    private void DataPrivacyOnURLReceived(string url) {
        Application.OpenURL(url);
    }
    private static void DataPrivacyOnFailure(string reason) {

        Debug.LogWarning(string.Format("Failed to get data privacy page URL: {0}", reason));
    }

    public void ToggleLIVShowHand() {
        option.LIVShowHand = !option.LIVShowHand;

        SetToggle(showHandImage, option.LIVShowHand);
        ApplyLIVShowHand(option.LIVShowHand);
    }

    public static void ApplyLIVShowHand(bool showHand) {
        // Bit mask for the "Hand" layer. OR-ing adds it to the spectator mask and AND-NOT removes
        // it, leaving other layers as they were.
        int handLayer = 1 << LayerMask.NameToLayer("Hand");
        var liv = FindObjectOfType<LIV.SDK.Unity.LIV>();
        if (showHand) {
            liv.SpectatorLayerMask |= handLayer;
        } else {
            liv.SpectatorLayerMask &= ~handLayer;
        }
    }

    /// <summary>
    /// Uses the image only to find its parent's "Toggle" child. It scales that child to 1 or 0 over
    /// 0.5 s, with an elastic ease when on and a bounce when off.
    /// </summary>
    private static void SetToggle(UIColorSwitch image, bool value) {

        Transform child = image.transform.parent.Find("Toggle");
        child.DOScale(value ? 1 : 0, 0.5f).SetEase(value ? Ease.OutElastic : Ease.OutBounce);
    }

    /// <summary>
    /// Swaps red and green so green dominates when value is true and red when false: (1, 0.2) with
    /// true becomes (0.2, 1).
    /// </summary>
    private static Color ChangeColor(Color color, bool value) {
        var r = color.r;
        var g = color.g;
        if (value && g < r || !value && r < g) {
            color.g = r;
            color.r = g;
        }
        return color;
    }

    /// <summary>
    /// Adding LanguageCount before the modulo makes negative steps wrap: with five languages, index
    /// 0 and increment -1 give (0 - 1 + 5) % 5 = 4. The loop keeps stepping past languages the
    /// platform doesn't support.
    /// </summary>
    public void ChangeLangage(int increment) {
        if (LanguageCount == 0)
            LanguageCount = Enum.GetNames(typeof(Languages)).Length;

        int i = (int)option.language;
        do {
            i += increment + LanguageCount;
            i %= LanguageCount;
        } while (!GameTextManager.IsSupportedByPlatform((Languages)i));

        option.DefaultLanguage = false;
        option.language = (Languages)i;
        ApplyLanguage(option.language);
        // A zero step keeps the standing level but rebuilds the accessibility label in the new
        // language; it also clears DefaultStanding.
        ChangeStanding(0);
    }

    /// <summary>
    /// Cycles through the three values 0–2 with the same wraparound: 0 with -1 becomes 2.
    /// </summary>
    public void ChangeStanding(int increment) {
        int i = (int)option.standing;
        i += increment + 3;
        i %= 3;

        option.DefaultStanding = false;
        option.standing = (StandingSystemLevel)i;
        if (calibrationButton != null)
            calibrationButton.interactable = option.standing != StandingSystemLevel.None;

        AccessibilityLabel.text = GameTextManager.Instance.GetText("Menu", 29 - (int)option.standing);
        // Flags whether the menu choice differs from the level StandingManager is currently using.
        GuidanceManager.Instance.confortChanged = option.standing != StandingManager.Instance.level;
    }

    public static void ApplyStanding(StandingSystemLevel standing) {
        StandingManager.Instance.level = standing;
    }

    public static void ApplyLanguage(Languages language) {
        GameTextManager.Instance.SetLanguage(language);
    }

    public void ApplyChange() {
        option.Save();
        LoadingManager.Instance.ChangeScene("_MainMenu");
    }

    /// <summary>
    /// Saves first, so settings.truc holds the current choices when the scene changes.
    /// </summary>
    public void LauchCalibration() {
        option.Save();
        LoadingManager.Instance.ChangeScene("CalibrationMenu");
    }

    /// <summary>
    /// Applies to the first NVRPlayer only. If that player or its Calibrator is missing, it logs an
    /// error and changes nothing.
    /// </summary>
    public static void ApplyCalibration(Vector3 posCal, Quaternion rotCal) {
        var nvrPlayer = NVRPlayer.Instances.FirstOrDefault();

        if (nvrPlayer == null) {
            Debug.LogError("Could not find the NVRPlayer to set the calibration");
            return;
        }

        var calibrator = nvrPlayer.GetComponent<Calibrator>();

        if (calibrator == null) {
            Debug.LogError("Could not find the calibrator on the player.");
            return;
        }

        calibrator.Offset = posCal;
        calibrator.Rotation = rotCal;
    }
}
