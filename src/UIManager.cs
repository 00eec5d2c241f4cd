/*
 * A UI controller whose public methods are button handlers. Each one plays the UI click sound,
 * then loads a scene, toggles a panel, or flips the music or sound mute state kept by Music. Start
 * shows the saved highscore from PlayerPrefs and plays a count-up animation once when
 * MainGameManager flags a new record. It also dims the music and sound controls to 30% alpha when
 * they are muted.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// Manages the UI methods for button presses
/// </summary>
public class UIManager : MonoBehaviour {

    /// <summary>
    /// Set by the first UIManager to wake; any later copy destroys its own GameObject.
    /// </summary>
    public static UIManager instance;
    public Text currencyText;

    public GameObject settingsPanel;
    public GameObject tutorialPanel;
    public GameObject aboutPanel;
    public GameObject contactPanel;

    [Header("Sprites")]
    public Image musicImage;
    public Text musicText;
    public Image soundImage;
    public Text soundText;
    public Text highscore;
    public GameObject coinsPurchasePanel;

    private void Awake()
    {
        //singleton pattern
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);

        }
        // Runs even for a duplicate about to be destroyed, so loading this scene always restores
        // normal time speed.
        Time.timeScale = 1;
    }

    private void Start() {
        int gameHighscore = PlayerPrefs.GetInt("Highscore", 0);
        highscore.text = "Highscore: " + gameHighscore.ToString();

        //Pop-up highscore animation 
        if (MainGameManager.instance.GetNewHighScoreHome()) {
            // Clearing the flag first keeps the celebration from replaying the next time this
            // scene loads.
            MainGameManager.instance.SetNewHighScoreHome(false);
            // The highscore Text must also carry a ParticleSystem and an Animator, or GetComponent
            // returns null here.
            highscore.GetComponent<ParticleSystem>().Play();
            highscore.GetComponent<Animator>().SetTrigger("NewHighscoreTrigger");
            // Counts the label up from 0 to the saved score over 2 seconds.
            StartCoroutine(IncreasingValueAnimation(2, 0 , gameHighscore, highscore));
            Music.instance.PlayRecordSound(Vector3.zero);
        }

        // Muted controls are drawn white at 30% alpha, and unmuted ones keep their current color.
        Color disabledColor = Color.white;
        disabledColor.a = 0.3f;
        if (Music.instance.GetMusicMute())
        {
            musicText.color = disabledColor;
            musicImage.color = disabledColor;
        }
        if (Music.instance.GetSoundMute())
        {
            soundText.color = disabledColor;
            soundImage.color = disabledColor;
        }
    }

    public void GoToMainMenu() {
        Music.instance.PlayUISound();
        SceneManager.LoadScene("Menu");
    }

    #region PLAY SELECTED

    /// <summary>
    /// Scene names passed to LoadScene must match scenes included in the build.
    /// </summary>
    public void OnPlayClicked()
    {
        Music.instance.PlayUISound();
        SceneManager.LoadScene("Game");
    }
    #endregion

    #region LEVEL SELECTED

    public void OnLevelsClicked()
    {
        Music.instance.PlayUISound();
        SceneManager.LoadScene("LevelSelector");
    }

    #endregion

    #region SKIN SHOP SELECTED

    public void OnSkinShopClicked()
    {
        Music.instance.PlayUISound();
        SceneManager.LoadScene("SkinShop");
    }

    #endregion

    #region LEADERBOARD SELECTED

    public void OnLeaderboardClicked()
    {
        Music.instance.PlayUISound();
        SceneManager.LoadScene("Leaderboard");
    }
    #endregion

    #region CURRENCY
    public void UpdateCurrencyDisplay()
    {
        // Reads the balance stored under the key "currency", or 0 when nothing has been saved.
        int currencyBalance = PlayerPrefs.GetInt("currency", 0);
        currencyText.text = currencyBalance.ToString();
    }

    #endregion
   
    #region SETTINGS BUTTON PRESSED

    public void SelectSettings()
    {
        Music.instance.PlayUISound();
        settingsPanel.SetActive(true);
    }

    public void DeselectSettings()
    {
        Music.instance.PlayUISound();
        settingsPanel.SetActive(false);
    }

    #endregion

    #region IAP COINS BUTTON PRESSED

    public void SelectCoinsButton()
    {
        Music.instance.PlayUISound();
        coinsPurchasePanel.SetActive(true);
    }
    public void DeselectCoinsPanel()
    {
        Music.instance.PlayUISound();
        coinsPurchasePanel.SetActive(false);
    }
    #endregion

    #region INFO PANELS BUTTON PRESSED

    public void OnDisableTutorialClicked()
    {
        Music.instance.PlayUISound();
        tutorialPanel.SetActive(false);

    }

    public void OnEnableTutorialClicked()
    {
        Music.instance.PlayUISound();
        tutorialPanel.SetActive(true);
    }


    public void OnEnableAboutClicked()
    {
        Music.instance.PlayUISound();
        aboutPanel.SetActive(true);
    }

    public void OnDisableAboutClicked()
    {
        Music.instance.PlayUISound();
        aboutPanel.SetActive(false);
    }

    public void OnEnableContactClicked()
    {
        Music.instance.PlayUISound();
        contactPanel.SetActive(true);
    }

    public void OnDisableContactClicked()
    {
        Music.instance.PlayUISound();
        contactPanel.SetActive(false);
    }
    #endregion

    #region OPEN INSTAGRAM LINK

    public void OnInstagramClicked()
    {
        Music.instance.PlayUISound();
        // Opens an app URL scheme through the operating system, and what happens depends on the
        // device.
        Application.OpenURL("instagram://user?username=bellelia_games");
    }

    #endregion

    #region TOGGLE MUSIC

    /// <summary>
    /// The mute state is read before it is flipped. If it was false, the music was playing and is
    /// now muted, stopped and dimmed. If it was true, it is unmuted, menu music restarts and the
    /// controls return to opaque white.
    /// </summary>
    public void ToggleBackgroundMusic()
    {
        bool initialStateMute = Music.instance.GetMusicMute();
        Music.instance.PlayUISound();

        Debug.Log("Toggle music, music muted state: " + !initialStateMute);
        Color enabledColor = Color.white;
        Music.instance.SetMusicMute(!initialStateMute);

        if (!initialStateMute) {
            enabledColor.a = 0.3f;
            Music.instance.StopMusic();
        }
        else
        {
            Music.instance.PlayMenuMusic();
        }
        musicText.color = enabledColor;
        musicImage.color = enabledColor;
    }

    #endregion

    #region TOGGLE SOUNDS

    public void ToggleSounds()
    {
        Color enabledColor = Color.white;
        Music.instance.PlayUISound();
        bool initialStateMute = Music.instance.GetSoundMute();

        // Turning sound off dims the controls to 0.3 alpha, and turning it on restores opaque
        // white.
        if (!initialStateMute)
        {
            enabledColor.a = 0.3f;
        }
        soundText.color = enabledColor;
        soundImage.color = enabledColor;
        Music.instance.SetSoundMute(!initialStateMute);

    }

    #endregion

    #region INCREASE VALUE ANIMATION

    /// <summary>
    /// Uses unscaled time, so the count still runs when timeScale is 0. Each frame writes the
    /// interpolated value truncated to int: for endValue 250 at 1 s of 2, it shows 125. If time is
    /// 0 or less, the loop is skipped.
    /// </summary>
    public IEnumerator IncreasingValueAnimation(float time, float initialValue, float endValue, Text field)
    {
        float progress = 0f;
        while (progress < time)
        {
            //Increasing the value
            progress += Time.unscaledDeltaTime;
            float percent = Mathf.Clamp01(progress / time);
            field.text = "Highscore: " + ((int)(initialValue + percent * (endValue - initialValue))).ToString();
            yield return null;
        }
        // After the loop, endValue is written exactly, so rounding in the last frame never leaves
        // the label short.
        field.text = "Highscore: " + endValue.ToString();
    }

    #endregion




}
