using System;
using UnityEngine;

/// <summary>
/// A coin bonus offered once a day; claiming it records the day.
/// </summary>
public static class DailyBonus
{
    public static int bonus = 100;

    static string Today
    {
        get { return DateTime.Now.ToString("yyyy-MM-dd"); }
    }

    /// <summary>
    /// Today's bonus while it is unclaimed, else 0.
    /// </summary>
    public static int CheckDailyCoins()
    {
        return PlayerPrefs.GetString(GameEnums.dailyBonusDay, string.Empty) == Today ? 0 : bonus;
    }

    public static void Claim()
    {
        int coins = CheckDailyCoins();
        PlayerPrefs.SetString(GameEnums.dailyBonusDay, Today);
        StoreManager.AddCoins(coins);
    }
}
