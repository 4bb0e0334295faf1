/*
 * Drives the game's UI pages and the flow between the menu, play, continue prompt and retry
 * screens. Awake chooses which gameplay root to show from the saved help flag, and Start opens the
 * first page. ShowPage closes whatever page is visible before activating the requested one and
 * running that page's sound, camera and ad actions. Fail starts a countdown that Update displays:
 * Continue stops it, while running out opens the retry page, or reloads the scene in challenge
 * mode. Several counters are static so they keep their values across the scene reload done by
 * Retry.
 */
using System.Collections;
using System.Collections.Generic;
using ColorTunnel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UIHandler : MonoBehaviour
{
    [SerializeField]
    public GameObject ingameObj;
    [SerializeField]
    public GameObject helpIngame;
    [SerializeField]
    public GameObject challengeGameObj;
    public Text countdown;
    public Text levelTxt;
    /// <summary>
    /// Set in Awake to the latest UIHandler; Fail and the countdown call through it.
    /// </summary>
    public static UIHandler Instance = null;

    [SerializeField] private SoundManager _soundManager;

    [SerializeField]
    public GameObject[] giftButtons;

    [SerializeField]
    public GameObject[] giftButtonsChMode;
    [SerializeField]
    private Button challengeBtn;

    [SerializeField]
    private Button avatarBtn;

    [SerializeField]
    private int StartPageIndex;

    [SerializeField]
    private GameObject[] pages;
    [SerializeField]
    public Text[] textfields;
    [SerializeField]
    private Image failtimer;

    [SerializeField]
    private Text timerTxt;

    /// <summary>
    /// Continues used in this run. Fail offers the continue prompt only while this is below 3,
    /// VideoContinue adds one per granted continue, and showing page 0 resets it.
    /// </summary>
    public int totalContinues = 0;
    /// <summary>
    /// Static, so it keeps counting across scene reloads; ShowRetryPage adds one each time the
    /// retry page opens, and page 4 passes the total to the ad manager.
    /// </summary>
    public static int totalFails = 0;

    private bool startTimer;

    [SerializeField]
    private Button continueBtn;

    public static int _giftIndex = 0;

    [SerializeField]
    private GameObject coinEffect;
    [SerializeField]
    private GameObject _coin;
    [SerializeField]
    private GameObject coinStatus;


    public static int totalRetrys = 0;

    [SerializeField] public HorizontalScrollSnap scrollRef;

    /// <summary>
    /// Static screen index for the skin scroller; gotolastUpgrade scrolls to it, or to screen 2
    /// when it is 0.
    /// </summary>
    public static int skinIndex = 0;

    /// <summary>
    /// Seconds left on the continue countdown. Update lets it run down to -2 before timing out, and
    /// cancelTimer puts it back to 7.
    /// </summary>
    private float timerVal = 7f;

    public static ColorTunnel.GameManager _Manager;

    [SerializeField] private GameObject sounOn;
    [SerializeField] private GameObject soundOff;

    void Awake()
    {

        Instance = this;

        // Both gameplay roots start hidden and exactly one is re-enabled below: the help root
        // while the tutorial pref is still 0 (a missing pref counts as 0), otherwise the normal
        // root.
        ingameObj.SetActive(false);
        helpIngame.SetActive(false);
        challengeGameObj.SetActive(false);
        CheckSoundBtn();

        if (PlayerPrefs.GetInt(GameEnums.helpShowed, 0) == 0)
            GameManager.isHelpLevel = true;

        if (GameManager.isHelpLevel)
            helpIngame.SetActive(true);
        else ingameObj.SetActive(true);



    }

    void Start()
    {
        // Challenge mode opens page 3 whatever the serialized start page is; a start page of 1
        // begins play right away.
        if (GameManager.isChallengeMode)
            StartPageIndex = 3;

        ShowPage(StartPageIndex);

        if (StartPageIndex == 1)
            StartGame();


        // The daily bonus popup opens after one second, only when coins are due and it has not
        // been opened yet; its reward text shows the same coin count.
        if (DailyBonus.CheckDailyCoins() > 0 && !DailyBonus_BM.dailyBonusOpened)
        {
            DailyBonus_BM.Instance.Invoke("Open", 1f);
            DailyBonus_BM.Instance.rewardTxt.text = string.Empty + DailyBonus.CheckDailyCoins();
        }

        countdown.enabled = false;
        Invoke("gotolastUpgrade", 0.2f);
        ColorTunnel.GameManager.SetCamOffset(1f, 0.3f);

        Application.targetFrameRate = 200;


    }

    /// <summary>
    /// Example: skinIndex 4 scrolls the picker to screen 4, and skinIndex 0 scrolls it to screen 2.
    /// </summary>
    void gotolastUpgrade()
    {
        Debug.Log("--goto upgrade " + skinIndex);
        if (skinIndex > 0)
            scrollRef.GoToScreen(skinIndex);
        else scrollRef.GoToScreen(2);
    }

    /// <summary>
    /// Two overloads: calls with one argument bind to the other one, and calls with a delay, such
    /// as Fail's ShowPage(2, 1), bind to this one; both run ShowPageFun.
    /// </summary>
    public void ShowPage(int index, float delay = 0)
    {
        StartCoroutine(ShowPageFun(index, delay));
    }

    public void ShowPage(int index)
    {
        StartCoroutine(ShowPageFun(index));
    }

    /// <summary>
    /// Waits _delay seconds, then closes every active page and activates pages[index]. A page with
    /// a UIBase is handed to TweenOutAllElements, and any other page is deactivated directly. The
    /// index then picks extra work: 0 clears help and challenge mode, resets continues and sets
    /// button access; 1 and 3 report InGame to the ad manager; 2 reports PreLF; 4 and 5 report LC
    /// and show more games; 8 only moves the camera.
    /// </summary>
    IEnumerator ShowPageFun(int index, float _delay = 0)
    {
        yield return new WaitForSeconds(_delay);

        foreach (GameObject obj in pages)
        {
            if (obj.activeSelf)
            {
                if (obj.GetComponent<UIBase>())
                    obj.GetComponent<UIBase>().TweenOutAllElements();
                else
                    obj.SetActive(false);
            }



        }

        pages[index].SetActive(true);
        Debug.Log("page Index " + index);



        if (AdManager.instance)
            AdManager.instance.HideLCMoreGames();

        if (index == 0)
        {

            _soundManager.PlayBgOf(0);
            GameManager.isHelpLevel = false;
            GameManager.isChallengeMode = false;


            totalContinues = 0;
            ColorTunnel.GameManager.SetCamOffset(1f, 0.3f);

            // Until the tutorial has been marked as shown, the challenge and avatar buttons stay
            // disabled on this page.
            if (PlayerPrefs.GetInt(GameEnums.helpShowed, 0) == 0)
            {
                challengeBtn.interactable = false;
                avatarBtn.interactable = false;

            }

            else
            {
                challengeBtn.interactable = true;
                avatarBtn.interactable = true;
            }

            GameManager.dummyPlay = true;

            if (AdManager.instance)
                AdManager.instance.RunActions(AdManager.PageType.Menu, 1, 0);
        }

        else if (index == 1)
        {
            _soundManager.PlayBgOf(1);
            if (AdManager.instance)
                AdManager.instance.RunActions(AdManager.PageType.InGame, 1, 0);
        }

        else if (index == 4)
        {
            _soundManager.PlayBgOf(2, false);
            if (AdManager.instance)
                AdManager.instance.ShowLCMoreGames();
            // Passes totalFails and the saved best score; page 5 passes the unlocked challenge
            // count minus one instead.
            if (AdManager.instance)
                AdManager.instance.RunActions(AdManager.PageType.LC, totalFails, PlayerPrefs.GetInt(GameEnums.bestScore));
        }

        else if (index == 2)
        {
            if (AdManager.instance)
                AdManager.instance.RunActions(AdManager.PageType.PreLF, 1, 0);
        }

        else if (index == 3)
        {
            if (AdManager.instance)
                AdManager.instance.RunActions(AdManager.PageType.InGame, 1, 0);
        }

        else if (index == 5)
        {
            if (AdManager.instance)
                AdManager.instance.RunActions(AdManager.PageType.LC, ChallangesHandler.unlockedChallenges - 1, 0);
            if (AdManager.instance)
                AdManager.instance.ShowLCMoreGames();
        }

        else if (index == 8)
        {
            ColorTunnel.GameManager.SetCamOffset(-.53f, 0.15f);
        }




    }

    /// <summary>
    /// With fewer than 3 continues used, this starts the countdown and opens the continue page
    /// after one second; otherwise the retry page opens after one second and the timer stays off.
    /// Example: totalContinues 2 gives the continue page, and 3 goes straight to retry.
    /// </summary>
    public void Fail()
    {
        Debug.Log("Fail " + GameManager.Score + "  " + GameManager.isHelpLevel);
        startTimer = totalContinues < 3;
        ShowScores();


        _soundManager.PauseBgOf(0);

        if (totalContinues < 3)
            Instance.ShowPage(2, 1);
        else
            StartCoroutine(ShowRetryPage(1));
    }

    /// <summary>
    /// Writes the score to two fields and raises the saved best when it is beaten: a score of 12
    /// over a best of 10 saves 12, and the best field then reads 12. textfields needs at least six
    /// entries, since indexes 2 to 5 are used here and in ShowScoreIngame.
    /// </summary>
    public void ShowScores()
    {
        textfields[2].text = "" + GameManager.Score;
        textfields[4].text = "" + GameManager.Score;

        if (GameManager.Score > PlayerPrefs.GetInt(GameEnums.bestScore))
            PlayerPrefs.SetInt(GameEnums.bestScore, GameManager.Score);

        textfields[3].text = "BEST SCORE : " + PlayerPrefs.GetInt(GameEnums.bestScore);
    }


    /// <summary>
    /// Stops the countdown and restores its full 7 seconds.
    /// </summary>
    public void cancelTimer()
    {
        startTimer = false;
        timerVal = 7f;
    }


    // Update is called once per frame
    void Update()
    {
        if (startTimer)
        {
            // fillAmount divides by 5 while the timer starts at 7; Unity clamps fillAmount to
            // 0..1, so the ring stays full for the first two seconds. Example: timerVal 2.6 gives
            // a fill of 0.52 and the text 3.
            timerVal -= Time.deltaTime;
            failtimer.fillAmount = timerVal / 5;
            int currVal = Mathf.RoundToInt(timerVal);
            currVal = Mathf.Clamp(currVal, 0, 10);
            timerTxt.text = currVal.ToString();

            // At zero the continue button is disabled, but the countdown runs two more seconds, to
            // -2, before the timeout branch below runs.
            if (timerVal <= 0f)
            {
                continueBtn.interactable = false;
            }


            if (timerVal <= -2)
            {
                startTimer = false;
                // Cancels any pending Invoke of Fail on this handler; in challenge mode the
                // timeout reloads the scene instead of opening the retry page.
                Instance.CancelInvoke("Fail");
                if (!GameManager.isChallengeMode)
                    StartCoroutine(ShowRetryPage(0));
                else Retry();

            }
        }
    }

    /// <summary>
    /// Waits val seconds, counts the fail and opens page 4; Fail passes 1 and the countdown timeout
    /// passes 0.
    /// </summary>
    IEnumerator ShowRetryPage(int val)
    {
        yield return new WaitForSeconds(val);
        totalFails++;
        ShowPage(4);
    }

    public void Continue()
    {
        // Stops the countdown without resetting timerVal and cancels any pending Invoke of Fail.
        startTimer = false;
        Instance.CancelInvoke("Fail");
    }

    /// <summary>
    /// Gifts ..
    /// </summary>

    public void ShowGiftButton(int val)
    {
        // Shows only the gift button at val, and an index past the end hides them all. Example:
        // with three buttons, 1 shows the second one and 3 hides every one.
        if (val >= giftButtons.Length)
        {
            val = 0;
            foreach (GameObject obj in giftButtons)
            {
                obj.SetActive(false);
            }
            return;
        }

        foreach (GameObject obj in giftButtons)
        {
            obj.SetActive(false);
        }

        // The slot may be empty, so it is checked before activation.
        if (giftButtons[val])
            giftButtons[val].SetActive(true);
    }

    /// <summary>
    /// Applies the same rule as ShowGiftButton to the challenge-mode buttons.
    /// </summary>
    public void ShowGiftButtonChMode(int val)
    {
        if (val >= giftButtonsChMode.Length)
        {
            val = 0;
            foreach (GameObject obj in giftButtonsChMode)
            {
                obj.SetActive(false);
            }
            return;
        }

        foreach (GameObject obj in giftButtonsChMode)
        {
            obj.SetActive(false);
        }

        if (giftButtonsChMode[val])
            giftButtonsChMode[val].SetActive(true);
    }

    /// <summary>
    /// continue
    /// </summary>
    public void VideoContinue()
    {
        // With an ad manager, the continue is granted only if the reward callback reports success;
        // without one, it is granted at once. Each grant adds to totalContinues, which limits Fail
        // to three continue prompts per run, and resumes background 1.
        if (AdManager.instance)
        {
            AdManager.instance.ShowRewardVideoWithCallback(result =>
            {
                if (result)
                {
                    totalContinues += 1;
                    _Manager.WatchToContinue();

                    _soundManager.PlayBgOf(1);
                }
            });
        }

        else
        {
            totalContinues += 1;
            _Manager.WatchToContinue();

            _soundManager.PlayBgOf(1);
        }
    }

    /// <summary>
    /// Adds 50 coins and flies 15 coin objects. Each starts at trans and moves in 0.3 s to a random
    /// point between trans and the coin effect, inset by 1.5 on x and y. After a delay of i*0.1 +
    /// 0.5 s it then moves to coinStatusPos: coin 0 leaves at 0.5 s and coin 14 at 1.9 s, so each
    /// scatter move has finished before its second move starts.
    /// </summary>
    public void ClaimGift(Transform trans, Transform coinStatusPos)
    {
        StoreManager.AddCoins(50);
        coinEffect.SetActive(true);
        SoundManager.obj.PlaySource2Clip(0);

        for (int i = 0; i < 15; i++)
        {
            Vector3 tempV = trans.position;
            tempV.x = Random.Range(trans.position.x + 1.5f, coinEffect.transform.position.x - 1.5f);
            tempV.y = Random.Range(trans.position.y + 1.5f, coinEffect.transform.position.y - 1.5f);

            GameObject tempObj = Instantiate(_coin, trans);
            tempObj.transform.localScale = Vector3.one;
            tempObj.transform.position = trans.position;
            tempObj.transform.DOMove(tempV, .3f);
            tempObj.transform.DOMove(coinStatusPos.position, 0.3f).SetDelay(i * 0.1f + 0.5f);
        }
    }
    /// <summary>
    /// Reloads the current scene, so instance state such as totalContinues and timerVal starts
    /// fresh, while static counters such as totalRetrys and totalFails keep their values. LoadScene
    /// returns before the load completes, so the increment after it still runs.
    /// </summary>
    public void Retry()
    {
        Debug.Log(" isChallengeMode " + GameManager.isChallengeMode);
        startTimer = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        totalRetrys++;


    }

    /// <summary>
    /// Resets the score, opens page 1 and picks the gameplay root and its GameManager, checking
    /// help first, then challenge, then normal play. Only normal play applies the tunnel skin.
    /// Every branch unpauses the game and turns off dummyPlay, which showing page 0 turns back on.
    /// </summary>
    public void StartGame(bool needSkinSelect = true)
    {
        if (PlayerPrefs.GetInt(GameEnums.helpShowed, 0) == 0)
            GameManager.isHelpLevel = true;

        GameManager.Score = 0;
        ShowPage(1);

        Debug.Log("isHelpLevel??? " + GameManager.isHelpLevel);
        Debug.Log("ischallenge??? " + GameManager.isChallengeMode);

        // Default choice, replaced in each branch below.
        _Manager = ingameObj.GetComponentInChildren<ColorTunnel.GameManager>();

        if (GameManager.isHelpLevel)
        {
            ingameObj.SetActive(false);
            helpIngame.SetActive(true);
            _Manager = helpIngame.GetComponentInChildren<ColorTunnel.GameManager>();
            ColorTunnel.GameManager.GamePause = false;
            ColorTunnel.GameManager.dummyPlay = false;
        }

        else if (GameManager.isChallengeMode)
        {
            ingameObj.SetActive(false);
            challengeGameObj.SetActive(true);
            _Manager = challengeGameObj.GetComponentInChildren<ColorTunnel.GameManager>();
            ColorTunnel.GameManager.GamePause = false;
            ColorTunnel.GameManager.dummyPlay = false;
        }

        else
        {
            ingameObj.SetActive(true);
            _Manager = ingameObj.GetComponentInChildren<ColorTunnel.GameManager>();
            ColorTunnel.GameManager.GamePause = false;
            ColorTunnel.GameManager.dummyPlay = false;

            _Manager.SetTunnelsSkin();
        }

    

        ColorTunnel.GameManager.SetCamOffset(-.8f, 0.3f);
    }
    
    
    /// <summary>
    /// Uses the same camera offset as StartGame.
    /// </summary>
    public void OpenUpgrade()
    {
        ColorTunnel.GameManager.SetCamOffset(-.8f, 0.3f);
    }

    public void ShowScoreIngame(string str)
    {
        // Sets the in-game score text and punches its scale by 10 percent for 0.5 s, with vibrato
        // 10 and elasticity 1.
        textfields[5].text = str;
        textfields[5].transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
    }

    public void SoundOn()
    {
        SoundManager.obj.EnableSounds();
        SoundManager.obj.EnableMusic();
        CheckSoundBtn();
    }

    public void SoundOff()
    {
        SoundManager.obj.DisableMusic();
        SoundManager.obj.DisableSounds();
        CheckSoundBtn();
    }

    void CheckSoundBtn()
    {
        // The icons follow SoundManager.ismutesound, so they match the mute state after SoundOn or
        // SoundOff.
        sounOn.SetActive(!SoundManager.ismutesound);
        soundOff.SetActive(SoundManager.ismutesound);
    }


    public void StartHelp()
    {
        // Forces the help level even after the tutorial pref is set, so StartGame picks the help
        // root.
        ColorTunnel.GameManager.isHelpLevel = true;
        StartGame();
    }


    public void ShowFail()
    {
        // Normal mode opens the retry page directly without counting a fail; challenge mode
        // reloads the scene.
        if (!GameManager.isChallengeMode)
            ShowPage(4);
        else Retry();

    }

    public void ShowLeaderBoard()
    {
        AdManager.instance.ShowLeaderBoards();
    }


    public void ShowAchievements()
    {
        AdManager.instance.ShowAchievements();
    }


    public void PlayRollerCoster()
    {
        // Loads the scene at build index 1.
        SceneManager.LoadScene(1);
    }
}
