using System.Diagnostics;
using System.IO;
using System.Linq;
using ColorTunnel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit tests that boot the menu scene through the Play base class, then drive it with clicks,
/// swipes and counted frames, and check pages, coins, PlayerPrefs and the printed "[audio]" and
/// "[service]" lines. Play's constructor gives each test empty PlayerPrefs and a fixed random seed,
/// and its Dispose fails the test if Engine recorded errors. Objects are mostly looked up by name:
/// Child walks a hierarchy whether it is active or not, while Button and FindObjectsOfType see only
/// active objects, so the tests wait about 15 frames after each page change. The daily-bonus test
/// instead runs the player program as a separate dotnet process, so its saved prefs file lasts from
/// one run to the next.
/// </summary>
public class MenuTests : Play
{
    /// <summary>
    /// Child searches the whole page, hidden parts included; a missing object or a missing Text
    /// component ends in a NullReferenceException, not in a false assertion.
    /// </summary>
    static string Text(int page, string name) => Child(Scenes.pages[page], name).GetComponent<Text>().text;

    [Fact]
    public void StartOpensTheMenuAndPagesSwapWithTheirMusic()
    {
        // With tutorialSeen false, Boot leaves the help flag unset, so this is a first run with
        // Challenges and Skins not yet interactable.
        Boot(tutorialSeen: false);
        Assert.True(PageOn(0));
        Assert.Contains("[audio] music-menu", Output);
        Assert.False(Button("Challenges").interactable);
        Assert.False(Button("Skins").interactable);

        UIHandler.Instance.ShowPage(4);
        // Two frames in, the new page is on while page 0 is still shrinking out; after 15 more
        // frames page 0 is off and its scale is back at 1.
        Frames(2);
        Assert.True(PageOn(4));
        Assert.True(PageOn(0) && Scenes.pages[0].transform.localScale.x < 1);
        Frames(15);
        Assert.False(PageOn(0));
        Assert.Equal(1f, Scenes.pages[0].transform.localScale.x);
        Assert.Contains("[audio] music-game-over", Output);
    }

