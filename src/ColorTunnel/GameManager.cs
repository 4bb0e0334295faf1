using DG.Tweening;
using UnityEngine;

namespace ColorTunnel
{
    /// <summary>
    /// The tunnel manager of a world: RollerCosterManager's lanes, tunnel recycling and bend, plus
    /// the effects, colours, camera offset and tunnel skin that the tunnel game asks of it.
    /// </summary>
    public class GameManager : RollerCosterManager
    {
        public static bool BoosterActive;

        /// <summary>
        /// True while the world rolls behind the menu: tunnel sets refilled meanwhile stay empty.
        /// </summary>
        public static bool dummyPlay = true;

        public static new GameManager Instance
        {
            get
            {
                return RollerCosterManager.Instance as GameManager;
            }
        }

        [SerializeField]
        public ParticleSystem effect;
        [SerializeField]
        public ParticleSystem effect2;

        /// <summary>
        /// _colors[i] is the colour of ballMats[i].
        /// </summary>
        [SerializeField]
        public Color[] _colors;

        /// <summary>
        /// Tunnel texture for each skin, indexed by UIHandler.skinIndex.
        /// </summary>
        [SerializeField]
        private Texture[] tunnelSkins;

        public void EmitEffect(ParticleSystem prefab, Vector3 pos, int colour)
        {
            ParticleSystem particles = Object.Instantiate(prefab, pos, Quaternion.identity);
            particles.startColor = this._colors[colour];
            Object.Destroy(particles.gameObject, 2f);
        }

        /// <summary>
        /// Tweens the z of the main camera's follow offset, leaving x and y as they are.
        /// </summary>
        public static void SetCamOffset(float z, float duration)
        {
            CamFollowSimple follow = Camera.main.GetComponent<CamFollowSimple>();
            DOTween.To(() => follow.offset.z, follow.SetOffsetZ, z, duration);
        }

        public void SetTunnelsSkin()
        {
            foreach (Transform set in this.tunnelSets)
            {
                set.GetComponent<MeshRenderer>().material.mainTexture = this.tunnelSkins[UIHandler.skinIndex];
            }
        }
    }
}
