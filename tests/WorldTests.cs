/*
 * Checks the Roller scene, the snake scene and the object pools by driving input and frames and
 * then reading positions, materials and spawned children. Long waits go through RollUntil, which
 * takes the continue each time page 2 appears. Because of that, runs of up to 6000 frames can
 * reach late spawns without stopping at a fail.
 */
using System;
using System.Linq;
using ColorTunnel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : Play
{
    /// <summary>Runs the roller on, taking the continue each time it fails.</summary>
    static void RollUntil(Func<bool> done) => Until(() =>
    {
        if (PageOn(2)) Host.Click("Continue");
        return done();
    }, 6000);

    [Fact]
    public void RollerSpawnsColouredObstaclesChangesLanesAndFails()
    {
        Boot();
        Click("Roller");
        Frames(2);
        // The Roller button loads the Roller scene straight onto the run page.
        Assert.Equal("Roller", SceneManager.GetActiveScene().name);
        Assert.True(PageOn(1));
        Roller_Player roller = Object.FindObjectOfType<Roller_Player>();
        Transform spawned = Object.FindObjectOfType<ObstacleCreator_Roller>().transform;
        float z = Z(roller);
        Frames(60);
        // The roller moves forward 10 units every 60 frames.
        Assert.Equal(z + 10, Z(roller), 1);

        // The first spawn places five obstacles and nine coins under the creator.
        Until(() => spawned.GetComponentsInChildren<Obstacle_Roller>().Length == 5, 200);
        Assert.Equal(9, spawned.GetComponentsInChildren<Collider>().Count(c => c.CompareTag("Coin")));
        Obstacle_Roller[] obstacles = spawned.GetComponentsInChildren<Obstacle_Roller>();
        // Each obstacle uses the ballMats entry for its skinIndex, and at least one differs from
        // the roller's colour so a fail can happen.
        Assert.All(obstacles, o => Assert.Same(GameManager.Instance.ballMats[o.skinIndex], o.GetComponent<MeshRenderer>().material));
        Assert.Contains(obstacles, o => o.skinIndex != roller.skinIndex);

        float last = 0;
        Until(() =>
        {
            // last keeps the z of the final unpaused frame.
            if (!GameManager.GamePause) last = Z(roller);
            return GameManager.GamePause;
        });
        // On the fail frame the roller moves one more step and is pushed back 8. From last 20 it
        // ends at 20 + 0.1667 - 8 = 12.1667.
        Assert.Equal(last + 10f / 60 - 8, Z(roller), 2);
        Frames(61);
        Assert.True(PageOn(2));
        Click("Continue");
        Assert.False(GameManager.GamePause);
        Assert.True(PageOn(1));
        Host.Swipe(100);
        Frames(60);
        Assert.Equal(1.5f, roller.transform.position.x, 2);
        Assert.Equal(20f, roller.transform.eulerAngles.z, 1);

        RollUntil(() => GameManager.Instance.tunnelSets.Max(s => s.position.z) > 106.5f);
        // RollUntil keeps the roller alive until 41 non-coin spawns exist.
        RollUntil(() => spawned.GetComponentsInChildren<Collider>().Count(c => !c.CompareTag("Coin")) == 41);
        Collider[] spawns = spawned.GetComponentsInChildren<Collider>().Where(c => !c.CompareTag("Coin")).ToArray();
        Assert.Single(spawns, c => c.CompareTag("Booster"));
        // Among those 41, the 41st (index 40) is the only booster.
        Assert.True(spawns[40].CompareTag("Booster"));
    }

    [Fact]
    public void SnakeHeadTurnsOnSwipesAndKeysWithShellsFollowing()
    {
        // Boot("2") opens the snake scene with five shells.
        Boot("2");
        Transform head = Object.FindObjectOfType<SnakeControler>().transform;
        SnakeShell[] shells = Object.FindObjectsOfType<SnakeShell>();
        Assert.Equal(5, shells.Length);
        Vector3 start = head.position;
        Frames(10);
        // The head rises 0.5 over the first 10 frames.
        Assert.Equal(start.y + 0.5f, head.position.y, 3);
        for (int i = 0; i < shells.Length; i++)
        {
            // The shells form a chain, each one parented to the one before it and the first to the
            // head, all 0.5 apart.
            Assert.Same(i == 0 ? head : shells[i - 1].transform, shells[i].parent);
            Assert.Equal(0.5f, Vector3.Distance(shells[i].transform.position, shells[i].parent.position), 3);
        }

        // Runs one input command and returns how far the head moved in the next frame.
        Vector3 Step(string command)
        {
            Host.Run(command);
            Vector3 from = head.position;
            Frames(1);
            return head.position - from;
        }
        // Every turn moves the head 0.05 per frame in the new direction, and "swipe 0 0" counts as
        // up.
        Assert.Equal(0.05f, Step("swipe 100 0").x, 3);
        Assert.Equal(-0.05f, Step("key LeftArrow").x, 3);
        Assert.Equal(-0.05f, Step("key DownArrow").y, 3);
        Assert.Equal(0.05f, Step("key RightArrow").x, 3);
        Assert.Equal(0.05f, Step("key UpArrow").y, 3);
        Assert.Equal(0.05f, Step("swipe 0 0").y, 3);
    }

    [Fact]
    public void PoolsRecycleGatesAndEffectsGoAway()
    {
        Boot();
        PoolsHandler pools = PoolsHandler.Instance;
        for (int id = 1; id <= 6; id++)
        {
            GameObject taken = pools.Spawn(Vector3.zero, Quaternion.identity, id);
            Assert.True(taken.activeSelf);
            // Pool ids 1 to 6 each hold ten objects under one parent, and a despawned object is
            // switched off.
            Assert.Equal(10, taken.transform.parent.childCount);
            pools.Despawn(taken, id);
            Assert.False(taken.activeSelf);
        }
        // Asking pool 6 for eleven objects returns eleven different ones and grows the pool to
        // eleven.
        GameObject[] coins = Enumerable.Range(0, 11).Select(i => pools.Spawn(Vector3.zero, Quaternion.identity, 6)).ToArray();
        Assert.Equal(11, coins.Distinct().Count());
        Assert.Equal(11, coins[0].transform.parent.childCount);
        Material booster = pools.Spawn(Vector3.zero, Quaternion.identity, 5).GetComponent<MeshRenderer>().material;
        float scroll = booster.mainTextureOffset.y;
        Frames(10);
        // The texture offset y of a pool 5 object keeps rising from frame to frame.
        Assert.True(booster.mainTextureOffset.y > scroll);

        Click("Play");
        Until(() => Ahead("Obstacle").Length > 0);
        Obstacle[] row = Ahead("Obstacle").Take(3).ToArray();
        PassRow();
        Frames(30);
        // The crossed row is despawned within 30 frames, while its gate effect lingers until frame
        // 61.
        Assert.All(row, g => Assert.False(g.gameObject.activeSelf));
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "GateEffect(Clone)");
        Frames(31);
        Assert.DoesNotContain(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "GateEffect(Clone)");
    }
}
