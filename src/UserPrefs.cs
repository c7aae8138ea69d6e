using UnityEngine;

/// <summary>
/// The player's progress and settings. Save keeps them in PlayerPrefs; they are read back at
/// start. A new player has level 1 of episode 1 unlocked.
/// </summary>
public static class UserPrefs
{
    public static int currentLevel = 1;
    public static int currentEpisode = 1;
    /// <summary>
    /// The highest unlocked level of each of the two episodes.
    /// </summary>
    public static int[] unlockLevelsArrays = { 1, 1 };
    public static bool[] episodeUnlockArray = { true, false };
    public static bool isNewEpisodeUnlocked;
    public static int unlockedEpisodeNumber;
    public static int[] starsAgainstLevel = new int[12];
    public static int passengerStatus;
    public static float parkingLotLoadingValue;
    public static bool isTutorialShown;
    /// <summary>
    /// Steering: 0 the on-screen wheel, 1 tilt, 2 the left and right buttons.
    /// </summary>
    public static int accelerometerFactor;
    public static int mistakes;
    public static bool isSound = true;

    static UserPrefs()
    {
        Load();
    }

    public static void Save()
    {
        Sync(true);
        PlayerPrefs.Save();
    }

    public static void Load()
    {
        Sync(false);
    }

    // One list of keys for both ways, so what is stored is what is read.
    static void Sync(bool save)
    {
        currentLevel = Keep("currentLevel", currentLevel, save);
        currentEpisode = Keep("currentEpisode", currentEpisode, save);
        for (int i = 0; i < unlockLevelsArrays.Length; i++)
        {
            unlockLevelsArrays[i] = Keep("unlockLevels" + i, unlockLevelsArrays[i], save);
            episodeUnlockArray[i] = Keep("episodeUnlock" + i, episodeUnlockArray[i], save);
        }
        for (int i = 0; i < starsAgainstLevel.Length; i++)
        {
            starsAgainstLevel[i] = Keep("stars" + i, starsAgainstLevel[i], save);
        }
        isNewEpisodeUnlocked = Keep("isNewEpisodeUnlocked", isNewEpisodeUnlocked, save);
        unlockedEpisodeNumber = Keep("unlockedEpisodeNumber", unlockedEpisodeNumber, save);
        isTutorialShown = Keep("isTutorialShown", isTutorialShown, save);
        accelerometerFactor = Keep("accelerometerFactor", accelerometerFactor, save);
        isSound = Keep("isSound", isSound, save);
    }

    static int Keep(string key, int value, bool save)
    {
        if (save)
        {
            PlayerPrefs.SetInt(key, value);
        }
        return PlayerPrefs.GetInt(key, value);
    }

    static bool Keep(string key, bool value, bool save)
    {
        return Keep(key, value ? 1 : 0, save) == 1;
    }
}
