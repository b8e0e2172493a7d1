using System;
using UnityEngine;

/// <summary>
/// Everything the game keeps between runs, over PlayerPrefs.
/// </summary>
public static class PersistenData
{
    public const string PowerUpKey = "PowerUp";

    public static event Action<int> OnCoinChange;
    public static event Action<int> OnLanguageChange;

    public static int Coin
    {
        get { return PlayerPrefs.GetInt("Coin", 0); }
        set
        {
            PlayerPrefs.SetInt("Coin", value);
            if (OnCoinChange != null)
                OnCoinChange(value);
        }
    }

    public static int Language
    {
        get { return PlayerPrefs.GetInt("Language", 0); }
        set
        {
            PlayerPrefs.SetInt("Language", value);
            if (OnLanguageChange != null)
                OnLanguageChange(value);
        }
    }

    public static bool Sound
    {
        get { return PlayerPrefs.GetInt("Sound", 1) == 1; }
        set { PlayerPrefs.SetInt("Sound", value ? 1 : 0); }
    }

    public static bool Music
    {
        get { return PlayerPrefs.GetInt("Music", 1) == 1; }
        set { PlayerPrefs.SetInt("Music", value ? 1 : 0); }
    }

    /// <summary>
    /// The weapon handed over on the first round; -1 is none.
    /// </summary>
    public static int UsingWeapon
    {
        get { return PlayerPrefs.GetInt("UsingWeapon", -1); }
    }

    public static void UseWeapon(int id)
    {
        PlayerPrefs.SetInt("UsingWeapon", id);
    }

    // Owned items are kept under their own key, apart from the weapon level that Weapon.Level
    // stores under the item key itself.
    public static bool checkHasItem(string key)
    {
        return PlayerPrefs.GetInt("Owned" + key, 0) == 1;
    }

    public static void addNewPurchaseData(string key)
    {
        PlayerPrefs.SetInt("Owned" + key, 1);
    }

    public static int HealPowerUps
    {
        get { return PlayerPrefs.GetInt(PowerUpKey + 0, 0); }
        set { PlayerPrefs.SetInt(PowerUpKey + 0, value); }
    }

    public static int ImmoPowerUps
    {
        get { return PlayerPrefs.GetInt(PowerUpKey + 1, 0); }
        set { PlayerPrefs.SetInt(PowerUpKey + 1, value); }
    }

    public static int FreezePowerUps
    {
        get { return PlayerPrefs.GetInt(PowerUpKey + 2, 0); }
        set { PlayerPrefs.SetInt(PowerUpKey + 2, value); }
    }

    /// <summary>
    /// One entry a level: its best star count, or -1 while locked. Level 0 of adventure 0 starts
    /// unlocked.
    /// </summary>
    public static int[] GetAdventureStars(int adventure)
    {
        int[] stars = new int[Storage.instance.adventures[adventure].connectedPrefabID.Length];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = PlayerPrefs.GetInt("Star" + adventure + "_" + i, adventure == 0 && i == 0 ? 0 : -1);
        }
        return stars;
    }

    /// <summary>
    /// Keeps the best result, so writing 0 to unlock a level never takes its stars away.
    /// </summary>
    public static void SetLevelStar(int adventure, int level, int star)
    {
        int best = GetAdventureStars(adventure)[level];
        PlayerPrefs.SetInt("Star" + adventure + "_" + level, star > best ? star : best);
    }

    public static int GetAdventureStarCount(int adventure)
    {
        int count = 0;
        foreach (int star in GetAdventureStars(adventure))
        {
            if (star > 0)
                count += star;
        }
        return count;
    }

    /// <summary>
    /// The day the last daily reward was collected.
    /// </summary>
    public static DateTime DailyRewardDay
    {
        get { return new DateTime(long.Parse(PlayerPrefs.GetString("DailyRewardDay", "0"))); }
    }

    /// <summary>
    /// The index of the last reward collected; -1 at first, so the first reward is day 1.
    /// </summary>
    public static int DailyRewardProgress
    {
        get { return PlayerPrefs.GetInt("DailyRewardProgress", -1); }
    }

    public static void SaveRewardProgress(int day)
    {
        PlayerPrefs.SetInt("DailyRewardProgress", day);
        PlayerPrefs.SetString("DailyRewardDay", DateTime.Today.Ticks.ToString());
    }
}
