/*
 * Builds the level-selection grid with one button per level, using MainGameManager's level list
 * and its '0'/'1' progress strings. Unlocked levels open a description panel whose OK button loads
 * the scene named after the level ID. Locked levels show a lock, except the one at index
 * levelIdAd, which becomes a button that plays a rewarded ad. Finishing the level just before
 * levelIdAd unlocks levelIdAd while the grid is built and moves the ad slot one level on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelector : MonoBehaviour
{
    /// <summary>
    /// Index of the level offered for an ad unlock. It is read from PlayerPrefs key "levelIdAd"
    /// with default 1, and DisplayLevels advances it.
    /// </summary>
    private int levelIdAd;

    public Transform listLevel;
    public Color lockedButtonColor;
    public Color unlockedButtonColor;
    public Color doneLevelButtonColor;
    public Color adButtonColor;

    public GameObject descriptionLevelPanel;
    public Button okButton;

    public Text descriptionLevel;

    public Text currencyText;

    public GameObject levelPrefab;

    // Use this for initialization
    void Start ()
    {
        levelIdAd = PlayerPrefs.GetInt("levelIdAd", 1);
        Debug.Log("Level ID Ad: "+levelIdAd);

        DisplayLevels();
        DisplayCurrency(MainGameManager.instance.GetCurrency());
        
	}
	
	//Called to open DescriptionLevelPanel
	public void ClickedOnLevelButton(int levelID)
    {
        string levels = MainGameManager.instance.GetUnlockedLevels();
        // Only an unlocked level, with '1' at its index, opens the panel; taps on any other index
        // do nothing here.
        if (levels[levelID] == '1')
        {
            descriptionLevel.text = MainGameManager.instance.levels[levelID].levelDescription;
            descriptionLevelPanel.SetActive(true);

            // Clearing first leaves exactly one handler, so OK loads the level tapped last and not
            // every level opened before it.
            okButton.onClick.RemoveAllListeners();
            okButton.onClick.AddListener(delegate { ClickedOnGoToLevel(levelID); });
        }
    }

    public void ClickedOnLevelAdButton()
    {
        UnityAdManager.instance.ShowRewardedUnlockLevelVideo();
    }

    public void DeactivateDescriptionPanel()
    {
        descriptionLevelPanel.SetActive(false);
    }

    //Called from OK
    public void ClickedOnGoToLevel(int levelID)
    {
        // timeScale is global and survives scene loads, so it is set back to 1 before the level
        // starts.
        Time.timeScale = 1f;
        MainGameManager.instance.SetCurrentPlayingLevel(levelID);
        // Scenes are named by level index, so level 5 loads scene "5".
        SceneManager.LoadScene(levelID.ToString());
    }

    public void DisplayLevels()
    {
        Level[] levels = MainGameManager.instance.levels;
        string unlockedLevels = MainGameManager.instance.GetUnlockedLevels();
        string doneLevels = MainGameManager.instance.GetDoneLevels();

        for (int i = 0; i < levels.Length; ++i)
        {
            Level level = levels[i];

            GameObject levelPref = Instantiate(levelPrefab, listLevel);
            levelPref.name = level.ID.ToString();
            // level is declared inside the loop, so each lambda captures its own Level and reports
            // that button's ID.
            levelPref.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnLevelButton(level.ID); });
            // Prefab children by index: 0 is the level number text, 1 the done marker, 2 the
            // locked text and 3 the free-ad text.
            GameObject levelText = levelPref.transform.GetChild(0).gameObject;
            Image img = levelPref.GetComponent<Image>();
            if (unlockedLevels[i] == '1')
            {
                if (doneLevels[i] == '1')
                {
                    img.color = doneLevelButtonColor;
                    GameObject done = levelPref.transform.GetChild(1).gameObject;
                    done.SetActive(true);
                    // Example: with levelIdAd 3 and level 2 done, level 3 is unlocked, levelIdAd
                    // becomes 4 and is saved. Level 3 then shows as open on the next iteration,
                    // and level 4 becomes the ad slot if it is still locked.
                    if(i==levelIdAd-1)
                    {
                        MainGameManager.instance.UnlockLevel(levelIdAd);
                        // UnlockLevel stores a new string, so the local copy is refreshed;
                        // otherwise later iterations would still see the level as locked.
                        unlockedLevels = MainGameManager.instance.GetUnlockedLevels();
                        ++levelIdAd;

                        PlayerPrefs.SetInt("levelIdAd", levelIdAd);
                        PlayerPrefs.Save();
                    }
                }
                else
                {
                    img.color = unlockedButtonColor;
                }
                levelText.SetActive(true);
                levelText.GetComponent<Text>().text = (i).ToString();
            }
            else
            {
                if(i!=levelIdAd)
                {
                    img.color = lockedButtonColor;
                    GameObject lockedTxt = levelPref.transform.GetChild(2).gameObject;
                    lockedTxt.SetActive(true);
                    levelText.SetActive(false);
                }
                else
                {
                    img.color = adButtonColor;
                    GameObject freeAdText = levelPref.transform.GetChild(3).gameObject;
                    freeAdText.SetActive(true);
                    levelText.SetActive(false);
                    Animator adAnimator = levelPref.GetComponent<Animator>();
                    adAnimator.SetTrigger("ActivateMotion");

                    // The ad button's listeners are replaced, so it plays the ad instead of
                    // opening the description panel.
                    levelPref.GetComponent<Button>().onClick.RemoveAllListeners();
                    levelPref.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnLevelAdButton(); });                   

                }
            }

            //Set anchored Position of level prefab
            if (i % 3 == 0)//3x
            {
                // Three columns are anchored at the top-left, top-centre and top-right with x
                // offsets 100, 0 and -100. Each row drops 180 units, so i = 4 lands in the centre
                // column at y = -360.
                RectTransform rt = levelPref.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 1.0f);
                rt.anchorMin = new Vector2(0, 1.0f);
                rt.anchoredPosition = new Vector2(100, -((i / 3) + 1) * 180);
            }
            else if (i % 3 == 1) //3x+1
            {
                RectTransform rt = levelPref.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0.5f, 1.0f);
                rt.anchorMin = new Vector2(0.5f, 1.0f);
                rt.anchoredPosition = new Vector2(0, -((i / 3) + 1) * 180);
            }
            else if (i % 3 == 2) //3x+2
            {
                RectTransform rt = levelPref.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(1, 1.0f);
                rt.anchorMin = new Vector2(1, 1.0f);
                rt.anchoredPosition = new Vector2(-100, -((i / 3) + 1) * 180);
            }
        }
    }

    public void GoToMainMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public void DisplayCurrency(int val)
    {
        currencyText.text = val.ToString();
    }

}
