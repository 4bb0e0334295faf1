using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily bonus popup: UIHandler opens it, its claim button takes the bonus and closes it.
/// </summary>
public class DailyBonus_BM : MonoBehaviour
{
    public static DailyBonus_BM Instance;
    public static bool dailyBonusOpened;

    [SerializeField]
    public Text rewardTxt;
    [SerializeField]
    private GameObject popup;

    void Awake()
    {
        Instance = this;
    }

    public void Open()
    {
        dailyBonusOpened = true;
        popup.SetActive(true);
    }

    public void Claim()
    {
        DailyBonus.Claim();
        popup.SetActive(false);
    }
}
