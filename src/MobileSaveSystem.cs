using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The phone's save: the EncryptPrefs XML file in GameData.StoragePath. Each save keeps the one
/// before it as a backup; a load takes the newest file that reads and passes its hash, and starts a
/// new game (saved at once) when there is none.
/// </summary>
public static class MobileSaveSystem
{
    private const string SAVE_FILE = "pcsave.xml";
    private const string BACKUP_FILE = "pcsave_backup.xml";

    private static string SaveFolder(string p_path)
    {
        return string.IsNullOrEmpty(GameData.StoragePath) ? p_path : GameData.StoragePath;
    }

    public static void Save(string p_path, bool p_isClosing)
    {
        // Until a load has finished there is nothing to save, and the old save must stay.
        if (!GameData.loadSucceeded)
        {
            return;
        }
        GameData.lastSaveTime = UnbiasedTime.Instance.UtcNow();
        byte[] bytes = EncryptPrefs.GetSaveFileInBytes();
        if (null == bytes)
        {
            Analytics.LogError("Save: serialize failed");
            return;
        }
        string folder = SaveFolder(p_path);
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, SAVE_FILE);
        string temp = file + ".tmp";
        File.WriteAllBytes(temp, bytes);
        if (File.Exists(file))
        {
            File.Copy(file, Path.Combine(folder, BACKUP_FILE), true);
        }
        File.Move(temp, file, true);
    }

    public static void Load()
    {
        string folder = SaveFolder(Application.persistentDataPath);
        FileInfo[] files = Directory.Exists(folder) ? new DirectoryInfo(folder).GetFiles("pc*.xml") : new FileInfo[0];
        Array.Sort(files, (a, b) => b.LastWriteTimeUtc.CompareTo(a.LastWriteTimeUtc));

        EncryptPrefs prefs = null;
        foreach (FileInfo file in files)
        {
            prefs = EncryptPrefs.LoadSingleFileFromDisk(file.FullName);
            if (null != prefs)
            {
                break;
            }
        }

        GameData.isLoading = false;
        // A save that exists but cannot be read (or fails its hash) is reported after the load.
        GameData.loadExceptionOccured = null == prefs && files.Length > 0;
        if (null != prefs)
        {
            GameData.LoadData(prefs);
            return;
        }

        GameData.resetData();
        GameData.loadSucceeded = true;
        Save(Application.persistentDataPath, false);
        SaveSystem.LoadCompleted();
    }

    /// <summary>
    /// A wiped game keeps no old save to fall back to.
    /// </summary>
    public static void ResetGame()
    {
        string folder = SaveFolder(Application.persistentDataPath);
        foreach (string name in new[] { SAVE_FILE, BACKUP_FILE })
        {
            string file = Path.Combine(folder, name);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }
    }
}
