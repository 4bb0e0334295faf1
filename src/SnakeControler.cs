/*
 * Drives a snake head in the XY plane and builds its body. Start creates totalShells SnakeShell
 * copies at the head's position and links each to the one before it, the first to the head. That
 * way each segment follows its predecessor. Every frame the head moves along direction. Arrow keys
 * set one of four headings, and a mouse swipe sets any heading. The head is then rotated so its x
 * axis points along the heading.
 */
using UnityEngine;

public class SnakeControler : MonoBehaviour
{
    [SerializeField]
    private GameObject
      snakeShell;
    [SerializeField]
    private int totalShells;
    private Vector3 targRotation;
    [SerializeField]
    private float speed;

    private Vector3 startPoint;

    private Vector3 drag;

    private void Start()
    {
        GameObject previousShell = null;
        for (int i = 0; i < this.totalShells; i++)
        {
            // Shells are instantiated unparented, so following is done only through the
            // SnakeShell.parent link.
            GameObject shell = Object.Instantiate(this.snakeShell, this.transform.position, Quaternion.identity);
            if (i == 0)
            {
                shell.GetComponent<SnakeShell>().parent = this.transform;
            }
            else
            {
                shell.GetComponent<SnakeShell>().parent = previousShell.transform;
            }
            previousShell = shell;
        }
        // The heading starts as the head's local up.
        this.direction = this.transform.up;
    }

    private Vector3 direction;
    [SerializeField]
    private bool needMotion = true;

    private void Update()
    {
        // With needMotion off, both movement and input are skipped.
        if (!this.needMotion)
        {
            return;
        }
        // The step is speed units per frame, not per second, because deltaTime is not applied.
        this.transform.position += this.direction * this.speed;
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            this.targRotation = Vector3.zero;
            // Each arrow key rotates up around z. 0° gives up, 90° gives left (-1, 0), 180° gives
            // down and 270° gives right (1, 0).
            this.direction = Quaternion.Euler(this.targRotation) * Vector3.up;
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            this.targRotation = Vector3.forward * 180f;
            this.direction = Quaternion.Euler(this.targRotation) * Vector3.up;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            this.targRotation = Vector3.forward * 270f;
            this.direction = Quaternion.Euler(this.targRotation) * Vector3.up;
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            this.targRotation = Vector3.forward * 90f;
            this.direction = Quaternion.Euler(this.targRotation) * Vector3.up;
        }
        if (Input.GetMouseButtonDown(0))
        {
            this.startPoint = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            this.drag = Vector3.zero;
            this.drag = this.startPoint - Input.mousePosition;
            Debug.Log(" drag " + this.drag.normalized);
            this.startPoint = Vector3.zero;
            // The heading is the swipe direction (end minus start). A release without movement
            // keeps the heading.
            if (this.drag.magnitude > 0f)
                this.direction = -this.drag.normalized;
        }
        // Rad2Deg converts radians to degrees. For example, heading (0, 1) gives 90° around z.
        float angle = Mathf.Atan2(this.direction.y, this.direction.x) * Mathf.Rad2Deg;
        // Rotating about z by this angle points the head's local x axis along the heading.
        this.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    private void OnMouseDrag()
    {
        Debug.Log(" dadad ");
    }
}
