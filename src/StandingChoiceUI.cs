/*
 * Lets the player cycle among three StandingSystemLevel values and shows a Menu text chosen by the
 * level. Apply stores the level in StandingManager, saves Option, and goes straight to the menu
 * for level 0 or to calibration for the others. Like the calibration panel, it eases after the
 * head's horizontal position and facing.
 */
using UnityEngine;
using TMPro;
using Jalvafen;
using NewtonVR;
using Kino;

public class StandingChoiceUI : MonoBehaviour
{
    public TextMeshProUGUI AccessibilityLabel;
    NVRPlayer player;
    Option option;

    void Start()
    {
        player = NVRPlayer.Instance;

        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        FogManager.Fog = true;
        playerObject.GetComponentInChildren<Contour>().fallOffDepth = 3.5f;

        option = Option.FromAllFiles();
        // The text index counts down from 29: level 0 shows entry 29, and level 2 shows entry 27.
        AccessibilityLabel.text = GameTextManager.Instance.GetText("Menu", 29 - (int)option.standing);
    }

    void Update()
    {
        FollowTheHead(Time.deltaTime * 2f);
    }

    void FollowTheHead(float lerp)
    {
        var headDir = player.Head.transform.forward;
        headDir.y = 0f;

        var headPos = player.Head.transform.position;
        headPos.y = 0.0f;

        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(headDir), lerp);
        transform.position = Vector3.Lerp(transform.position, headPos, lerp);
    }

    public void ChangeStanding(int icr)
    {
        int level = (int)option.standing;
        // Adding 3 keeps the operand non-negative for steps down to -3, since % in C# can return
        // negative values. Example: level 0 with step -1 gives 2, and level 2 with step +1 gives
        // 0.
        level += icr + 3;
        level %= 3;

        option.DefaultStanding = false;
        option.standing = (StandingSystemLevel)level;
        AccessibilityLabel.text = GameTextManager.Instance.GetText("Menu", 29 - (int)option.standing);

        GuidanceManager.Instance.confortChanged = true;
    }

    public void Apply()
    {
        StandingManager.Instance.level = option.standing;
        option.Save();
        if (option.standing == StandingSystemLevel.None)
        {
            LoadingManager.Instance.ChangeScene(GuidanceManager.Instance.FirstLoad ? "_FirstMenu" : "_MainMenu");
        }
        else
        {
            LoadingManager.Instance.ChangeScene("CalibrationMenu");
        }
    }
}
