/*
 * Shows one save file as a physical card and loads it when stamped. SetupPhysicalFile fills the
 * text fields, picks the prison sprite, and shows either a sandbox counter or per-tier trackers.
 * Touching a collider tagged Loader leaves a stamp sprite on the card and, on the first touch
 * only, asks PreloadingManager to load saveID.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Jalvafen.Contrepoids;

public class PhysicalSaveLoader : MonoBehaviour
{
    public GameObject loadSprite;
    [HideInInspector] public int saveID;

    public TextMeshProUGUI dateTimeData;
    public TextMeshProUGUI convictNameData;
    public TextMeshProUGUI daysPassedData;
    public TextMeshProUGUI cashData;
    public TextMeshProUGUI GameType;
    public Image PrisonImage;
    public TextMeshProUGUI superTierTracker;
    public TierTrackerWrapper[] tierTrackers;
    public Sprite[] prisonSprites;

    [HideInInspector] public Vector2 tierData;

    public bool Sandbox { get; private set; }
    public int PrisonId { get; private set; }

    bool load = false;

    public void SetupPhysicalFile(string dateTime, string convictName, string daysPassed, string cash, int actualTier, int maxTier, bool sandbox, int prisonId, bool overrideText = false)
    {
        dateTimeData.text = dateTime;
        convictNameData.text = convictName;
        // overrideText drops the localised days suffix and the dollar sign, so the raw strings are
        // shown.
        daysPassedData.text = daysPassed + (overrideText? string.Empty : " " + GameTextManager.Instance.GetText("Menu", 9));
        cashData.text = cash + (overrideText ? string.Empty : "$");
        GameType.text = sandbox ? GameTextManager.Instance.GetText("TabletMenu", 41) : GameTextManager.Instance.GetText("TabletMenu", 25) + " " + prisonId;
        // prisonId starts at 1, so prison 1 uses prisonSprites[0].
        PrisonImage.sprite = prisonSprites[prisonId - 1];
        tierData = new Vector2(actualTier, maxTier);
        Sandbox = sandbox;
        PrisonId = prisonId;

        if (Sandbox) {
            superTierTracker.transform.parent.gameObject.SetActive(true);
            tierTrackers[0].transform.parent.gameObject.SetActive(false);

            superTierTracker.text = "X" + actualTier;
        }
        else {
            // Trackers below actualTier are filled and shown, and those at or past maxTier are
            // hidden. With actualTier 2, maxTier 3 and four trackers, 0 and 1 are filled, 2 is
            // unfilled with its visibility unchanged, and 3 is hidden.
            for (int i = 0; i < tierTrackers.Length; i++) {
                if (i < actualTier) {
                    tierTrackers[i].SetFilled();
                    tierTrackers[i].gameObject.SetActive(true);
                }
                else {
                    tierTrackers[i].SetUnfilled();
                }
                if (i >= maxTier) {
                    tierTrackers[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag == "Loader")
        {
            AkSoundEngine._PostEvent("Play_SFX_Stamp_Impact", gameObject);
            GameObject spriteLoad = Instantiate(loadSprite, dateTimeData.transform.parent);
            spriteLoad.transform.position = other.transform.position;
            spriteLoad.transform.localScale = Vector3.one;
            // The stamp keeps the hit position on the card's plane with z zeroed, and turns by the
            // loader's y angle so it matches the stamp's orientation.
            spriteLoad.transform.localPosition = new Vector3(spriteLoad.transform.localPosition.x, spriteLoad.transform.localPosition.y, 0);
            spriteLoad.transform.localEulerAngles = new Vector3(0, 0, - other.transform.localEulerAngles.y);

            // The load flag stops a second load when the loader hits again, though later hits
            // still leave stamps.
            if (!load)
            {
                load = true;
                FindObjectOfType<PreloadingManager>().LoadFile(saveID);
            }
        }
    }
}
