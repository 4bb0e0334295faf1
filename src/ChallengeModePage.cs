/*
 * Drives the challenge selection page. It numbers every button from 1, reloads the unlocked count
 * from PlayerPrefs, and enables only that many buttons. It hides the unlock button once every
 * button is enabled, and asks AdManager for a purchase when a locked button is tapped.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;
using UnityEngine.SocialPlatforms;

public class ChallengeModePage : MonoBehaviour {

  [SerializeField]
  private HorizontalScrollSnap horizonScroll;
  [SerializeField]
  private Transform[] dots;
  [SerializeField]
  private GameObject buttonsParent, unlockButton;
  private Button[] allbtns;
  public static ChallengeModePage Instance;
  void Awake() {
    Instance = this;
  }
  void Start() {
    allbtns = buttonsParent.GetComponentsInChildren<Button>();

    for (int i = 0; i < allbtns.Length; i++) {
      allbtns[i].GetComponentInChildren<Text>().text = (i + 1) + string.Empty;
    }
    CheckUnlockStatuses();


  }

  public void CheckUnlockStatuses() {
    ChallangesHandler.unlockedChallenges = PlayerPrefs.GetInt(GameEnums.challangesCompleted, 1);
    Debug.Log("CheckUnlockStatuses " + ChallangesHandler.unlockedChallenges);
    // Re-enables every button first, so a recheck after a purchase starts from a known state.
    for (int i = 0; i < allbtns.Length; i++) {
      allbtns[i].interactable = true;
    }
    // For example, with 3 unlocked and 18 buttons, indices 3 to 17 (labels 4 to 18) are disabled.
    for (int i = ChallangesHandler.unlockedChallenges; i < allbtns.Length; i++) {
      allbtns[i].interactable = false;
    }
    unlockButton.SetActive(!IsAllUnlocked());
  }

  public void OnHIT(Button btn) {
    Debug.Log(" hit " + transform.name);
    if (!btn.interactable) {
    AdManager.instance.BuyItem(1,true,this.gameObject);
      
    }
  }

  private bool IsAllUnlocked() {
    bool allUnlocked = true;
    for (int i = 0; i < allbtns.Length; i++) {
      if (!allbtns[i].interactable) {
        allUnlocked = false;
      }
    }
    return allUnlocked;
  }

  void Update() {

    // Moves dots[3] onto the dot for the scroll's current page each frame, acting as a page
    // marker.
    dots[3].position = dots[horizonScroll.CurrentPage].position;
  }
}
