/*
 * Moves the ball forward every frame, grows the tunnel as the ball nears trigger objects, and runs
 * a timed booster started with the space key. Update holds the whole loop. It stops while
 * GameManager.GamePause is set, advances the ball by speed, raycasts ahead to add tunnel and
 * speed, and then counts the booster down. Awake publishes the object through the static Instance.
 */
using UnityEngine;

namespace ColorTunnel
{
    public class ball : MonoBehaviour
    {
        [SerializeField] MeshRenderer _renderer;
        [SerializeField] public GameObject boosterEffect;
        [SerializeField] Rigidbody _rigidBody;
        public int skinIndex;
        public static ball Instance;

        [SerializeField]
        public float speed;
        [SerializeField]
        Rigidbody playerBody;

        [SerializeField]
        public CamFollowSimple camFollows;

        private float timer;

        [HideInInspector]
        public float oldSpeed;

        [SerializeField] bool collisionNeed = true;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            SetSkin();
            boosterEffect.SetActive(false);
        }

        public void SetSkin()
        {
            _renderer.material = GameManager.Instance.ballMats[skinIndex];
        }

        void OnTriggerEnter(Collider other)
        {
        }

        RaycastHit hit2 = new RaycastHit();

        // Update is called once per frame
        void Update()
        {
            if (GameManager.GamePause)
                return;


            // The shared GameManager.BoosterActive flag blocks a second boost until the countdown
            // clears it. The old speed is saved for restoring, so 10 becomes 30 during the boost.
            if (Input.GetKeyDown(KeyCode.Space) && !GameManager.BoosterActive)
            {
                boosterEffect.SetActive(true);
                GameManager.BoosterActive = true;
                oldSpeed = speed;
                speed *= 3;
                camFollows.SetOffsetZ(-1);
            }

            transform.position += Vector3.forward * (speed * Time.deltaTime);

            RaycastHit hit;
            hit = new RaycastHit();

            // A hit within 15 units on an AddTrigger object is disabled so it counts once, and
            // GameManager then adds the next tunnel.
            if (Physics.Raycast(transform.position, transform.forward, out hit, 15f) && hit.collider.CompareTag("AddTrigger"))
            {
                hit.collider.gameObject.SetActive(false);
                GameManager.Instance.AddNextTunnel();
                // Each trigger adds 0.13, and speed is capped at 25.
                speed += 0.13f;
                speed = Mathf.Clamp(speed, 0, 25);
            }
           

            Debug.DrawRay(this.transform.position, this.transform.forward * 0.2f, Color.red);

            // With collisionNeed off, the booster countdown below never runs.
            if (!collisionNeed)
                return;

        

            if(GameManager.BoosterActive)
            {
                // From 4 seconds on, speed and camera offset are restored. At 6 seconds the flag
                // and effect clear and the timer resets, which allows a new boost.
                timer += Time.deltaTime;
                if (timer > 4)
                {
                    speed = oldSpeed;
                    camFollows.SetOffsetZ(-0.8f);
                }

                if(timer > 6)
                {
                    GameManager.BoosterActive = false;
                    boosterEffect.SetActive(false);
                    timer = 0;
                }
            }
           
        }
    }
}
