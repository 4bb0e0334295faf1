// Drives the game as the player program does: scenes booted through Host, frames, clicks and
// swipes, with what the scripts print captured. Each test starts from cleared PlayerPrefs.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ColorTunnel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.errors);
    }

    protected string Output => output.ToString();

    protected static void Boot(string scene = "0", bool tutorialSeen = true)
    {
        if (tutorialSeen) PlayerPrefs.SetInt(GameEnums.helpShowed, 1);
        Host.Boot(scene);
        Host.Frames(2);
    }

    protected static void Frames(int n) => Host.Frames(n);
    protected static void Click(string name) => Assert.True(Host.Click(name), name);
    protected static bool PageOn(int index) => Scenes.pages[index].activeSelf;
    protected static Button Button(string name) => Object.FindObjectsOfType<Button>().First(b => b.name == name);
    protected static ball Ball => Object.FindObjectOfType<ball>();
    protected static float Z(Component c) => c.transform.position.z;

    protected static GameObject Child(GameObject root, string name)
    {
        if (root.name == name) return root;
        for (int i = 0; i < root.transform.childCount; i++)
        {
            GameObject found = Child(root.transform.GetChild(i).gameObject, name);
            if (found) return found;
        }
        return null;
    }

    protected static void Until(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Engine.Frame();
        Assert.True(done(), "not reached in " + maxFrames + " frames");
    }

    protected static Obstacle[] Ahead(string tag) => Object.FindObjectsOfType<Obstacle>()
        .Where(o => o.CompareTag(tag) && o.GetComponent<Collider>().enabled && Z(o) > Z(Ball) + 1.5f).OrderBy(Z).ToArray();

    /// <summary>Swipes the ball, one lane a swipe, into the lane at x.</summary>
    protected static void SteerTo(float x)
    {
        FieldInfo track = typeof(RollerCosterManager).GetField("track", BindingFlags.Instance | BindingFlags.NonPublic);
        int lane = Mathf.RoundToInt(x / 1.5f) + 1;
        for (int now = (int)track.GetValue(GameManager.Instance); now != lane; now += Math.Sign(lane - now))
            Host.Swipe(lane > now ? 100 : -100);
    }

    /// <summary>Waits for the next row, steers into its gate of the ball's colour (or another) and runs into it.</summary>
    protected static Obstacle PassRow(bool matching = true)
    {
        Assert.False(GameManager.GamePause, "paused before a row");
        Until(() => Ahead("Obstacle").Length > 0);
        Obstacle gate = Ahead("Obstacle").Where(o => Z(o) == Z(Ahead("Obstacle")[0])).First(o => (o.skinIndex == Ball.skinIndex) == matching);
        SteerTo(gate.transform.position.x);
        float z = Z(gate);
        Until(() => Z(Ball) > z + 0.6f || GameManager.GamePause);
        return gate;
    }

    /// <summary>Runs into gates of another colour until one fails the run (a booster lets them pass).</summary>
    protected static void FailRow()
    {
        while (!GameManager.GamePause) PassRow(matching: false);
    }
}
