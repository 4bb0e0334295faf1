/*
 * Moves the ball forward and checks the track ahead with two raycasts. A hit on an "AddTrigger"
 * collider within 5 units disables that trigger, so each fires once, and asks RollerCosterManager
 * to place the next tunnel. An obstacle within 0.5 units whose skinIndex differs from the ball's
 * ends the run. A matching obstacle is passed through. Both the skin materials and the pause flag
 * come from the manager singleton, so its Awake must run before Start here.
 */
using UnityEngine;

namespace ColorTunnel
{
    public class Roller_Player : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody playerBody;
        [SerializeField]
        private MeshRenderer
          _renderer;
        public int skinIndex;
        [SerializeField]
        public float speed;

        private void Start()
        {
            this.SetSkin();
        }

        public void SetSkin()
        {
            this._renderer.material = RollerCosterManager.Instance.ballMats[this.skinIndex];
        }

        private void Update()
        {
            if (RollerCosterManager.GamePause)
            {
                return;
            }
            // speed is in units per second along world z.
            this.transform.position += Vector3.forward * (this.speed * Time.deltaTime);
            RaycastHit hitInfo;
            if (Physics.Raycast(this.transform.position, this.transform.forward, out hitInfo, 5f) && hitInfo.collider.CompareTag("AddTrigger"))
            {
                hitInfo.collider.gameObject.SetActive(false);
                RollerCosterManager.Instance.AddNextTunnel();
            }
            RaycastHit hitInfo2;
            if (Physics.Raycast(this.transform.position, this.transform.forward, out hitInfo2, 0.5f) && hitInfo2.transform.CompareTag("Obstacle"))
            {
                if (hitInfo2.transform.GetComponent<Obstacle_Roller>().skinIndex != this.skinIndex)
                {
                    // Disabling the collider keeps the ray from hitting the obstacle again. The
                    // ball is then pushed back 8 units and the shared pause flag stops this Update
                    // and the manager's input.
                    hitInfo2.collider.enabled = false;
                    this.transform.position -= Vector3.forward * 8f;
                    RollerCosterManager.GamePause = true;
                    UIHandler.Instance.ShowPage(2, 1f);
                }
            }
        }
    }
}
