/*
 * Holds a level's session state: the score with a combo multiplier, this run's coin count, pause,
 * game over with an optional revive, and scene changes. Rings and coins drive it through
 * UpdateScore, ComboPoint, ResetCombo, GotCoin and GameOver. points is what each scored ring adds;
 * it climbs by one per combo until ResetCombo returns it to 1. GameOver freezes time. It then runs
 * a five-second revive countdown if an ad is ready and no revive was used, or schedules the
 * game-over panel. gamePaused and Time.timeScale are changed together, and every scene load first
 * restores timeScale to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.Advertisements;

public class Levels_GameManager : MonoBehaviour
{
    public static Levels_GameManager instance;

    private LevelsPlayer _plLevel;

    private int score;
    /// <summary>
    /// Amount added to score by each UpdateScore; reset to 1 by ResetCombo.
    /// </summary>
    private int points;

    /// <summary>
    /// The first combo after a reset tints the fire black; later ones tint it yellow, until
    /// ResetCombo sets this back.
    /// </summary>
    private bool initialSmokeWhenComboPoint = true;

    private bool gameOver;
    private bool gamePaused;
    private int newCollectedCoins;

    /// <summary>
    /// Set by the ring that ended the run just before it calls GameOver. RevivePLayer reads it to
    /// place the player, so a revive needs it set.
    /// </summary>
    private Transform reviveRespawnPosition;

    #region Components

    public Text scoreText_UI;
    public GameObject fireCombo;
    public Text score_GameOver_Ref;

    public Text newCollectedCoin_Ref;
    public Text currencyInGameText;
    public Image blackBackgroungd;
    public Button pausePlayButton;

    public GameObject gameOverPanel;

    public AudioClip die_audio;
    public AudioClip combo_audio;
    public AudioClip point_audio;

    public GameObject pause_Panel;


    #endregion

    [Header("InGameText")]
    public Image awesomeTextImage;
    public Image onFireTextImage;
    public GameObject circleMultiplierUI;

    public Image colorInfo;

    /// <summary>
    /// Digits of the score already reflected in the multiplier UI's position.
    /// </summary>
    private int numberOfScoreDigits = 1;

    [Header("RevivePanel")]
    public Text reviveCounter;
    public Slider reviveSlider;
    private float reviveLoadProgress;
    private Coroutine reviveCoroutine;
    /// <summary>
    /// Allows one revive per attempt; cleared when the game-over panel appears.
    /// </summary>
    private bool alreadyRevived;


    [Header("DoubleCoin")]
    public GameObject normalCoinObject;
    public GameObject doubleCoinVideoButton;
    //End of Hierarchy setups

    // Start is called from Unity
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
        }

        GameObject playerG = GameObject.FindWithTag("Player");
        _plLevel = playerG.GetComponent<LevelsPlayer>();
        if (_plLevel == null)
        {
            Debug.LogError("No player found!");
        }


        points = 1;

        fireCombo.SetActive(false);

        scoreText_UI.text = score.ToString();
        UpdateCurrencyInGameDisplay(PlayerPrefs.GetInt("currency", 0));
    }


    public int GetScore()
    {
        return score;
    }

    public int GetNewCollectedCoins()
    {
        return newCollectedCoins;
    }

    public void GameOver()
    {
        print("GameOver");
        // Rings call GameOver on every frame while the player is inside their miss window. This
        // guard makes each call after the first do nothing.
        if (!isGameOver())
        {
            blackBackgroungd.gameObject.SetActive(true);
            pausePlayButton.gameObject.SetActive(false);
            gamePaused = true;
            if (!Music.instance.GetSoundMute())
            {
                AudioSource.PlayClipAtPoint(die_audio, transform.position);
            }
            gameOver = true;

            // The revive countdown runs while time is frozen because ReviveLoader advances by
            // unscaled time, not by scaled time.
            Time.timeScale = 0;

            if (Advertisement.IsReady() && !alreadyRevived)
            {
                reviveCoroutine = StartCoroutine(ReviveLoader(5f));
            }
            else
            {
                // Time is restored before Invoke, because Invoke waits in scaled time and would
                // not fire while timeScale is 0.
                Time.timeScale = 1f;
                Invoke("GameOverPanel", 1f);
            }
        }
    }

    public IEnumerator ReviveLoader(float time)
    {
        reviveSlider.gameObject.SetActive(true);
        reviveSlider.value = 0f;
        reviveLoadProgress = 0;

        while (reviveLoadProgress < time)
        {
            reviveLoadProgress += Time.unscaledDeltaTime;
            reviveSlider.value = reviveLoadProgress / time;
            // Shows the whole seconds left of the countdown. For example, at 0.4 s it shows 5, and
            // at 4.2 s it shows 1.
            reviveCounter.text = (int)(time - Mathf.Floor(reviveLoadProgress)) + "";
            yield return null;
        }
        reviveSlider.value = 1f;
        reviveCounter.text = "0";
        reviveSlider.gameObject.SetActive(false);
        GameOverPanel();
    }

    public void SkipReviveButtonPressed()
    {
        // Expects the countdown started by GameOver to be the one held in reviveCoroutine.
        StopCoroutine(reviveCoroutine);
        reviveSlider.gameObject.SetActive(false);
        Time.timeScale = 1;
        // timeScale returns to 1 so this scaled-time Invoke can fire.
        Invoke("GameOverPanel", .1f);
    }

    public void ReviveButtonPressed()
    {
        StopCoroutine(reviveCoroutine);
        // The countdown stops so the game-over panel cannot open while the ad plays, and time
        // stays frozen meanwhile.
        UnityAdManager.instance.ShowRewardedReviveVideo(AdCaller.Level);
    }

    public void RevivePLayer()
    {
        blackBackgroungd.gameObject.SetActive(false);
        pausePlayButton.gameObject.SetActive(true);

        gameOver = false;
        gamePaused = false;
        alreadyRevived = true;

        Time.timeScale = 1;

        reviveSlider.gameObject.SetActive(false);

        _plLevel.move = true;

        Vector3 tempPos = _plLevel.transform.position;

        tempPos.y = 0;
        // Puts the player 6 units before the ring that ended the run, at y = 0.
        tempPos.x = reviveRespawnPosition.position.x - 6f;

        _plLevel.transform.position = tempPos;

        // gamePaused was just set to false, so PauseGame takes its pausing branch. It freezes time
        // and shows the pause panel, and play resumes from there.
        PauseGame();

    }

    public void SetRevivePoistionTransform(Transform t)
    {
        reviveRespawnPosition = t;
    }

    public bool isGameOver()
    {
        return gameOver;
    }

    public void ComboPoint()
    {
        if (!isGameOver())
        {
            // Each combo raises the per-ring value by one. After two combos, a scored ring adds 3.
            points++;
            fireCombo.SetActive(true);
            if (initialSmokeWhenComboPoint)
            {
                fireCombo.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
                initialSmokeWhenComboPoint = false;
            }
            else
            {
                fireCombo.GetComponent<Image>().color = new Color32(255, 201, 0, 255);
            }

            ActivateTextObject(onFireTextImage.gameObject);
            ActivateCircleMultiplierAndUpdate();

            //start the shake
            Camera.main.GetComponent<Levels_CameraFollow>().Shake();

            _plLevel.ActivateParticles();

            if (!Music.instance.GetSoundMute())
            {
                AudioSource.PlayClipAtPoint(combo_audio, transform.position);
            }

        }
    }

    public void ResetCombo()
    {
        points = 1;
        DeactivareCircleMultiplier();
        fireCombo.SetActive(false);
        initialSmokeWhenComboPoint = true;
        _plLevel.DisableParticles();
    }

    public void UpdateScore()
    {
        if (!isGameOver())
        {
            AddToScore(points);
            scoreText_UI.text = score.ToString();

            if (!Music.instance.GetSoundMute())
            {
                AudioSource.PlayClipAtPoint(point_audio, transform.position);
            }

            // Floor(Log10(score) + 1) is the score's digit count: 9 gives 1, 10 gives 2, 100 gives
            // 3. Score is at least 1 here, since points is never below 1. The multiplier moves
            // right 10 for each new digit.
            if ((int)Mathf.Floor(Mathf.Log10(score) + 1) > numberOfScoreDigits)
            {
                MoveCircleMultiplierToRight((int)Mathf.Floor(Mathf.Log10(score) + 1) - numberOfScoreDigits);
                numberOfScoreDigits = (int)Mathf.Floor(Mathf.Log10(score) + 1);
            }
        }
    }

    public bool isGamePaused()
    {
        return gamePaused;
    }


    public void PauseGame()
    {

        // Toggles: the same call pauses or resumes, depending on gamePaused.
        if (gamePaused)
        {
            Time.timeScale = 1;
            gamePaused = false;
            pause_Panel.SetActive(false);
            pausePlayButton.gameObject.SetActive(true);
            blackBackgroungd.gameObject.SetActive(false);
        }
        else
        {
            blackBackgroungd.gameObject.SetActive(true);
            pausePlayButton.gameObject.SetActive(false);
            pause_Panel.SetActive(true);
            gamePaused = true;
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// A one-way freeze used at the finish line. Unlike PauseGame, it does not show the pause
    /// panel.
    /// </summary>
    public void PauseGameCompletedLevel()
    {
        blackBackgroungd.gameObject.SetActive(true);
        pausePlayButton.gameObject.SetActive(false);
        gamePaused = true;
        Time.timeScale = 0;
    }


    public void GoToMainMenu()
    {
        gamePaused = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("Menu");
    }

    public void GoToLevelSelector()
    {
        gamePaused = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("LevelSelector");
    }

    public void ReplayLevel()
    {
        gamePaused = false;
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void UpdateCurrencyInGameDisplay(int val)
    {
        currencyInGameText.text = val + "";

        RectTransform r = currencyInGameText.GetComponent<RectTransform>();

        Vector2 v = r.anchoredPosition;
        // Shifts the currency text left by 20 per extra digit. For example, 7 gives 10 and 1234
        // gives -50.
        v.x = 10 - (val.ToString().ToCharArray().Length - 1) * 20;

        r.anchoredPosition = v;
    }


    public void GotCoin()
    {
        MainGameManager.instance.IncrementCurrency();
        // newCollectedCoins counts only this run's coins, while the display shows the total read
        // back from MainGameManager.
        IncrementNewCollectedCoins();
        UpdateCurrencyInGameDisplay(MainGameManager.instance.GetCurrency());
    }

    public void ChangeColorInfoMaterial(int colorState)
    {
        colorInfo.material = Materials.instance.gameMaterials[colorState];
    }

    public void IncrementNewCollectedCoins()
    {
        newCollectedCoins++;
    }


    /// <summary>
    /// Advances by unscaled time, so the count-up still runs while the game-over panel has time
    /// frozen.
    /// </summary>
    public IEnumerator IncreasingValueAnimation(float time, float initialValue, float endValue, Text field)
    {
        float progress = 0;

        while (progress < time)
        {
            progress += Time.unscaledDeltaTime;

            float percent = Mathf.Clamp01(progress / time);

            field.text = ((int)(initialValue + percent * (endValue - initialValue))).ToString();

            yield return null;
        }

        field.text = endValue.ToString();
    }

    public void DoubleCoin()
    {
        InactivateDoubleCoinButton();
        // Credits this run's coins a second time, then animates the text to double the count.
        MainGameManager.instance.IncrementCurrency(newCollectedCoins);
        StartCoroutine(IncreasingValueAnimation(1f, newCollectedCoins, newCollectedCoins * 2, newCollectedCoin_Ref));

    }

    public void InactivateDoubleCoinButton()
    {
        RectTransform r = normalCoinObject.GetComponent<RectTransform>();
        Vector2 v = r.anchoredPosition;
        v.x = -20 - (newCollectedCoins.ToString().ToCharArray().Length - 1) * 10;
        r.anchoredPosition = v;

        doubleCoinVideoButton.SetActive(false);
    }

    public void DoubleCoinButtonPressed()
    {
        if (Advertisement.IsReady())
        {
            UnityAdManager.instance.ShowRewardedDoubleCoinVideo(AdCaller.Level);
        }
    }


    private void SetScore(int val)
    {
        score = val;
    }

    private void AddToScore(int val)
    {
        score += val;
    }

    private void GameOverPanel()
    {
        reviveSlider.gameObject.SetActive(false);


        StartCoroutine(IncreasingValueAnimation(2f, 0, score, score_GameOver_Ref));
        StartCoroutine(IncreasingValueAnimation(1f, 0, newCollectedCoins, newCollectedCoin_Ref));

        gameOverPanel.SetActive(true);
        gamePaused = true;
        Time.timeScale = 0;
        // Re-enables a revive on the next attempt.
        alreadyRevived = false;

        if (Advertisement.IsReady())
        {
            RectTransform r = normalCoinObject.GetComponent<RectTransform>();
            Vector2 v = r.anchoredPosition;
            v.x = -140;

            r.anchoredPosition = v;
            doubleCoinVideoButton.SetActive(true);
        }
        else
        {
            RectTransform r = normalCoinObject.GetComponent<RectTransform>();
            Vector2 v = r.anchoredPosition;

            v.x = -20 - (newCollectedCoins.ToString().ToCharArray().Length - 1) * 10;
            r.anchoredPosition = v;
        }
    }

    private void ActivateTextObject(GameObject go)
    {
        go.SetActive(true);
        // WaitForSeconds uses scaled time, so while time is frozen the text stays visible until
        // play resumes.
        StartCoroutine(DeactivateObjectAfter(go, 2.5f));
    }

    private void ActivateCircleMultiplierAndUpdate()
    {
        circleMultiplierUI.SetActive(true);
        circleMultiplierUI.GetComponent<Animator>().SetTrigger("PlayCircleAnim");

        Text t = circleMultiplierUI.GetComponentInChildren<Text>();
        t.text = "X" + points.ToString();
    }

    private void DeactivareCircleMultiplier()
    {
        circleMultiplierUI.SetActive(false);
    }

    private void MoveCircleMultiplierToRight(int mult)
    {
        RectTransform r = circleMultiplierUI.GetComponent<RectTransform>();
        Vector2 v = r.anchoredPosition;
        // Adds to the current position, so the shifts accumulate as the score gains digits within
        // the scene.
        v.x += 10 * mult;

        r.anchoredPosition = v;
    }

    public IEnumerator DeactivateObjectAfter(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        go.SetActive(false);
    }
}
