/*
 * Runs the timed, score and collect challenges. OpenChallenge turns the tapped slide into an index
 * into _challanges and fills the detail popup. StartChallenge reuses the slide stored by
 * OpenChallenge, so it must come after it; it shows the in-game UI and uses InvokeRepeating to
 * schedule a once-per-second check for each goal with a positive value. On success a check shows
 * the effect, adds 50 coins, cancels itself and may raise the static unlockedChallenges, which is
 * saved to PlayerPrefs and shared with ChallengeModePage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallangesHandler : MonoBehaviour {
  public static ChallangesHandler instance = null;
  public ChallangeData[] _challanges;
  public int challengeLevel;
  [SerializeField]
  public GameObject challengeUI;
  [SerializeField]
  public GameObject challengeDetailPop;
  [SerializeField]
  private Text timerTxt, detailsTxt, ingameDetail;
  [SerializeField]
  private Text detailTitle;
  [SerializeField]
  private Image targetcolor, targetcolor2;
  [SerializeField]
  private GameObject completeEffect;

  public static int unlockedChallenges = 0;
  private Transform challengeSlide;
  private TimeSpan timeLeft;
  public int challengeCollectIndex = 0;
  private int collected = 0;
  private Color nocolor = Color.black;
  // Use this for initialization
  void Awake() {
    challengeUI.SetActive(false);
    instance = this;
    // Defaults to 1, so on first run only the first challenge counts as unlocked.
    unlockedChallenges = PlayerPrefs.GetInt(GameEnums.challangesCompleted, 1);
    Debug.Log("unlockedChallenges" + unlockedChallenges);
    // A fully transparent black.
    nocolor.a = 0;
  }

  public void OpenChallenge(Transform tr) {
    challengeDetailPop.SetActive(true);
    challengeSlide = tr;
    // The index is the button's sibling index plus nine times its page's sibling index. For
    // example, the third button (index 2) on the second page (index 1) gives 2 + 9 = 11, shown as
    // "Challenge 12".
    challengeLevel = tr.GetSiblingIndex() + tr.parent.GetSiblingIndex() * 9;
    detailTitle.text = "Challenge " + (challengeLevel + 1) + "   (Reward 50 coins)";
    // The three checks run in order, so when several goals are set the last positive one decides
    // the details text.
    if (_challanges[challengeLevel].timeToSurvive > 0) {
      detailsTxt.text = "Suyrvive for " + _challanges[challengeLevel].timeToSurvive + " seconds";
    }

    if (_challanges[challengeLevel].taregetScore > 0) {
      detailsTxt.text = "Score " + _challanges[challengeLevel].taregetScore + " ";
    }

    if (_challanges[challengeLevel].targetsToKill > 0) {
      detailsTxt.text = "Collect " + _challanges[challengeLevel].targetsToKill + " ";
      // The int overload of Random.Range excludes the maximum, so the index is always valid for
      // _colors. ChallengeCheck later compares incoming values against it.
      challengeCollectIndex = UnityEngine.Random.Range(0,ColorTunnel.GameManager.Instance._colors.Length);
      targetcolor.color =  ColorTunnel.GameManager.Instance._colors[challengeCollectIndex];
       targetcolor2.color = ColorTunnel.GameManager.Instance._colors[challengeCollectIndex];
    }
  }

  public void HideChallengePop() {
    challengeDetailPop.SetActive(false);
  }

  public void StartChallenge() {
    ColorTunnel.GameManager.isChallengeMode = true; 
    Transform tr = challengeSlide;
    print("tr" + tr.name);
    challengeLevel = tr.GetSiblingIndex() + tr.parent.GetSiblingIndex() * 9;
    // Levels above unlockedChallenges return here, before the challenge UI is shown or any check
    // is scheduled.
    if (challengeLevel > unlockedChallenges) {
      return;
    }
    challengeUI.SetActive(true);

    timerTxt.text = string.Empty;

    // After a five second delay, slides the details panel to local x 1500 over one second.
    detailsTxt.transform.parent.DOLocalMoveX(1500f, 1f).SetDelay(5f);

    if (_challanges[challengeLevel].timeToSurvive > 0) {
      // Whole seconds become a TimeSpan; for example, 90 displays as 00:01:30.
      timeLeft = new TimeSpan(0, 0, _challanges[challengeLevel].timeToSurvive);
      timerTxt.text = timeLeft.ToString();
      // The first tick comes after one second, then one tick every second.
      InvokeRepeating("RunTimer", 1f, 1f);
      ingameDetail.text = "Suyrvive for " + _challanges[challengeLevel].timeToSurvive + " seconds";
      detailsTxt.text = "Suyrvive for " + _challanges[challengeLevel].timeToSurvive + " seconds";
    }

    if (_challanges[challengeLevel].taregetScore > 0) {
      InvokeRepeating("ValidateScore", 1f, 1f);
      ingameDetail.text = "Score X" + _challanges[challengeLevel].taregetScore + string.Empty;
      detailsTxt.text = "Score " + _challanges[challengeLevel].taregetScore + " ";
    }

    if (_challanges[challengeLevel].targetsToKill > 0) {
      InvokeRepeating("ValidateKills", 1f, 1f);
      detailsTxt.text = "Collect " + _challanges[challengeLevel].targetsToKill + " ";
    }
  }

  private void RunTimer() {
    ingameDetail.text = "Survive for " + _challanges[challengeLevel].timeToSurvive + " seconds";
    TimeSpan t = TimeSpan.FromSeconds(1);
    timeLeft -= t;
    timerTxt.text = timeLeft.ToString();

    // With a 3 second goal, ticks at 1, 2 and 3 seconds bring the time to zero, and the third tick
    // completes the challenge.
    if (timeLeft.TotalSeconds <= 0) {
      completeEffect.SetActive(true);
      StoreManager.AddCoins(50, true);
      CancelInvoke("RunTimer");
      // The count rises only when the finished level is the newest unlocked one or later. For
      // example, with 3 unlocked, finishing level 2 gives 4, while replaying level 0 leaves it at
      // 3.
      if (challengeLevel >= unlockedChallenges - 1) {
        unlockedChallenges++;
      }
      PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);
    }
  }

  private void ValidateScore() {
    ingameDetail.text = "Score X" + _challanges[challengeLevel].taregetScore + string.Empty;
    if (ColorTunnel.GameManager.Score >= _challanges[challengeLevel].taregetScore) {
      UIHandler.Instance.ShowPage(5, 2f);
      UIHandler.Instance.ShowScores();

completeEffect.SetActive(true);
      
      // Unlike the other checks, this one also pauses the game on success.
      ColorTunnel.GameManager.GamePause = true;
      StoreManager.AddCoins(50, true);
      CancelInvoke("ValidateScore");
      if (challengeLevel >= unlockedChallenges - 1) {
        unlockedChallenges++;
      }
      PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);
    }
  }

  private void ValidateKills() {
    // The remaining count is clamped to 0..1000, so it never shows a negative number after
    // overshooting.
    timerTxt.text = "Collect X" + Mathf.Clamp(_challanges[challengeLevel].targetsToKill - collected, 0, 1000) + " ";
    if (collected >= _challanges[challengeLevel].targetsToKill) {
      UIHandler.Instance.ShowPage(5, 2f);
      UIHandler.Instance.ShowScores();
      completeEffect.SetActive(true);
      StoreManager.AddCoins(50, true);
      CancelInvoke("ValidateKills");
      if (challengeLevel >= unlockedChallenges - 1) {
        unlockedChallenges++;
      }
      PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);
    }
  }

  /// <summary>
  /// Applies the same unlock rule and 50 coin reward directly, without a per-second check, and
  /// shows page 5 after half a second.
  /// </summary>
  public void ValidateChallenge() {
    if (challengeLevel >= unlockedChallenges - 1) {
      unlockedChallenges++;
    }
    PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);
    UIHandler.Instance.ShowScores();
    UIHandler.Instance.ShowPage(5, .5f);
    StoreManager.AddCoins(50, true);
  }

  /// <summary>
  /// Restarts play through Retry with the next index.
  /// </summary>
  public void NextChallenge() {
    challengeLevel++;
    UIHandler.Instance.ingameObj.SetActive(false);
    UIHandler.Instance.Retry();
  }

  public static bool IsActive() {
    // Reads the static instance, so Awake must have run first.
    return instance.challengeUI.activeSelf;
  }

  public void ChallengeCheck(int val) {
    // Only values equal to the color index picked in OpenChallenge count. Each match raises the
    // counter that ValidateKills checks.
    if (val == challengeCollectIndex) {
      Collect();
    }
  }

  public void Collect() {
    collected++;
  }
}

/// <summary>
/// Serializable, so the _challanges entries can be edited in the inspector. A zero field means that
/// goal is not used.
/// </summary>
[Serializable]
public class ChallangeData {
  public int timeToSurvive;
  public int taregetScore;
  public int targetsToKill;
}
