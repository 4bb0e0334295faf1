using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonSound : MonoBehaviour
{
    static UnityAction se;

    // Use this for initialization
    void Start()
    {
        // Each button plays clip 0 on click; SoundManager.obj must exist by then.
        GetComponent<Button>().onClick.AddListener(() =>
        {

            SoundManager.obj.PlaySource3Clip(0, 0, " no char sound");

        });

        
    }


    // Update is called once per frame
    void Update()
    {

    }

}
