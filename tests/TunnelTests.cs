/*
 * Drives the tunnel game in play mode and checks the tutorial, the run, gate scoring, continues,
 * boosters and coins against live scene objects, saved prefs and logged output. Each test calls
 * Boot first, then moves time on with Frames or Until, so every assertion reads the state after a
 * known number of frames. PlayerPrefs carries state from one boot to the next, which is why the
 * restart checks read it or save it.
 */
using System.Linq;
using ColorTunnel;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TunnelTests : Play
{
    [Fact]
    public void TutorialEndsAtTheFirstGateAndUnlocksTheMenu()
    {
        // With the tutorial not yet seen, the help overlay shows in place of the in-game HUD.
        Boot(tutorialSeen: false);
        GameObject tutorial = UIHandler.Instance.helpIngame;
        Assert.True(tutorial.activeSelf);
        Assert.False(UIHandler.Instance.ingameObj.activeSelf);
        Click("Play");
        PassRow();
        // Passing the first gate row writes helpShowed as 1, leaves help mode and hides the hint.
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.helpShowed));
        Assert.False(GameManager.isHelpLevel);
        Assert.False(Child(tutorial, "Hint").activeSelf);

        // A fresh boot reads that flag, so the normal HUD shows and the Challenges and Skins
        // buttons can be pressed.
        Host.Boot();
        Frames(2);
        Assert.True(UIHandler.Instance.ingameObj.activeSelf);
        Assert.False(UIHandler.Instance.helpIngame.activeSelf);
        Assert.True(Button("Challenges").interactable && Button("Skins").interactable);
    }

    [Fact]
    public void RunRecyclesTunnelsSpeedsUpAndChangesLanes()
    {
        Boot();
        Click("Play");
        Frames(30);
        Assert.True(PageOn(1));
        // textfields[5] holds the in-run score, which is "0" before any gate is crossed.
        Assert.Equal("0", UIHandler.Instance.textfields[5].text);
        Assert.Contains("[audio] music-game", Output);
        // A normal run keeps the camera at z offset -0.8. The booster test expects -1 while a
        // booster is active.
        Assert.Equal(-0.8f, Camera.main.GetComponent<CamFollowSimple>().offset.z, 3);

        GameManager manager = GameManager.Instance;
        // Speed and the farthest tunnel z are taken before the first recycle so the jump can be
        // measured.
        float speed = Ball.speed, farthest = manager.tunnelSets.Max(s => s.position.z);
        Until(() => Ball.speed > speed);
        // Each step adds 0.13, so a speed of 5 becomes 5.13.
        Assert.Equal(speed + 0.13f, Ball.speed, 3);
        Transform moved = manager.tunnelSets[manager.currentSetIndex];
        // The set at currentSetIndex moves 35.5 past the farthest set. If the farthest set sat at
        // 71, it lands at 106.5.
        Assert.Equal(farthest + 35.5f, moved.position.z, 2);
        Obstacle[] gates = moved.GetComponentsInChildren<Obstacle>().Where(o => o.CompareTag("Obstacle")).ToArray();
        Assert.NotEmpty(gates);
        // Gates at the same z form one row, and each row holds three distinct skin indexes.
        foreach (var row in gates.GroupBy(Z))
            Assert.Equal(3, row.Select(g => g.skinIndex).Distinct().Count());

        // A swipe of 100 moves the ball one lane right, to x 1.5, with a 20° tilt.
        Host.Swipe(100);
        Frames(60);
        Assert.Equal(1.5f, Ball.transform.position.x, 2);
        Assert.Equal(20f, Ball.transform.eulerAngles.z, 1);
        // A second swipe leaves x at 1.5, so the ball stays clamped in the edge lane.
        Host.Swipe(100);
        Frames(60);
        Assert.Equal(1.5f, Ball.transform.position.x, 2);
        // After the run, the tunnel material's _QOffset is no longer the zero vector.
        Assert.NotEqual(default, moved.GetComponent<MeshRenderer>().material.GetVector("_QOffset"));
    }

    [Fact]
    public void GateOfTheBallsColourScoresAndAnotherFails()
    {
        Boot();
        Click("Play");
        Obstacle gate = PassRow();
        // A gate of the ball's colour adds one point, updates the HUD and is switched off.
        Assert.Equal(1, GameManager.Score);
        Assert.Equal("1", UIHandler.Instance.textfields[5].text);
        Assert.False(gate.gameObject.activeSelf);
        ParticleSystem effect = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == "GateEffect(Clone)");
        // The gate effect takes its colour from _colors at the crossed gate's skinIndex.
        Assert.Equal(GameManager.Instance._colors[gate.skinIndex], effect.startColor);
        Assert.Matches(@"\[audio\] gate-[12]", Output);
        Assert.False(GameManager.GamePause);

        // A gate of another colour pauses the game and logs the fail sound.
        FailRow();
        Assert.True(GameManager.GamePause);
        Assert.Contains("[audio] fail", Output);
    }

    [Fact]
    public void FailOffersContinueThenGameOverWithBestAndRetry()
    {
        Boot();
        Click("Play");
        PassRow();
        FailRow();
        // The continue page (2) shows 61 frames after the fail.
        Frames(61);
        Assert.True(PageOn(2));
        Click("Continue");
        Frames(2);
        Assert.True(PageOn(1));
        Assert.False(GameManager.GamePause);

        FailRow();
        Until(() => PageOn(2));
        // The countdown reads "6" as soon as page 2 appears.
        Assert.Equal("6", Child(Scenes.pages[2], "TimerText").GetComponent<UnityEngine.UI.Text>().text);
        // If the countdown runs out without a click, the game-over page (4) shows with the score
        // and the best score, and the best score is saved.
        Until(() => PageOn(4), 600);
        Assert.Equal("1", UIHandler.Instance.textfields[4].text);
        Assert.Equal("BEST SCORE : 1", UIHandler.Instance.textfields[3].text);
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.bestScore));

        UIHandler before = UIHandler.Instance;
        // Retry reloads the scene, so a new UIHandler exists and the menu page (0) shows.
        Click("Retry");
        Frames(2);
        Assert.NotSame(before, UIHandler.Instance);
        Assert.True(PageOn(0));
    }

    [Fact]
    public void AfterThreeContinuesAFailGoesStraightToGameOver()
    {
        Boot();
        Click("Play");
        for (int i = 0; i < 3; i++)
        {
            FailRow();
            Until(() => PageOn(2));
            Click("Continue");
        }
        FailRow();
        // After three continues, the fourth fail skips page 2 and goes to page 4 within 65 frames.
        Frames(65);
        Assert.True(PageOn(4));
        Assert.False(PageOn(2));
        Frames(600);
        // The finished game counts as one fail in totalFails.
        Assert.Equal(1, UIHandler.totalFails);
    }

    [Fact]
    public void BoostersSpeedUpForFourSecondsAndLetAnyGatePass()
    {
        Boot();
        Click("Play");
        while (Ahead("Booster").Length == 0) PassRow();
        Obstacle booster = Ahead("Booster")[0];
        while (Ahead("Obstacle").Length > 0 && Z(Ahead("Obstacle")[0]) < Z(booster)) PassRow();
        SteerTo(booster.transform.position.x);
        Until(() => GameManager.BoosterActive);
        // Touching the booster doubles oldSpeed and pulls the camera back to z -1.
        Assert.Equal(2 * Ball.oldSpeed, Ball.speed, 3);
        Assert.False(booster.gameObject.activeSelf);
        Assert.True(Ball.boosterEffect.activeSelf);
        Assert.Equal(-1f, Ball.camFollows.offset.z);
        Until(() => !GameManager.BoosterActive, 400);

        float speed = Ball.speed;
        // The Space key starts a booster at once, and this one triples the current speed.
        Host.Run("key Space");
        Assert.Equal(3 * speed, Ball.speed, 3);
        int score = GameManager.Score;
        // While it lasts, a gate of the wrong colour still scores and does not pause the game.
        PassRow(matching: false);
        Assert.False(GameManager.GamePause);
        Assert.Equal(score + 1, GameManager.Score);
        // Speed comes back within 250 frames, but the trail effect stays on for up to 130 frames
        // more.
        Until(() => Ball.speed == speed, 250);
        Assert.True(Ball.boosterEffect.activeSelf);
        Until(() => !Ball.boosterEffect.activeSelf, 130);
        Assert.False(GameManager.BoosterActive);
    }

    [Fact]
    public void CoinsCountOnEveryCounterAndSurviveARestart()
    {
        Boot();
        Click("Play");
        while (Ahead("Coin").Length == 0) PassRow();
        // A Space booster is started before steering onto the coin.
        Host.Run("key Space");
        Obstacle coin = Ahead("Coin")[0];
        SteerTo(coin.transform.position.x);
        Until(() => StoreManager.GetCoins() > 0);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "CoinEffect(Clone)");
        string coins = StoreManager.GetCoins().ToString();
        // The run page counter shows the same total as StoreManager.
        Assert.Equal(coins, Child(Scenes.pages[1], "Coins").GetComponent<UnityEngine.UI.Text>().text);

        // Saving before the reboot keeps the coin total, which the menu counter then shows.
        PlayerPrefs.Save();
        Host.Boot();
        Frames(2);
        Assert.Equal(coins, Child(Scenes.pages[0], "Coins").GetComponent<UnityEngine.UI.Text>().text);
    }
}
