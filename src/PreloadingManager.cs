/*
 * Backs PreloadingManagerCommon with the local file system, using the standard config and save
 * directories. Streams are opened with FileShare.None, and write streams use FileMode.Create, so
 * an existing file is truncated.
 */
using System.IO;

public class PreloadingManager : PreloadingManagerCommon
{
    public override string ConfigDirectoryPath => UnityToolbag.StandardPaths.configDirectory;
    public override string SavesDirectoryPath => UnityToolbag.StandardPaths.saveDataDirectory;
    public override Stream GetReadStream(string path)
    {
        return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None);
    }
    public override Stream GetWriteStream(string path)
    {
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

    public override string[] GetDirectoryFiles(string path)
    {
        return Directory.GetFiles(path);
    }
}
