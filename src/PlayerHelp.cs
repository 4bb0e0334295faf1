using ColorTunnel;
using UnityEngine;

/// <summary>
/// The tutorial world's hint. The first gate passed ends the help level for good.
/// </summary>
public class PlayerHelp : MonoBehaviour
{
    [SerializeField]
    private GameObject hint;

    public void FinishHelp()
    {
        PlayerPrefs.SetInt(GameEnums.helpShowed, 1);
        PlayerPrefs.Save();
        GameManager.isHelpLevel = false;
        hint.SetActive(false);
    }
}
