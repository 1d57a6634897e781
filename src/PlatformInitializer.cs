/*
 * Picks platform services from a comma-separated config file in the folder that contains
 * Application.dataPath. It adds the matching PlatformManager and AchievementsManager components to
 * this object, initializes both, applies saved options, then removes itself. When the file is
 * missing, it is created with a first field of "steam" or "none", depending on whether a
 * Steamworks client is valid.
 */
using System.IO;
using UnityEngine;
using Facepunch.Steamworks;

public class PlatformInitializer : MonoBehaviour 
{
	public AkInitializer _akInitializer;
	public string [] platformData;
	public void ChoosePlatform()
	{
		LoadPlatformConfig();

		PlatformManager pManager;
        AchievementsManager aManager;

        // Only the first field is read here. Unknown values fall back to the base managers, the
        // same as "none".
        switch (platformData[0])
		{
			case "oculus": 
				pManager = gameObject.AddComponent<OculusPlatformManager>();
                aManager = gameObject.AddComponent<OculusAchievementsManager>();
				break;

			case "steam": 
				if (SteamPlatformManager.UtiliserSteam())
				{
					pManager = gameObject.AddComponent<SteamPlatformManager>();
                    aManager = gameObject.AddComponent<SteamAchievementsManager>();
                } else
				{
					pManager = gameObject.AddComponent<NoSteamPlatformManager>();
                    aManager = gameObject.AddComponent<AchievementsManager>();
                }
                break;

            case "vronline":
                pManager = gameObject.AddComponent<VROnlinePlatformManager>();
                aManager = gameObject.AddComponent<VROnlineAchievementManager>();
                break;

            case "none":
			default:
				pManager = gameObject.AddComponent<PlatformManager>();
                aManager = gameObject.AddComponent<AchievementsManager>();
                break;
		}
		// Platform runs first, and its base Init lets the logo sequence launch; achievements
		// follow.
		pManager.Init();
        aManager.Init();

        // The out argument writes into GuidanceManager.Instance, so GuidanceManager must exist
        // before ChoosePlatform runs.
        Option.FromAllFiles(out GuidanceManager.Instance.foundOldSetting).ApplyAll();

        // Removes only this component, not the GameObject carrying the new managers.
        Destroy(this);
	}

	void LoadPlatformConfig()
	{		
		string filePath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'))+ "/platformInfo.truc";
		if (File.Exists(filePath))
		{
			string fileStringInput = File.ReadAllText(filePath);
			platformData = fileStringInput.Split(',');
		} else
		{
			StreamWriter writer = File.CreateText(filePath);
            string dataInput;
            // A temporary Steamworks client is created only to test IsValid and is disposed right
            // after.
            Client client = new Client(673600);
            if (client.IsValid)
            {
                dataInput = "steam,auto,1,1";
            }
            else
            {
                dataInput = "none,auto,1,1";
            }
            client.Dispose();

			writer.Write(dataInput);
			platformData = dataInput.Split(',');
			writer.Close();
		};
	}
}
