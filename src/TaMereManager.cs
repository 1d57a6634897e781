/*
 * On Awake, moves files from an older Windows location into the current config and save
 * directories. It first renames the old extension to .pbvr in place for the global config and five
 * save slots, then, only when no global.pbvr exists in the new config directory, moves settings,
 * global, score and slot files and tries to delete the old directories. Each failing step is
 * logged and skipped, so a partial migration does not stop startup.
 */
using System.IO;
using UnityEngine;

public class TaMereManager : MonoBehaviour
{

    void RenameWindows(string from, string to)
    {
        // Does nothing when the source is missing; a move onto an existing target throws, is
        // logged, and leaves both files in place.
        if (!File.Exists(from)) return;

        try
        {
            File.Move(from, to);
        }
        catch
        {
            Debug.Log("Error renaming " + from + " to " + to);
        }
    }


    void EffacerRépertoire(string répertoire)
    {
        try
        {
            // A non-recursive delete fails on a non-empty folder, so a folder still holding files
            // is only logged and kept.
            if(Directory.Exists(répertoire)) Directory.Delete(répertoire);

        } catch
        {
            Debug.Log("Error removing unused folder: " + répertoire);
        }        
    }


    void Awake()
    {
        string oldConfig = UnityToolbag.StandardPaths.Windows.GetPath("Config");
        string newConfig = UnityToolbag.StandardPaths.configDirectory;

        string oldSaves = UnityToolbag.StandardPaths.Windows.GetPath("Saves");
        string newSaves = UnityToolbag.StandardPaths.saveDataDirectory;

        // anciens noms de fichiers à nouveaux noms de fichiers.
        
        RenameWindows(oldConfig + "/global.tamere", oldConfig + "/global.pbvr");

        RenameWindows(oldSaves + "/save0.tamere", oldSaves + "/save0.pbvr");
        RenameWindows(oldSaves + "/save1.tamere", oldSaves + "/save1.pbvr");
        RenameWindows(oldSaves + "/save2.tamere", oldSaves + "/save2.pbvr");
        RenameWindows(oldSaves + "/save3.tamere", oldSaves + "/save3.pbvr");
        RenameWindows(oldSaves + "/save4.tamere", oldSaves + "/save4.pbvr");


        // Déplacer les fichiers aux bons emplacements
        if(!File.Exists(newConfig + "/global.pbvr")) // Seulement si ils existent pas déjà
        {
            // The new global.pbvr acts as a marker: once it exists, these moves are skipped on
            // later launches.
            RenameWindows(oldConfig + "/settings.truc", newConfig + "/settings.truc");

            RenameWindows(oldConfig + "/global.pbvr", newConfig + "/global.pbvr");
            RenameWindows(oldConfig + "/score.pbvr", newConfig + "/score.pbvr");

            RenameWindows(oldSaves + "/save0.pbvr", newSaves + "/save0.pbvr");
            RenameWindows(oldSaves + "/save1.pbvr", newSaves + "/save1.pbvr");
            RenameWindows(oldSaves + "/save2.pbvr", newSaves + "/save2.pbvr");
            RenameWindows(oldSaves + "/save3.pbvr", newSaves + "/save3.pbvr");
            RenameWindows(oldSaves + "/save4.pbvr", newSaves + "/save4.pbvr");


            // On supprime les anciens répertoires
            EffacerRépertoire(oldConfig);
            EffacerRépertoire(oldSaves);
            // This folder is tried after the config and save folders have been attempted.
            string oldDir = UnityToolbag.StandardPaths.Windows.GetPath();
            EffacerRépertoire(oldDir);
        }   
    }
}
