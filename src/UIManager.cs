/*
 * Singleton that reacts to GameSystemScript's day/night trigger by showing an overlay parented to
 * the main camera. In arcade mode it only raises headDisplayEnding. Otherwise it shows either the
 * date display or the search display, creating each once on first use and reactivating it
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;
    public GameObject headDisplayPrefab;

    public GameObject morningSearchDisplay;

    public UnityEvent headDisplayEnding;
    public UnityEvent searchDisplayEnding;


    private GameObject _hDInst;
    private MorningDate _cocorico;

    private GameObject msdObj;
    private MorningSearchDisplay msd;


    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GameSystemScript.Instance.DayNightTrigger.AddListener(SwitchDate);
    }

    public void SwitchDate()
    {
        if (GameSystemScript.Instance.ArcadeMode) { headDisplayEnding.Invoke(); return; }

        // The date display needs tutorial, night and search all off; when a search is active the
        // search display is shown instead.
        if (!GameSystemScript.Instance.isTutorial && !GameSystemScript.Instance.nightTime && !GameSystemScript.Instance.fouilleIsActive)
        {
            if (_hDInst == null)
            {
                Transform cam = Camera.main.transform;
                _hDInst = Instantiate(headDisplayPrefab, cam.position, Quaternion.identity, cam);
                // Rotated 180° about Y in camera space so it faces back toward the camera.
                _hDInst.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                _cocorico = _hDInst.GetComponent<MorningDate>();
                _cocorico.Initialize();
             

            }
            else _hDInst.SetActive(true);
            
            // Runs both after creation and after reactivation, whereas the search display runs
            // LaunchAnim only when it is reused.
            _cocorico.SetDate();
        }else if(GameSystemScript.Instance.fouilleIsActive)
        {
            if (msdObj == null)
            {
                Transform cam = Camera.main.transform;
                msdObj = Instantiate(morningSearchDisplay, cam.position, Quaternion.identity, cam);
                msdObj.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                msd = msdObj.GetComponent<MorningSearchDisplay>();
                msd.Initialize();
            }else
            {
                msdObj.SetActive(true);
                msd.LaunchAnim();
            }
        }
    }

    /// <summary>
    /// The overlays live under the camera rather than this object, so they are destroyed explicitly
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(_hDInst);
        Destroy(msdObj);
    }
}
