// Stand-in for the ad, purchase, social and leaderboard service. Each call prints one line saying
// what it did; reward videos count as watched, and purchases answer unpaid: nothing is unlocked.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public enum PageType { Menu, InGame, LC, PreLF }

    public static AdManager instance;

    void Awake()
    {
        instance = this;
    }

    static void Say(string what) => Debug.Log("[service] " + what);

    public void RunActions(PageType page, int count, int score) => Say("page actions " + page + " " + count + " " + score);
    public void ShowLCMoreGames() => Say("more games panel shown");
    public void HideLCMoreGames() => Say("more games panel hidden");
    public void ShowRewardVideoWithCallback(Action<bool> callback)
    {
        Say("reward video watched");
        callback(true);
    }
    public void BuyItem(int item, bool consumable, GameObject caller) => Say("purchase of item " + item + " not paid");
    public void FacebookShare(int id) => Say("Facebook share");
    public void TwitterFollow(int id) => Say("Twitter follow");
    public void InstagramFollow(int id) => Say("Instagram follow");
    public void ShowLeaderBoards() => Say("leaderboards shown");
    public void ShowAchievements() => Say("achievements shown");
}
