/*
 * Runs a character-select screen. Next and Prev step through entries and swap the preview mesh and
 * emission color, and each frame Update shows a play, buy or social button for the current entry.
 * Ownership is a bool array saved through PlayerPrefsX under GameEnums.charactersBought. BuyChar
 * unlocks an entry for coins, or after a social action on entries 3, 5 and 7, and every unlock is
 * saved at once. SelectSkin hands the chosen index to UIHandler.skinIndex.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeHandler : MonoBehaviour {

    [SerializeField]
    Button buyBtn;
    [SerializeField]
    Button socialBtn;
    [SerializeField]
    GameObject playbtn;
    [SerializeField]
    Text priceTxt;
    [SerializeField]
    Text socialTxt;

    [SerializeField]
    Texture[] avatarSkins;
    [SerializeField]
    Mesh[] meshes;
    [SerializeField]
    MeshRenderer _ballRender;
    [SerializeField]
    Color[] ballColors;
    [SerializeField]
    GameObject[] socialIcons;
    public bool[] unlocked;

    [SerializeField]
    Color _orgColor;
    [SerializeField]
    Color color1;
    [SerializeField]
    Color color2;
    [SerializeField]
    Color color3;

   /// <summary>
   /// Coin price for each entry, indexed by _currentScreen. For example, entry 2 costs 400.
   /// </summary>
   int[] prices = new int[] { 100, 200, 400, 600, 800, 900, 1000,1000, 400, 450, 500, 350, 400, 250, 200, 300,100,400,450,500,250,400,450,350,350,300,500,400 };

    public int _currentScreen = 0;

	void Awake(){
		// Loads 20 flags that default to false. Entry 0 is forced on and written back, so the
		// first character is always owned.
		unlocked = PlayerPrefsX.GetBoolArray (GameEnums.charactersBought, false, 20);
        unlocked[0] = true;
        PlayerPrefsX.SetBoolArray(GameEnums.charactersBought,unlocked);
        ShareIconsCheck();
    }
	
    void ShareIconsCheck()
    {
        // A social icon stays visible only while its entry is locked. Empty slots are skipped.
        for(int i=0;i<unlocked.Length;i++)
        {
            if(socialIcons[i])
            socialIcons[i].SetActive(!unlocked[i]);
        }
    }

	// Update is called once per frame
	void Update () {
        // Runs every frame, so the buttons follow _currentScreen and new unlocks without any other
        // call.
        if (unlocked[_currentScreen])
        {
            playbtn.SetActive(true);
            buyBtn.gameObject.SetActive(false);
            socialBtn.gameObject.SetActive(false);
        }
        else
        {
            buyBtn.gameObject.SetActive(true);
            playbtn.SetActive(false);
            socialBtn.gameObject.SetActive(false);

            priceTxt.text = prices[_currentScreen].ToString();
            // Entries 3, 5 and 7 swap the buy button for a social button, each with its own label
            // and color.
            if (_currentScreen == 3)
            {
                socialTxt.text = "SHARE";
                socialBtn.image.color = color1;
                buyBtn.gameObject.SetActive(false);
                socialBtn.gameObject.SetActive(true);
            }
            else if (_currentScreen == 5)
            {
                socialTxt.text = "FOLLOW";
                socialBtn.image.color = color2;
                buyBtn.gameObject.SetActive(false);
                socialBtn.gameObject.SetActive(true);
            }
            else if (_currentScreen == 7)
            {
                socialTxt.text = "FOLLOW";
                socialBtn.image.color = color3;
                buyBtn.gameObject.SetActive(false);
                socialBtn.gameObject.SetActive(true);
            }
        }
	}

	public void Next()
	{ _currentScreen ++;
         // Clamped to the mesh list, so Next on the last entry stays there. ballColors is indexed
         // the same way.
         _currentScreen = Mathf.Clamp(_currentScreen, 0, meshes.Length-1);
        _ballRender.GetComponent<MeshFilter>().mesh = meshes[_currentScreen];
        _ballRender.material.SetColor("_Emission", ballColors[_currentScreen]);
    }

	public void Prev()
	{ _currentScreen --;
         _currentScreen = Mathf.Clamp(_currentScreen, 0, meshes.Length-1);
        _ballRender.GetComponent<MeshFilter>().mesh = meshes[_currentScreen];
        _ballRender.material.SetColor("_Emission", ballColors[_currentScreen]);
    }

	public void SelectSkin()
	{
		UIHandler.skinIndex = _currentScreen;
	}

	public void SelectFirstSkin()
	{ _currentScreen = 0;
		UIHandler.skinIndex = _currentScreen;
        _ballRender.GetComponent<MeshFilter>().mesh = meshes[_currentScreen];
        _ballRender.material.SetColor("_Emission", ballColors[_currentScreen]);
    }


    public void BuyChar()
    {
        // Social entries start the two-second unlock before calling AdManager. If
        // AdManager.instance is missing, the call is skipped but the unlock still runs.
        if (_currentScreen == 3)
        {
            StartCoroutine(Unlock(_currentScreen));
            if (AdManager.instance)
            {
                AdManager.instance.FacebookShare(0);
            }
        }else if (_currentScreen == 5)
        {
            StartCoroutine(Unlock(_currentScreen));
            if (AdManager.instance)
            {
                AdManager.instance.TwitterFollow(0);
            }
        }else if (_currentScreen == 7)
        {
            StartCoroutine(Unlock(_currentScreen));
            if (AdManager.instance)
            {
                AdManager.instance.InstagramFollow(0);
            }
        }
        else
        {
            Debug.Log("Current char " + _currentScreen);
            // Coins are deducted only when the balance covers the price, and the new flag is then
            // saved.
            if (StoreManager.GetCoins() >= prices[_currentScreen])
            {
                StoreManager.DeductCoins(prices[_currentScreen]);
                unlocked[_currentScreen] = true;
                PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
            }
            else
            {
                Debug.Log("Not enough coins");
            }
        }
    }

    IEnumerator Unlock(int i)
    {

        // After two seconds the entry is marked owned and saved, and its social icon is hidden.
        yield return new WaitForSeconds(2);
        unlocked[i] = true;
        PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
        ShareIconsCheck();

    }

}
