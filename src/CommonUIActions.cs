/*
 * Passes a UI event straight on to AdManager's more-games display.
 */
using UnityEngine;

public class CommonUIActions : MonoBehaviour
{

    public void ShowMoreGames()
    {
        AdManager.instance.ShowLCMoreGames();
    }
}
