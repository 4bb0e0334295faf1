/*
 * Scrolls the assigned material's texture vertically each frame, at a rate of speed per second
 * whatever the frame rate.
 */
using UnityEngine;

public class BoosterAnim : MonoBehaviour
{
    [SerializeField]
    private Material
      curveMat;
    [SerializeField]
    private float speed;

    private float tileVal;

    private void Start()
    {
    }

    private void Update()
    {
        // The offset grows without bound. Because the material is a serialized asset reference,
        // every renderer using it scrolls together.
        this.tileVal += Time.deltaTime * this.speed;
        this.curveMat.mainTextureOffset = new Vector2(0f, this.tileVal);
    }
}
