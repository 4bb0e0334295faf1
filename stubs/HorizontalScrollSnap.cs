// Stand-in for the UI-extensions HorizontalScrollSnap: its children are the pages; a horizontal
// drag while it is active turns one page.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        Vector3 pressed;

        public int CurrentPage { get; private set; }

        public void GoToScreen(int screenIndex) => CurrentPage = Mathf.Clamp(screenIndex, 0, transform.childCount - 1);

        void Update()
        {
            if (Input.GetMouseButtonDown(0)) pressed = Input.mousePosition;
            if (!Input.GetMouseButtonUp(0)) return;
            float dx = Input.mousePosition.x - pressed.x;
            if (dx < -5) GoToScreen(CurrentPage + 1);
            else if (dx > 5) GoToScreen(CurrentPage - 1);
        }
    }
}