    /// <summary>
    /// The prefs file has a relative name, so the working directory decides where it is read and
    /// written. Closing stdin gives the player its end of input, and reading all of stdout before
    /// WaitForExit keeps a full pipe from stalling the child.
    /// </summary>
    static string RunPlayer(string dir, string input)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Host).Assembly.Location)
        {
            WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true,
        };
        using Process player = Process.Start(start);
        player.StandardInput.Write(input);
        player.StandardInput.Close();
        string output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        return output;
    }

    [Fact]
    public void DailyBonusIsOfferedOnceADayAndKeptAcrossRestarts()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string first = RunPlayer(dir, "frames 50\nshow\nframes 20\nshow\nclick Claim\nshow\nquit\n");
        // Splitting on the echoed "> show" puts the text before the first show at index 0, so
        // shows[1], [2] and [3] follow the three show commands in order.
        string[] shows = first.Split("> show");
        Assert.DoesNotContain("Claim", shows[1]);
        Assert.Contains("Reward \"100\"", shows[2]);
        Assert.Contains("coins 100", shows[3]);
        // This second run uses the same directory, so the saved prefs are loaded again: the 100
        // coins are kept and no second Claim is offered.
        string second = RunPlayer(dir, "frames 70\nshow\n");
        Assert.Contains("coins 100", second);
        Assert.DoesNotContain("Claim", second);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void GiftsAddFiftyCoinsFlyCoinsToTheCounterAndHide()
    {
        Boot();
        Transform counter = Child(Scenes.pages[0], "Coins").transform;
        // One gift pays 50 coins, updates the counter text at once and hides the first gift
        // button.
        Click("Gift");
        Assert.Equal(50, StoreManager.GetCoins());
        Assert.Equal("50", counter.GetComponent<Text>().text);
        Assert.False(UIHandler.Instance.giftButtons[0].activeSelf);
        // The flying coins are active Image objects named FlyingCoin(Clone); one gift makes 15 of
        // them.
        Image[] flying = Object.FindObjectsOfType<Image>().Where(i => i.name == "FlyingCoin(Clone)").ToArray();
        Assert.Equal(15, flying.Length);
        // After 150 frames each coin must be within 1e-3 of the counter's world position.
        Frames(150);
        Assert.All(flying, c => Assert.True(Vector3.Distance(counter.position, c.transform.position) < 1e-3f));

        // ChGift is the gift on the challenges page: it adds another 50, for 100 in all.
        Click("Challenges");
        Frames(15);
        Click("ChGift");
        Assert.Equal(100, StoreManager.GetCoins());
        Assert.False(UIHandler.Instance.giftButtonsChMode[0].activeSelf);
    }

    [Fact]
    public void ChallengeListShowsProgressAndLockedOnesAskTheStore()
    {
        Boot();
        Click("Challenges");
        Frames(15);
        // FindObjectsOfType keeps creation order, so buttons[i] is challenge i + 1, as the labels
        // 1 to 27 confirm.
        Button[] buttons = Object.FindObjectsOfType<Button>().Where(b => b.name.StartsWith("Challenge")).ToArray();
        Assert.Equal(Enumerable.Range(1, 27).Select(i => i.ToString()), buttons.Select(b => b.GetComponentInChildren<Text>().text));
        Assert.True(buttons[0].interactable);
        // With nothing completed, only the first challenge can be chosen.
        Assert.All(buttons.Skip(1), b => Assert.False(b.interactable));
        GameObject unlock = Button("UnlockAll").gameObject;

        Host.Swipe(-100);
        Frames(1);
        Assert.Equal(Child(Scenes.pages[3], "Dot1").transform.position, Child(Scenes.pages[3], "DotMarker").transform.position);

        // A locked challenge goes to the purchase service instead, which prints that item 1 was
        // not paid; it stays locked and no detail popup opens.
        Click("Challenge5");
        Assert.Contains("[service] purchase of item 1 not paid", Output);
        Assert.False(buttons[4].interactable);
        Assert.False(ChallangesHandler.instance.challengeDetailPop.activeSelf);

        // unlock was fetched earlier because Button finds only active objects and could not find
        // it once hidden. A completed count of 27 opens all challenges and hides UnlockAll.
        PlayerPrefs.SetInt(GameEnums.challangesCompleted, 27);
        ChallengeModePage.Instance.CheckUnlockStatuses();
        Assert.All(buttons, b => Assert.True(b.interactable));
        Assert.False(unlock.activeSelf);
    }

    [Fact]
    public void SurviveChallengeCountsDownAndPaysOnTime()
    {
        Boot();
        Click("Challenges");
        Frames(15);
        Click("Challenge1");
        Assert.Equal("Challenge 1   (Reward 50 coins)", ChallengeText("DetailTitle"));
        Assert.Equal("Suyrvive for 20 seconds", ChallengeText("Details"));
        Click("Start");
        Assert.Single(Object.FindObjectsOfType<ball>());
        Assert.True(ChallangesHandler.instance.challengeUI.activeSelf);
        Assert.Equal("00:00:20", ChallengeText("ChallengeTimer"));
        // 65 frames of 1/60 s come to about 1.08 s, so the 20-second timer reads 19.
        Frames(65);
        Assert.Equal("00:00:19", ChallengeText("ChallengeTimer"));
        // Matching rows are passed until the completion effect shows; by then the timer must read
        // zero, 50 coins be paid and the stored count be 2.
        GameObject done = Child(UIHandler.Instance.gameObject, "CompleteEffect");
        while (!done.activeSelf) PassRow();
        Assert.Equal("00:00:00", ChallengeText("ChallengeTimer"));
        Assert.Equal(50, StoreManager.GetCoins());
        Assert.Equal(2, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
    }

    static string ChallengeText(string name) => Child(UIHandler.Instance.gameObject, name).GetComponent<Text>().text;

    [Fact]
    public void ScoreAndCollectChallengesEndOnPageFiveAndNextOpensTheList()
    {
        // The count is set before Boot so the list loads with it; challenge 2 leaves it at 3 and
        // challenge 3 raises it to 4.
        PlayerPrefs.SetInt(GameEnums.challangesCompleted, 3);
        Boot();
        Click("Challenges");
        Frames(15);
        Click("Challenge2");
        Assert.Equal("Score 3 ", ChallengeText("Details"));
        Click("Start");
        while (GameManager.Score < 3) PassRow();
        // Once the score reaches 3, page 5 must appear within 200 frames with the game paused.
        Until(() => PageOn(5), 200);
        Assert.True(GameManager.GamePause);
        Assert.Equal(50, StoreManager.GetCoins());
        Assert.Equal(3, PlayerPrefs.GetInt(GameEnums.challangesCompleted));

        Click("Next");
        Frames(2);
        Assert.True(PageOn(3));
        Frames(15);
        Click("Challenge3");
        // The target colour is read once Challenge3 is open; PassRow returns the gate it passed,
        // and only gates of that colour count toward the two needed.
        int colour = ChallangesHandler.instance.challengeCollectIndex;
        Assert.Equal(GameManager.Instance._colors[colour], Child(UIHandler.Instance.gameObject, "TargetColor").GetComponent<Image>().color);
        Click("Start");
        int passed = 0;
        while (passed < 2)
            if (PassRow().skinIndex == colour) passed++;
        Until(() => PageOn(5), 200);
        Assert.Equal(100, StoreManager.GetCoins());
        Assert.Equal(4, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
    }

    [Fact]
    public void ChallengeCountdownOutReloadsIntoTheList()
    {
        Boot();
        Click("Challenges");
        Frames(15);
        Click("Challenge1");
        Click("Start");
        // Running into wrong-colour gates ends the run on page 2. The scene then reloads, which
        // shows as a new UIHandler.Instance within 700 frames, and two frames later the list on
        // page 3 is open.
        FailRow();
        Until(() => PageOn(2));
        UIHandler before = UIHandler.Instance;
        Until(() => UIHandler.Instance != before, 700);
        Frames(2);
        Assert.True(PageOn(3));
    }

    [Fact]
    public void SkinsAreBoughtSharedAndWornByTheNextRun()
    {
        // The coins are added after the constructor has cleared the prefs, so the store starts at
        // 350.
        StoreManager.AddCoins(350);
        Boot();
        Click("Skins");
        Frames(15);
        Assert.True(Button("SkinPlay"));
        // Prev stops at the first skin, so ten clicks reach it from anywhere. The second skin
        // costs 200. Buying the third leaves the coins at 350 with Buy still shown, and buying the
        // second leaves 150.
        for (int i = 0; i < 10; i++) Click("Prev");
        Click("Next");
        Assert.Equal("200", Button("Buy").GetComponentInChildren<Text>().text);
        Click("Next");
        Click("Buy");
        Assert.Equal(350, StoreManager.GetCoins());
        Assert.True(Button("Buy"));
        Click("Prev");
        Click("Buy");
        Assert.Equal(150, StoreManager.GetCoins());
        // The first two characters of charactersBought read "11" once the second skin is owned.
        Assert.Equal("11", PlayerPrefs.GetString(GameEnums.charactersBought).Substring(0, 2));

        Click("Next");
        Click("Next");
        // Two skins further on, the action button reads SHARE. Sharing prints the Facebook line,
        // and 120 frames later the share icon is hidden and SkinPlay is shown.
        Assert.Equal("SHARE", Button("Social").GetComponentInChildren<Text>().text);
        GameObject icon = Child(Scenes.pages[8], "ShareIcon");
        Assert.True(icon.activeSelf);
        Click("Social");
        Assert.Contains("[service] Facebook share", Output);
        Frames(120);
        Assert.False(icon.activeSelf);
        Assert.True(Button("SkinPlay"));
        for (int i = 0; i < 10; i++) Click("Next");
        // Next stops at screen 7, so ten clicks end there; six Prev clicks then reach screen 1,
        // which SkinPlay wears as skinIndex 1 with the TunnelSkin1 texture.
        Assert.Equal(7, Scenes.pages[8].GetComponent<UpgradeHandler>()._currentScreen);

        for (int i = 0; i < 6; i++) Click("Prev");
        Click("SkinPlay");
        Assert.Equal(1, UIHandler.skinIndex);
        Assert.Equal("TunnelSkin1", GameManager.Instance.tunnelSets[0].GetComponent<MeshRenderer>().material.mainTexture.name);
    }

    [Fact]
    public void SoundIconsMuteEverythingAndSwap()
    {
        Boot();
        Click("Mute");
        Assert.True(SoundManager.ismutesound);
        Assert.False(Child(Scenes.pages[0], "Mute").activeSelf);
        // Only output printed after this point is searched, so the menu music printed at boot does
        // not count.
        int before = Output.Length;
        Click("Leaderboard");
        UIHandler.Instance.ShowPage(1);
        Frames(15);
        Assert.DoesNotContain("[audio]", Output.Substring(before));

        UIHandler.Instance.ShowPage(0);
        Frames(15);
        // Unmute brings the Mute icon back, and the next click sound prints again.
        Click("Unmute");
        Assert.True(Child(Scenes.pages[0], "Mute").activeSelf);
        Click("Leaderboard");
        Assert.Contains("[audio] click", Output.Substring(before));
    }

    [Fact]
    public void ServiceButtonsReachTheServiceStandIn()
    {
        Boot();
        // Each of the three service buttons must print its own "[service]" line.
        Click("Leaderboard");
        Click("Achievements");
        Click("MoreGames");
        Assert.Contains("[service] leaderboards shown", Output);
        Assert.Contains("[service] achievements shown", Output);
        Assert.Contains("[service] more games panel shown", Output);
    }
}
