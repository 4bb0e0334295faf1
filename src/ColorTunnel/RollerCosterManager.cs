/*
 * Runs a tunnel-runner mode that swaps the player between three tracks with horizontal swipes. It
 * also recycles a fixed pool of tunnel sets ahead of the player and bends the tunnel shader toward
 * a random target. Awake publishes the singleton, which Roller_Player reads for materials and
 * AddNextTunnel. Start places three tunnels ahead, and each later call moves the next pooled set
 * further down the z axis. The static GamePause flag is shared with Roller_Player and stops input
 * here and movement there.
 */
using UnityEngine;
using DG.Tweening;

namespace ColorTunnel
{
    public class RollerCosterManager : MonoBehaviour
    {
        [SerializeField]
        public Transform[] tunnelSets;
        [SerializeField]
        public Transform[] trackPositions;
        [SerializeField]
        private Material
          curveMat;
        [SerializeField]
        private Material
          ballMat;
        [SerializeField]
        public Material[] ballMats;
        [SerializeField]
        private ParticleSystem effect;
        public int currentSetIndex;
        public static bool GamePause;
        public static bool isHelpLevel;
        public static bool isChallengeMode;
        [SerializeField]
        private Transform
          MainObject;
        [SerializeField]
        private Transform
          _player;

        private Vector3 startPos;

        private Vector3 dragDiff;

        private bool isMouseDowned;

        private float dragDistance;

        /// <summary>
        /// The current track index, from 0 to 2. It starts at 1, the middle track, and indexes both
        /// trackPositions and angles.
        /// </summary>
        private int track = 1;

        /// <summary>
        /// The tilt for each track: -20°, 0° or 20° around z, so the side tracks lean toward the
        /// centre.
        /// </summary>
        private Vector3[] angles = new Vector3[3]
        {
      Vector3.forward * -20f,
      Vector3.zero,
      Vector3.forward * 20f
        };

        private int loopIndex;

        /// <summary>
        /// The _QOffset value the shader bend drifts toward. It is drawn fresh on every
        /// AddNextTunnel.
        /// </summary>
        private Vector4 targetVector;
        [SerializeField]
        private float tunnelCurve;
        [SerializeField]
        private float maxCurve;

        public static RollerCosterManager Instance = null;

        private static int score;

        public static int Score
        {
            get
            {
                return RollerCosterManager.score;
            }
            set
            {
                RollerCosterManager.score = value;
                // Every assignment also refreshes UI text field 5.
                UIHandler.Instance.textfields[5].text = RollerCosterManager.score.ToString();
            }
        }

        private void Awake()
        {
            RollerCosterManager.Instance = this;
        }

        private void Start()
        {
            // Three calls with currentSetIndex starting at 0 give this result with three sets: set
            // 1 moves to z 35.5, set 2 to z 71, and set 0 to z 106.5.
            this.targetVector = new Vector4(Random.Range(-this.tunnelCurve, this.tunnelCurve), Random.Range(-this.tunnelCurve, this.tunnelCurve), 0f, 0f);
            this.AddNextTunnel();
            this.AddNextTunnel();
            this.AddNextTunnel();
        }

        private void Update()
        {
            if (RollerCosterManager.GamePause)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                this.startPos = Input.mousePosition;
                this.isMouseDowned = true;
            }
            if (Input.GetMouseButtonUp(0))
            {
                this.dragDistance = Vector3.Distance(this.startPos, Input.mousePosition);
                // dragDiff is only taken when the press started while unpaused. A release with no
                // recorded press leaves it zero, so no track change happens.
                if (this.isMouseDowned)
                {
                    this.dragDiff = this.startPos - Input.mousePosition;
                }
                this.startPos = Vector3.zero;
                this.isMouseDowned = false;
                // dragDiff is start minus end, so a negative x means the finger moved right by
                // more than 5 pixels, which moves to the next track.
                if (this.dragDiff.x < -5f)
                {
                    this.track++;
                    // The clamp keeps the index in 0–2. A swipe right on track 2 re-issues tweens
                    // to the same spot.
                    this.track = Mathf.Clamp(this.track, 0, 2);
                    this._player.DOMoveX(this.trackPositions[this.track].position.x, 1f);
                    this._player.DOMoveY(this.trackPositions[this.track].position.y, 1f);
                    this._player.DORotate(this.angles[this.track], 1f);
                }
                else if (this.dragDiff.x > 5f)
                {
                    this.track--;
                    this.track = Mathf.Clamp(this.track, 0, 2);
                    this._player.DOMoveX(this.trackPositions[this.track].position.x, 1f);
                    this._player.DOMoveY(this.trackPositions[this.track].position.y, 1f);
                    this._player.DORotate(this.angles[this.track], 1f);
                }
            }
            // The drag is cleared every frame, so one release moves the player at most once.
            this.dragDiff = Vector3.zero;
            Vector4 offset = this.curveMat.GetVector("_QOffset");
            // The lerp factor of 0.5 × deltaTime eases the bend toward the target instead of
            // snapping to it.
            this.curveMat.SetVector("_QOffset", Vector4.Lerp(offset, this.targetVector, Time.deltaTime * 0.5f));
            // Each ball material receives the value lerped from curveMat's offset, so the balls
            // bend with the tunnel.
            foreach (Material mat in this.ballMats)
            {
                mat.SetVector("_QOffset", Vector4.Lerp(offset, this.targetVector, Time.deltaTime * 0.5f));
            }
        }

        public void AddNextTunnel()
        {
            // The pool index cycles: with three sets it goes 0→1→2→0.
            if (this.currentSetIndex < this.tunnelSets.Length - 1)
            {
                this.currentSetIndex++;
            }
            else
            {
                this.currentSetIndex = 0;
            }
            this.loopIndex++;
            // Each placement is 35.5 units beyond the last, whichever pooled set is reused.
            this.tunnelSets[this.currentSetIndex].transform.position = Vector3.forward * (this.loopIndex * 35.5f);
            this.tunnelSets[this.currentSetIndex].GetComponent<ObstacleHandler>().InitTunnel();
            // The new target is drawn before tunnelCurve grows, so it uses the previous range. The
            // range then widens by 2 per tunnel, capped at maxCurve.
            this.targetVector = new Vector4(Random.Range(-this.tunnelCurve, this.tunnelCurve), Random.Range(-this.tunnelCurve, this.tunnelCurve), 0f, 0f);
            this.tunnelCurve += 2f;
            this.tunnelCurve = Mathf.Clamp(this.tunnelCurve, 0f, this.maxCurve);
        }

        public void EmitEffect(Vector3 pos)
        {
            // The effect is parented to the main camera and set 0.2 units down and 0.8 forward
            // from it. It is destroyed after 2 seconds.
            ParticleSystem
            particleSystem = Object.Instantiate(this.effect, Camera.main.transform);
            particleSystem.transform.localPosition = Vector3.zero;
            particleSystem.transform.position -= Vector3.up * 0.2f;
            particleSystem.transform.position += Vector3.forward * 0.8f;
            Object.Destroy(particleSystem.gameObject, 2f);
        }

        /// <summary>
        /// Resumes play by clearing the shared pause flag, then switches the UI to page 1 and
        /// cancels its timer.
        /// </summary>
        public void WatchToContinue()
        {
            RollerCosterManager.GamePause = false;
            UIHandler.Instance.ShowPage(1);
            UIHandler.Instance.cancelTimer();
        }
    }
}
