using System;

/// <summary>
/// The mobile save: writes and reads the game's EncryptPrefs file, and wipes it on a game reset.
/// </summary>
public static class MobileSaveSystem
{
    public static void Save(string path, bool isClosing)
    {
        throw new NotImplementedException();
    }

    public static void Load()
    {
        throw new NotImplementedException();
    }

    public static void ResetGame()
    {
        throw new NotImplementedException();
    }
}
