/*
 * Moves the camera after the player each frame and handles what it meets just ahead. The camera
 * moves toward the player's position plus an offset. Unless the game is paused, a short ray in
 * front of the camera checks whether the player has reached a booster, an obstacle or a coin. It
 * then changes the shared game state on GameManager and on the ball singleton: speed, skin, score
 * and pause. The booster branch calls back into SetOffsetZ through ball.Instance.camFollows.
 */
using ColorTunnel;
using UnityEngine;

public class CamFollowSimple : MonoBehaviour
{
    private Camera thisCam;
    public Transform player;
    public bool isLost;
    [SerializeField]
    private float distance;
    [SerializeField]
    public Vector3 offset;
    [SerializeField]
    private ball
      _playerController;

    private void Start()
    {
        this.thisCam = GetComponent<Camera>();
    }

    private void LateUpdate()
    {
        if (this.player == null)
        {
            return;
        }
        // The camera moves at most 1 unit per frame toward its target. This step runs before the
        // pause check, so the camera keeps following while the game is paused.
        this.transform.position = Vector3.MoveTowards(this.transform.position, this.player.position + this.offset, 1f);
        if (GameManager.GamePause)
        {
            return;
        }
        Debug.DrawRay(this.transform.position + Vector3.forward * 0.8f - Vector3.up * 0.35f, this.transform.forward * 0.2f, Color.red);
        // The ray starts 0.8 units ahead in world forward and 0.35 below the camera, and points
        // along the camera's own forward. It has the same origin and 0.2 length as the debug ray
        // above.
        Ray ray = new Ray(this.transform.position + Vector3.forward * 0.8f - Vector3.up * 0.35f, this.transform.forward);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, 0.2f))
        {
            Debug.Log(" ray hits " + hitInfo.transform.tag);
            // While a boost is running, booster hits are passed over, so oldSpeed keeps the
            // unboosted speed instead of the already doubled one.
            if (hitInfo.transform.CompareTag("Booster") && !GameManager.BoosterActive)
            {
                hitInfo.collider.GetComponent<Obstacle>().DespawnMe();
                ball.Instance.boosterEffect.SetActive(true);
                GameManager.BoosterActive = true;
                // The speed is saved before doubling so it can be restored later. For example, 5
                // becomes 10 and oldSpeed holds 5.
                ball.Instance.oldSpeed = ball.Instance.speed;
                ball.Instance.speed = ball.Instance.speed * 2f;
                ball.Instance.camFollows.SetOffsetZ(-1f);
            }
            if (hitInfo.transform.CompareTag("Obstacle"))
            {
                // An obstacle is passed if its skinIndex equals the ball's or a boost is active.
                // Any other obstacle hit ends the run through the else branch.
                if ((hitInfo.transform.GetComponent<Obstacle>() && hitInfo.transform.GetComponent<Obstacle>().skinIndex == ball.Instance.skinIndex) || GameManager.BoosterActive)
                {
                    GameManager.Instance.EmitEffect(GameManager.Instance.effect, hitInfo.transform.position + Vector3.up * 0.5f + Vector3.forward * 10f, hitInfo.transform.GetComponent<Obstacle>().skinIndex);
                    hitInfo.collider.GetComponent<Obstacle>().DespawnMe();
                    // Random.Range with ints excludes the upper bound, so the new skin is always a
                    // valid index into ballMats. It may repeat the current skin.
                    ball.Instance.skinIndex = Random.Range(0, GameManager.Instance.ballMats.Length);
                    ball.Instance.SetSkin();
                    GameManager.Score++;
                    if (GameManager.isHelpLevel)
                    {
                        Object.FindObjectOfType<PlayerHelp>().FinishHelp();
                    }
                    // The int Random.Range(0, 2) picks clip 0 or 1. Clip 2 is the fail sound used
                    // below.
                    SoundManager.obj.PlaySource2Clip(Random.Range(0, 2), 0f);
                    if (ChallangesHandler.instance && GameManager.isChallengeMode)
                    {
                        ChallangesHandler.instance.ChallengeCheck(hitInfo.transform.GetComponent<Obstacle>().skinIndex);
                    }
                }
                else
                {
                    // The collider is disabled first so the same obstacle cannot be hit again by
                    // later rays. The camera then steps back 3 units and the game pauses.
                    hitInfo.collider.enabled = false;
                    this.transform.position -= Vector3.forward * 3f;
                    GameManager.GamePause = true;
                    UIHandler.Instance.Fail();
                    GameManager.SetCamOffset(1f, 0.3f);
                    SoundManager.obj.PlaySource2Clip(2, 0f);
                }
            }
            // A coin is only collected if it carries an Obstacle component, because DespawnMe
            // lives there.
            if (hitInfo.transform.CompareTag("Coin") && hitInfo.collider.GetComponent<Obstacle>())
            {
                hitInfo.collider.GetComponent<Obstacle>().DespawnMe();
                GameManager.Instance.EmitEffect(GameManager.Instance.effect2, hitInfo.transform.position + Vector3.up * 0.5f + Vector3.forward * 10f, 0);
                StoreManager.AddCoins(1, false);
            }
        }
    }

    /// <summary>
    /// Changes only the z of the follow offset. The booster branch above sets it to -1.
    /// </summary>
    public void SetOffsetZ(float val)
    {
        this.offset.z = val;
    }
}
