/*
 * A height-calibration panel that starts at the player's stored calibration offset and then each
 * frame eases toward the head's horizontal position and facing. Holding both hands' hold buttons
 * fills a timer image. After about one second the Calibrator applies the height, aligns the head
 * and recentres, the Calibrator's offset and rotation are saved to Option, and the scene changes.
 * The target scene is chosen when a scene unloads.
 */
using Sirenix.OdinInspector;
using NewtonVR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Jalvafen.Contrepoids;

public class CalibratorUI : MonoBehaviour
{
    public string SceneToLoadAfterCalibration;

    NVRPlayer player;
    Calibrator calibrator;
    Image timer;
    Image validation;
    bool isCalibrated = false;
    Option option;

    private void Awake()
    {
        // The handler is added in Awake and removed in OnDisable, so it does not outlive this
        // object.
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    void Start()
    {
        player = NVRPlayer.Instance;
        calibrator = player != null ? player.GetComponent<Calibrator>() : null;
        if (player == null || calibrator == null)
        {
            Destroy(gameObject);
            Debug.LogWarningFormat("No {0}, the ClalibratorUI was destoyed", player == null ? "NVRPlayer" : "Calibrator");
            return;
        }

        // The first pose comes from the Calibrator's offset and rotation relative to the player.
        transform.position = player.transform.position + calibrator.Offset;
        transform.rotation = player.transform.rotation * calibrator.Rotation;

        Canvas MyCanvas = GetComponentInChildren<Canvas>();
        timer = MyCanvas.transform.Find("TimerUI").GetComponent<Image>();
        validation = MyCanvas.transform.Find("ValidationIcon").GetComponent<Image>();
        validation.enabled = false;
        timer.fillAmount = 0;

        option = Option.FromAllFiles();
    }

    void Update()
    {
        // With a factor of 2 times deltaTime at 90 fps, the panel covers about 2% of the remaining
        // gap each frame.
        FollowTheHead(Time.deltaTime * 2f);

        if (!isCalibrated)
        {
            Calibration();
        }
    }

    private void OnSceneUnloaded(Scene scene)
    {
        // Leaving _Option returns there after calibration. Any other unloaded scene sends the
        // player to the first or main menu, depending on GuidanceManager.FirstLoad.
        if (scene.name == "_Option")
            SceneToLoadAfterCalibration = scene.name;
        else
            SceneToLoadAfterCalibration = GuidanceManager.Instance.FirstLoad ? "_FirstMenu" : "_MainMenu";
    }

    void FollowTheHead(float lerp)
    {
        var headDir = player.Head.transform.forward;
        // Flattening the direction and zeroing the height keep the panel upright and make it
        // follow only the head's horizontal position.
        headDir.y = 0f;

        var headPos = player.Head.transform.position;
        headPos.y = 0.0f;

        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(headDir), lerp);
        transform.position = Vector3.Lerp(transform.position, headPos, lerp);
    }

    void Calibration()
    {
        if (player.LeftHand.HoldButtonPressed && player.RightHand.HoldButtonPressed)
        {
            // fillAmount stays within 0 to 1, so holding both buttons for about one second
            // completes it, and releasing either one resets it to zero.
            timer.fillAmount += Time.deltaTime;
            if (timer.fillAmount >= 1)
            {
                validation.enabled = true;

                // The height is applied before the head is aligned and recentred.
                // FollowTheHead(1f) then snaps the panel to the moved head instead of easing.
                calibrator.ApplyDesiredHeight();
                calibrator.AlignHeadWith(calibrator.transform.forward);
                calibrator.RecenterXZToThis();

                // Adjust UI to new Head position
                FollowTheHead(1f);

                // Setting this stops Calibration from running again while the scene change is
                // under way.
                isCalibrated = true;
                EndCalibration();
                saveCalibration();
            }
        }
        else if (timer.fillAmount > 0)
        {
            timer.fillAmount = 0;
        }
    }

    void saveCalibration()
    {
        option.posCalX = calibrator.Offset.x;
        option.posCalY = calibrator.Offset.y;
        option.posCalZ = calibrator.Offset.z;

        option.rotCalX = calibrator.Rotation.x;
        option.rotCalY = calibrator.Rotation.y;
        option.rotCalZ = calibrator.Rotation.z;
        option.rotCalW = calibrator.Rotation.w;
        option.Save();
    }

    void EndCalibration()
    {
        LoadingManager.Instance.ChangeScene(SceneToLoadAfterCalibration);
    }
}
