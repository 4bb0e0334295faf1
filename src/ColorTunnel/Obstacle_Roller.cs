/*
 * Gives an obstacle a random material from the shared RollerCosterManager ballMats list when the
 * spawner calls SetupSkin after instantiating it.
 */
using UnityEngine;

namespace ColorTunnel {
    public class Obstacle_Roller : MonoBehaviour {

        [SerializeField]
        MeshRenderer _renderer;


        public int skinIndex = 0;

        void Start() {

        }

        public void SetupSkin() {
            this.skinIndex = Random.Range(0, RollerCosterManager.Instance.ballMats.Length);
            _renderer.material = RollerCosterManager.Instance.ballMats[this.skinIndex];
        }

    }
}
