/*
 * Keeps one body segment a fixed gap behind its parent, which is the head or the previous segment.
 * It also copies the parent's rotation, so a chain of these trails the SnakeControler head.
 */
using UnityEngine;

public class SnakeShell : MonoBehaviour
{
    [SerializeField]
    public Transform
      parent;
    [SerializeField]
    private float gap;
    [SerializeField]
    private float smooth;
    [SerializeField]
    private bool needSmooth;

    private void Start()
    {
        this.transform.position = this.parent.position;
        // The shell starts gap units below its parent.
        this.transform.position = this.parent.position - Vector3.up * this.gap;
    }

    private Vector3 direction;

    private void Update()
    {
        // direction points from this shell toward the parent. If the two positions coincide,
        // Vector3.Normalize returns zero and the shell lands on the parent.
        this.direction = -Vector3.Normalize(this.transform.position - this.parent.position);
        if (!this.needSmooth)
        {
            this.transform.position = this.parent.position - this.direction * this.gap;
        }
        else
        {
            // Smoothing lerps toward the spot at gap distance by deltaTime × smooth per frame, so
            // the gap can stretch while catching up.
            this.transform.position = Vector3.Lerp(this.transform.position, this.parent.position - this.direction * this.gap, Time.deltaTime * this.smooth);
        }
        this.transform.eulerAngles = this.parent.eulerAngles;
    }
}
