/*
 * Builds the options scene. A main tablet carries the OptionManager, with music and effect volume
 * sliders, language and comfort buttons, a calibrate button and Apply. A second tablet holds the
 * LIV hands toggle and the analytics privacy button, and all three of its groups go to an
 * OptionDisactivator. VRSlider makes a standard UI slider scaled down for world space, with a
 * grabbable handle. Every control reports to OptionManager through listeners added here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // A VR slider: its handle (a SimpleButton) gripped drags the value along the slider's 0.4 m width.
        static Slider VRSlider(string name, Vector3 pos, Transform parent, UnityEngine.Events.UnityAction changed)
        {
            // The object is created with a RectTransform, because the sizeDelta cast below would
            // throw on a plain Transform.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            // At scale 0.002 the 200-unit width comes to 200 × 0.002 = 0.4 m in the world, and the
            // height to 20 × 0.002 = 0.04 m.
            go.transform.localScale = Vector3.one * 0.002f;
            ((RectTransform)go.transform).sizeDelta = new Vector2(200, 20);
            var slider = go.AddComponent<Slider>();
            // The slider's float is dropped; the callback is parameterless and reads the value it
            // needs itself.
            slider.onValueChanged.AddListener(v => changed());
            go.AddComponent<SimpleSlider>();
            // An empty "Fill Area" child is created under the slider.
            new GameObject("Fill Area", typeof(RectTransform)).transform.SetParent(go.transform, false);
            var handle = Obj("Handle", go.transform);
            var box = handle.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // The handle's 20-unit trigger cube is 0.04 m per side at the slider's scale.
            box.size = new Vector3(20, 20, 20);
            handle.AddComponent<SimpleButton>();
            return slider;
        }

        static void Toggle(string name, Transform parent, UnityEngine.Events.UnityAction action, out UIColorSwitch image)
        {
            // The toggle's name doubles as its label text.
            var b = UIButton(name, parent, action, name);
            // The out parameter lets the caller store the switch straight into a field, as with
            // options.showHandImage below.
            image = Obj("Image", b.transform).AddComponent<UIColorSwitch>();
            image.gameObject.AddComponent<Image>();
            Obj("Toggle", b.transform);
        }

        // Options: volumes, language, comfort level and calibration, LIV hands, analytics privacy, Apply.
        static partial void BuildOption(ref bool built)
        {
            built = true;
            Rig(Vector3.zero);
            Obj("JailWallManager").AddComponent<JailWallManager>();
            Obj("FogManager").AddComponent<FogManager>();
            var tablet = Obj("Tablet", new Vector3(0, 1.2f, 0.5f));
            var options = tablet.AddComponent<OptionManager>();
            var title = Obj("Title", tablet.transform);
            // The title's text comes through GameTextLink, from the "Menu" table entry with ID 2;
            // the Text label below starts empty.
            title.AddComponent<GameTextLink>().plateformTexts[0] = new GameTextLink.PlateformText { Type = "Menu", ID = 2 };
            Label("Text", title.transform);
            options.musicSlider = VRSlider("MusicVolume", new Vector3(0, 0.1f, 0), tablet.transform, options.ChangeMusicVolume);
            options.sfxSlider = VRSlider("SFXVolume", new Vector3(0, -0.1f, 0), tablet.transform, options.ChangeSFXVolume);
            // Effect feedback is tied to the handle's release, so it plays once per drag, not on
            // every value change.
            options.sfxSlider.GetComponentInChildren<SimpleButton>().onReleased.AddListener(options.SfxFeedback);
            UIButton("LanguagePrevious", tablet.transform, () => options.ChangeLangage(-1), "<");
            UIButton("LanguageNext", tablet.transform, () => options.ChangeLangage(1), ">");
            options.AccessibilityLabel = Label("Comfort", tablet.transform);
            UIButton("ComfortPrevious", tablet.transform, () => options.ChangeStanding(-1), "<");
            UIButton("ComfortNext", tablet.transform, () => options.ChangeStanding(1), ">");
            // calibrationButton is kept on OptionManager, unlike the other buttons, whose only
            // link is their listener.
            options.calibrationButton = UIButton("Calibrate", tablet.transform, options.LauchCalibration, "Calibrate");
            UIButton("Apply", tablet.transform, options.ApplyChange, "Apply");

            var second = Obj("SecondTablet", new Vector3(0.6f, 1.2f, 0.4f));
            var liv = Obj("LIV", second.transform);
            Toggle("LIVShowHands", liv.transform, options.ToggleLIVShowHand, out options.showHandImage);
            var analytics = Obj("Analytics", second.transform);
            UIButton("Privacy", analytics.transform, options.UnityAnalyticsDataPrivacy, "Data privacy");
            // OptionDisactivator holds the whole second tablet as well as its LIV and analytics
            // groups.
            var platform = second.AddComponent<OptionDisactivator>();
            platform.SecondTablet = second; platform.LIV = liv; platform.Analytics = analytics;
        }
    }
}
