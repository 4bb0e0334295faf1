using UnityEngine;

namespace ColorTunnel
{
    /// <summary>
    /// A pooled gate, booster or coin of a tunnel set.
    /// </summary>
    public class Obstacle : MonoBehaviour
    {
        [SerializeField]
        MeshRenderer _renderer;

        /// <summary>
        /// The PoolsHandler pool this object is spawned from and returns to (1-6).
        /// </summary>
        [SerializeField]
        int poolId;

        public int skinIndex = 0;

        void OnEnable()
        {
            // A failed gate's collider was switched off; it is whole again when reused.
            GetComponent<Collider>().enabled = true;
        }

        public void SetupSkin(int index)
        {
            this.skinIndex = index;
            _renderer.material = GameManager.Instance.ballMats[index];
        }

        public void DespawnMe()
        {
            PoolsHandler.Instance.Despawn(gameObject, poolId);
        }
    }
}
