using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    [SerializeField]
    float duration = 5;

    // Use this for initialization
    void Start()
    {
        // Removes this object duration seconds after it starts.
        Destroy(gameObject, duration);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
