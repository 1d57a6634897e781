/*
 * Connects to Steam and records when it last succeeded. UtiliserSteam creates the shared static
 * client. When Steam is valid, it writes today's UTC date to date.pbvr as the square of
 * year*10000+month*100+day; when it is not, it disposes the client and reads that file back. Init
 * then either launches the logo sequence and refreshes achievements, or, with no client, shows the
 * warning and quits after ten seconds. Update pumps the client each frame and OnDisable disposes
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Facepunch.Steamworks;
using UnityEngine;

public class SteamPlatformManager : PlatformManager
{
    public static Client SteamClient;
    public const int STEAM_APP_ID = 0; // Steam app id

    private OculusEntitlementWarning _oculusEntitlementWarning;
    /// <summary>
    /// Returns false only when Steam is invalid and date.pbvr holds a valid date less than 30 days
    /// before today. A valid client, or a missing, unreadable or non-square file, gives true, and
    /// SteamClient stays null whenever Steam is invalid.
    /// </summary>
    public static bool UtiliserSteam()
    {
        Config.ForUnity(Application.platform.ToString());
        SteamClient = new Client(STEAM_APP_ID);
        if (!SteamClient.IsValid)
        {
            SteamClient.Dispose();
            SteamClient = null;
            Debug.LogError("Steam client is not valid");
            if (File.Exists(UnityToolbag.StandardPaths.configDirectory + "/date.pbvr"))
            {
                try
                {
                    StreamReader sr = new StreamReader(UnityToolbag.StandardPaths.configDirectory + "/date.pbvr");
                    string codedStringTime = sr.ReadToEnd();
                    sr.Close();


                    //Coding number
                    double numberTime = double.Parse(codedStringTime);
                    //Decoding number
                    long timeInSeconds = (long)System.Math.Sqrt(numberTime);
                    // Content that is not a perfect square is not an encoded date, and the method
                    // returns true.
                    if (timeInSeconds * timeInSeconds != numberTime)
                        return true;

                    //Décoding time
                    int years = (int)timeInSeconds / 10000;
                    timeInSeconds = timeInSeconds - years * 100 * 100;
                    int month = (int)timeInSeconds / 100;
                    timeInSeconds = timeInSeconds - month * 100;
                    int day = (int)timeInSeconds;
                    DateTime lastLaunchtime = new DateTime(years, month, day);

                    // Compared against today's UTC date, matching how the date was written.
                    double timeSpend = (DateTime.UtcNow.Date - lastLaunchtime).TotalDays;
                    if (timeSpend >= 30)
                        return true;
                    else
                        return false;
                }
                catch
                {
                    Debug.Log("Error reading!");
                }
            }
        }
        else
        {
            try
            {
                //Calculating a simple but efficient number like that new number = (year*10.000)+(month*100)+day
                DateTime gettingTime = DateTime.UtcNow.Date;
                long timeInSeconds = gettingTime.Year * 100 * 100 + gettingTime.Month * 100 + gettingTime.Day;
                //Coding number to reduce risk by enter a basic number like that
                long codedTime = timeInSeconds * timeInSeconds;
                //Transforming long to string to write it into a file
                string codedStringTime = codedTime.ToString();


                StreamWriter sw = new StreamWriter(UnityToolbag.StandardPaths.configDirectory + "/date.pbvr");
                sw.Write(codedStringTime);
                sw.Close();
            }
            catch
            {
                Debug.Log("Error writing!");
            }
        }
        return true;
    }

    public override void Init()
    {
        if (SteamClient == null)
        {
            _oculusEntitlementWarning = FindObjectOfType<OculusEntitlementWarning>();
            StartCoroutine(EntitlementFailMessage());
            return;
        }

        LaunchLogoSequence();

        SteamClient.Achievements.Refresh();

        Debug.Log("Steam username: " + SteamClient.Username + " Langauge : " + SteamClient.CurrentLanguage);
    }

    IEnumerator EntitlementFailMessage()
    {
        Debug.Log("Unable to verify user credentials. Check your internet connection and restart the game.");
        yield return null;
        _oculusEntitlementWarning.gameObject.SetActive(true);
        yield return new WaitForSeconds(10);
        Application.Quit();
    }

    public override string GetDefaultLangagueString()
    {
        if (SteamClient == null)
            return base.GetDefaultLangagueString();
        return SteamClient.CurrentLanguage;
    }

    private void Update()
    {
        if (SteamClient != null)
            SteamClient.Update();
    }

    void OnDisable()
    {
        if(SteamClient != null)
            SteamClient.Dispose();
    }
}
