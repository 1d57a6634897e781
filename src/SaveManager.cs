/*
 * Maps save locations onto the standard config and save-data folders and performs the file
 * operations on them.
 */
using System.IO;
using UnityEngine;

public class SaveManager : SaveManagerCommon
{
	public override string ConfigDirectoryPath { get { return UnityToolbag.StandardPaths.configDirectory; } }
	public override string GlobalConfigPath { get { return Path.Combine(UnityToolbag.StandardPaths.configDirectory, "global.pbvr"); } }

	public override string GetSaveIDPath(int saveIDToSave)
	{
		// Slot 3 maps to save3.pbvr in the save-data folder.
		return Path.Combine(UnityToolbag.StandardPaths.saveDataDirectory, "save" + saveIDToSave + ".pbvr");
	}

	public override Stream GetReadStream(string path)
	{
		// Throws if the file is missing; no other handle may share it.
		return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None);
	}

	public override Stream GetWriteStream(string path)
	{
		// Creates the file or truncates an existing one.
		return File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
	}

	public override bool Exists(string path)
	{
		return File.Exists(path);
	}

	public override void Delete(string path)
	{
		File.Delete(path);
	}
}
