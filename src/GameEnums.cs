/*
 * String keys shared across scripts. UpgradeHandler saves its ownership flags under
 * charactersBought, whose stored key is "vehicleBought", not the field name.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public static class GameEnums
{
    public static string totalCoins = "totalCoins";
    public static string charactersBought = "vehicleBought";
    public static string skinsBought = "skinsBought";
    public static string ProfileName = "_ProfileName";
    public static string challangesCompleted = "challangesDone";
    public static string InputFiledCount = "InputFiledCount";
    public static string helpShowed = "helpShowed";
    public static string levelsKey = "levelsUnlocked";
    public static string bestScore = "_bestScore";
    public static string dailyBonusDay = "dailyBonusDay";
}
