using UnityEngine;

namespace ColorTunnel
{
    /// <summary>
    /// One tunnel set. Each time the manager moves it ahead it returns its earlier spawns to their
    /// pools, re-arms its AddTrigger and, once a game is on, fills its rows from the pools.
    /// </summary>
    public class ObstacleHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject addTrigger;

        /// <summary>
        /// Distance of each row from the start of the set.
        /// </summary>
        [SerializeField]
        private float[] rows;

        [SerializeField]
        private int boosterInterval = 40;

        private int created;

        public void InitTunnel()
        {
            foreach (Obstacle obstacle in GetComponentsInChildren<Obstacle>())
            {
                obstacle.DespawnMe();
            }
            addTrigger.SetActive(true);
            if (GameManager.dummyPlay)
            {
                return;
            }
            Transform[] lanes = GameManager.Instance.trackPositions;
            int colours = GameManager.Instance.ballMats.Length;
            foreach (float z in rows)
            {
                int lane = Random.Range(0, lanes.Length);
                // Pools 1-4 hold gates, 5 boosters and 6 coins. A booster takes the place of a
                // whole row, never the first.
                if (created != 0 && created % boosterInterval == 0)
                {
                    Spawn(5, lanes[lane], z);
                }
                else
                {
                    // One gate per lane, each lane the next colour round.
                    int colour = Random.Range(0, colours);
                    for (int i = 0; i < lanes.Length; i++)
                    {
                        Spawn(Random.Range(1, 5), lanes[i], z).SetupSkin((colour + i) % colours);
                    }
                }
                created++;
                // A line of coins follows every fifth row.
                if (created % 5 == 0)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Spawn(6, lanes[lane], z + 2 + i);
                    }
                }
            }
        }

        Obstacle Spawn(int poolId, Transform lane, float z)
        {
            Vector3 pos = new Vector3(lane.position.x, lane.position.y, transform.position.z + z);
            GameObject spawned = PoolsHandler.Instance.Spawn(pos, lane.rotation, poolId);
            spawned.transform.SetParent(transform);
            return spawned.GetComponent<Obstacle>();
        }
    }
}
