/*
 * A persistent singleton that pauses the game by setting Time.timeScale to 0 and restores the
 * saved scale on unpause, raising an event each time so other systems can react. A duplicate
 * instance destroys its own GameObject in Awake. At Start, on the Oculus platform, the game begins
 * paused when no user is wearing the headset.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    public static PauseManager Instance { get; private set; }

    public event System.Action OnGamePaused;
    public event System.Action OnGameUnpaused;

    public bool isPaused = false;
    private float _lastTimeScale;
    private float _lastFixedDeltaTime;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        PlatformInitializer pI = GameObject.Find("_PlatformManager").GetComponent<PlatformInitializer>();

        if (pI.platformData.Length > 0 &&
            pI.platformData[0] == "oculus" &&
            NewtonVR.NVRPlayer.Instance.CurrentIntegrationType == NewtonVR.NVRSDKIntegrations.Oculus &&
            !OVRManager.instance.isUserPresent)
        {
            PauseGame();
        }
    }

    public void PauseGame()
    {
        isPaused = true;

        // The current scale is saved so UnpauseGame restores it rather than forcing 1.
        _lastTimeScale = Time.timeScale;

        Time.timeScale = 0.0f;
        
        if (OnGamePaused != null)
        {
            OnGamePaused();
        }
    }

    public void UnpauseGame()
    {
        isPaused = false;

        Time.timeScale = _lastTimeScale;

        if (OnGameUnpaused != null)
        {
            OnGameUnpaused();
        }
    }
}
