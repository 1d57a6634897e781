/*
 * At Start, enables one of five platform-specific objects and disables the others, by matching
 * substrings of the XR device model name. The checks run in the order Oculus, Windows,
 * Playstation, cosmos, and any other name falls back to ViveAsset.
 */
using UnityEngine;
using UnityEngine.XR;

public class PlateformSpecificAsset : MonoBehaviour
{
    public GameObject ViveAsset;
    public GameObject OcculusAsset;
    public GameObject MixedRealityAsset;
    public GameObject PS4Asset;
    public GameObject CosmosAsset;

    private void Start()
    {
        // get the current plateform
        string nameVR = XRDevice.model;

        // initialize the specific door
        if (nameVR.Contains("Oculus"))
        {
            OcculusAsset.SetActive(true);
            ViveAsset.SetActive(false);
            MixedRealityAsset.SetActive(false);
            PS4Asset.SetActive(false);
            CosmosAsset.SetActive(false);
        }
        else if (nameVR.Contains("Windows"))
        {
            MixedRealityAsset.SetActive(true);
            ViveAsset.SetActive(false);
            OcculusAsset.SetActive(false);
            PS4Asset.SetActive(false);
            CosmosAsset.SetActive(false);
        }
        else if (nameVR.Contains("Playstation"))
        {
            PS4Asset.SetActive(true);
            MixedRealityAsset.SetActive(false);
            ViveAsset.SetActive(false);
            OcculusAsset.SetActive(false);
            CosmosAsset.SetActive(false);
        }
        else if (nameVR.Contains("cosmos"))
        {
            OcculusAsset.SetActive(false);
            ViveAsset.SetActive(false);
            MixedRealityAsset.SetActive(false);
            PS4Asset.SetActive(false);
            CosmosAsset.SetActive(true);
        }
        else
        {
            OcculusAsset.SetActive(false);
            ViveAsset.SetActive(true);
            MixedRealityAsset.SetActive(false);
            PS4Asset.SetActive(false);
            CosmosAsset.SetActive(false);
        }
    }
}
