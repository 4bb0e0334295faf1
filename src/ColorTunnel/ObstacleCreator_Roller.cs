/*
 * Spawns obstacles, periodic boosters and coin rows along the tunnel on a timer scaled by player
 * speed. While the game is not paused, each Update adds frame time until it reaches the delay. It
 * then places one prefab at a random tunnel pose and parents it here. Any Obstacle_Roller on it
 * gets a random skin.
 */
using UnityEngine;

namespace ColorTunnel {
    public class ObstacleCreator_Roller : MonoBehaviour {

        [SerializeField]
        Roller_Player _player;

        [SerializeField]
        GameObject obstacleRef;

        [SerializeField]
        GameObject boosterRef;


        [SerializeField]
        GameObject coinRef;

        public float interval = 0.0f;

        public float gap = 12.0f;

        public float delay = 0.5f;

        [SerializeField]
        Transform[] tunnelPoses;

        private int created;

        int boosterInterval = 40;

        GameObject obstacleToCreate;

        float playerRelativeDelay = 5.3f;

        void Start() {

            // Spawn spacing in time follows player speed, e.g. speed 10 gives 5.3 / 10 = 0.53
            // seconds between spawns.
            delay = playerRelativeDelay / _player.speed;

            this.obstacleToCreate = obstacleRef;
        }


        void Update() {

            if (GameManager.GamePause) {
                return;
            }

            interval += Time.deltaTime;

            if (interval >= delay) {

                // Every 40th spawn after the first (created 40, 80, …) is a booster instead of an
                // obstacle.
                if (created != 0 && created % boosterInterval == 0) {
                    this.obstacleToCreate = boosterRef;
                }
                else {
                    this.obstacleToCreate = obstacleRef;
                }

                int tunelPosIndex = Random.Range(0, tunnelPoses.Length);

                var obstacle = Instantiate(this.obstacleToCreate, tunnelPoses[tunelPosIndex].position + Vector3.forward * 30, tunnelPoses[tunelPosIndex].rotation);

                // The double negative adds created * gap forward, so with the default gap spawn n
                // sits 30 + 12n units ahead of its pose.
                obstacle.transform.position -= Vector3.forward * (created * - this.gap);
                obstacle.transform.SetParent(this.transform);

                if (obstacle.GetComponent<Obstacle_Roller>()) {
                    obstacle.GetComponent<Obstacle_Roller>().SetupSkin();
                }

                created++;
                interval = 0.0f;
                delay = playerRelativeDelay / _player.speed;

                // After every fifth spawn, nine coins trail it: with gap 12 they start 3.24 units
                // ahead and step 0.84 units, ending 9.96 ahead.
                if (created % 5 == 0) {

                    for (int i = 1; i < 10; i++) {

                        var coin = Instantiate(this.coinRef, obstacle.transform.position, obstacle.transform.rotation);
                        coin.transform.position += Vector3.forward * (this.gap * 0.2f);
                        coin.transform.position += Vector3.forward * (i * (this.gap * 0.07f));

                        coin.transform.SetParent(this.transform);
                    }

                }

            }

        }

    }

}
