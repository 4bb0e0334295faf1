using UnityEngine;

/// <summary>
/// Coins, kept in PlayerPrefs under GameEnums.totalCoins; every change is announced.
/// </summary>
public static class StoreManager
{
    public delegate void CoinsUpdateStatus();

    public static event CoinsUpdateStatus coinsUpdatedEvent;

    public static int GetCoins()
    {
        return PlayerPrefs.GetInt(GameEnums.totalCoins, 0);
    }

    /// <summary>
    /// With save false the new total is written at the next PlayerPrefs.Save.
    /// </summary>
    public static void AddCoins(int coins, bool save = true)
    {
        PlayerPrefs.SetInt(GameEnums.totalCoins, GetCoins() + coins);
        if (save)
            PlayerPrefs.Save();
        if (coinsUpdatedEvent != null)
            coinsUpdatedEvent();
    }

    public static void DeductCoins(int coins)
    {
        AddCoins(-coins);
    }
}
