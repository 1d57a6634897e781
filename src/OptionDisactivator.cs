using UnityEngine;

/// <summary>
/// Script enabling/disabling objects that will be there only depending on the platform used.
/// </summary>
public class OptionDisactivator : MonoBehaviour
{
    public GameObject SecondTablet;
    public GameObject LIV;
    public GameObject Analytics;

    /// <summary>
    /// Initializes the object.
    /// </summary>
    public void Start()
    {
        // Determine the target platforms.
        bool isLIVOnPlatform = this.IsLIVOnPlatform();
        bool isAnalyticsOnPlatform = this.IsAnalyticsOnPlatform();
        bool isSecondTabletOnPlatform = isLIVOnPlatform || isAnalyticsOnPlatform;

        // Enable the object based on whether it is supposed to be used with LIV. Disable the object otherwise.
        this.SecondTablet.SetActive(isSecondTabletOnPlatform);
        this.LIV.SetActive(isLIVOnPlatform);
        this.Analytics.SetActive(isAnalyticsOnPlatform);
    }

    /// <summary>
    /// Checks if LIV features are available on current platform.
    /// </summary>
    /// <returns>
    /// True if LIV features are available, false otherwise.
    /// </returns>
    private bool IsLIVOnPlatform()
    {
        return NewtonVR.NVRPlayer.Instance.CurrentIntegrationType == NewtonVR.NVRSDKIntegrations.SteamVR;
    }

    /// <summary>
    /// Checks if Analytics features are available on current platform.
    /// </summary>
    /// <returns>
    /// True if Analytics features are available, false otherwise.
    /// </returns>
    private bool IsAnalyticsOnPlatform()
    {
        return true;
    }
}
