/*
 * A hint bubble that trails the player's NVRHand and turns to face away from the head camera,
 * showing a text with an optional hand animation. Init runs at start and again after every scene
 * load; it finds the children and main camera again, then hides the bubble. setHint fills and
 * shows the bubble, and PopIn and PopOut tween its scale. active gates both the following in
 * Update and whether a new hint may replace the current one.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using NewtonVR;
using UnityEngine.Events;

public class Hint : MonoBehaviour {

    [HideInInspector]
    public NVRHand hand;
    [HideInInspector]
    public bool active;

    private Transform papa;
    private Transform head;
    private Animator anim;
    private TextMeshProUGUI txtImg, txtSolo, txt;

    // Use this for initialization
    void Start() {
        SceneManager.sceneLoaded += Init;
        Init(SceneManager.GetActiveScene(), LoadSceneMode.Single);
    }

    void OnDestroy() {
        SceneManager.sceneLoaded -= Init;
    }

    void Init(Scene scene, LoadSceneMode mode)
    {
        anim = GetComponentInChildren<Animator>();

        papa = transform.Find("Parent");

        txtSolo = papa.transform.Find("TextSolo").GetComponent<TextMeshProUGUI>();
        txtImg = papa.transform.Find("TextImg").GetComponent<TextMeshProUGUI>();

        txtSolo.gameObject.SetActive(false);
        txtImg.gameObject.SetActive(false);

        head = Camera.main.transform;

        PopOut();
    }

    /// <summary>
    /// Ignored while a hint is showing unless overrideHint is set. Nothing uses the text-only field
    /// with a font 0.005 larger; every other kind uses the image text and plays its animator
    /// trigger. The font size comes from the current language's size table by text length.
    /// </summary>
    public void setHint(string text, HintAnim type, bool overrideHint) {

        if (! active || overrideHint)
        {
            papa.DOScale(Vector3.one, 1f);

            transform.localPosition = Vector3.zero;

            //reset
            ResetTexts();
            txt = txtImg;

            float size = 0;

            switch (type)
            {
                case HintAnim.Fist:
                    anim.SetTrigger("Fist");
                    size = GameTextManager.Instance.currentLanguageSize.getSize(text.Length);
                    break;
                case HintAnim.Grab:
                    anim.SetTrigger("Grab");
                    size = GameTextManager.Instance.currentLanguageSize.getSize(text.Length);
                    break;
                case HintAnim.GrabNThumb:
                    anim.SetTrigger("GrabNThumb");
                    size = GameTextManager.Instance.currentLanguageSize.getSize(text.Length);
                    break;
                case HintAnim.Thumb:
                    anim.SetTrigger("Thumb");
                    size = GameTextManager.Instance.currentLanguageSize.getSize(text.Length);
                    break;
                case HintAnim.Warning:
                    anim.SetTrigger("Warning");
                    size = GameTextManager.Instance.currentLanguageSize.getSize(text.Length);
                    break;
                case HintAnim.Nothing:
                    txt = txtSolo;
                    size = GameTextManager.Instance.currentLanguageSize.getSize(text.Length) + 0.005f;
                    anim.SetTrigger("Idle");
                    break;
            }

            txt.gameObject.SetActive(true);
            txt.fontSize = size;
            txt.text = text;

            active = true;
        }
    }

    public void PopIn()
    {
        // Killing running tweens first keeps a pop-in and a pop-out from fighting over the scale.
        papa.DOKill();
        papa.DOScale(Vector3.one, 1f);
        active = true;
    }

    public void PopOut()
    {
        papa.DOKill();
        papa.DOScale(Vector3.zero, .5f);
        active = false;
    }

    void ResetTexts()
    {
        txtSolo.text = string.Empty;
        txtImg.text = string.Empty;
    }

    // Update is called once per frame
    void Update() {
        if (active) {
            Vector3 direction = transform.position - head.position;
            Quaternion textOrientation = Quaternion.LookRotation(direction, Vector3.up);

            // Lerp factor of deltaTime times 10: at 60 fps it closes about a sixth of the gap to
            // the hand each frame. hand must be set before a hint becomes active.
            transform.position = Vector3.Lerp(transform.position, hand.transform.position, Time.deltaTime * 10);
            transform.rotation = Quaternion.Lerp(transform.rotation, textOrientation, Time.deltaTime * 10);

            // Restarts the grow tween while the bubble is still below full size.
            if(papa.localScale.x < 1)
            {
                PopIn();
            }
        }
    }
}
