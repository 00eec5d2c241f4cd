/*
 * Runs one play session: score and combo multiplier, coin tally, pausing, death with a one-time
 * revive offer, and the game-over panel with an optional double-coin reward. Other scripts call it
 * through the static instance: UpdateScore for each point, ComboPoint and ResetCombo for streaks,
 * GotCoin for pickups and GameOver on death. Gameplay is frozen by setting Time.timeScale to 0, so
 * the timed UI steps that follow (revive countdown, skip delay, count-up animations) measure
 * Time.unscaledDeltaTime. On a first death the countdown or the skip button leads to
 * GameOverPanel, while a revive sets alreadyRevived so the next death goes straight to the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Set in Start by the first GameManager to run; every other script reaches the manager through
    /// it.
    /// </summary>
    public static GameManager instance;

    int score;
    /// <summary>
    /// Amount each UpdateScore adds to score; Start and ResetCombo set it to 1 and each ComboPoint
    /// adds one, so it is also the "X" value on the multiplier circle.
    /// </summary>
    int points;
    bool gameOver;
    bool gamePaused;
    /// <summary>
    /// Coins picked up this run; shown on the game-over panel, and DoubleCoin grants this amount a
    /// second time.
    /// </summary>
    int newCollectedCoins;
    /// <summary>
    /// True until the first combo of a streak has tinted the fire image black; ResetCombo sets it
    /// back.
    /// </summary>
    bool initialSmokeWhenComboPoint = true;
    /// <summary>
    /// Speed boosts come when score passes 40 times this value, so it counts the boosts already
    /// given plus one.
    /// </summary>
    int incrementConditionMultiplier = 1;

    /// <summary>
    /// Digit count of score when the multiplier circle was last shifted; 1 matches the starting
    /// "0".
    /// </summary>
    int numberOfScoreDigits = 1;

    public PlayerController _pl;
    public Text scoreText_UI;
    public GameObject fireCombo;
    public Text score_GameOver_Ref;
    public Text highScore_GameOver_Ref;
    public Text newCollectedCoin_Ref;
    public Text currencyInGameText;
    public Image blackBackgroungd;
    public Button pausePlayButton;

    public GameObject gameOverPanel;

    public AudioClip die_audio;
    public AudioClip combo_audio;
    public AudioClip point_audio;

    public GameObject pause_Panel;

    [Header("InGameText")]
    public Image[] ComboTextImages;

    public GameObject circleMultiplierUI;
    public Image colorInfo;

    [Header("RevivePanel")]
    public GameObject revivePanel;
    public Text reviveCounter;
    public Slider reviveSlider;
    public GameObject reviveSkip;
    public GameObject continue_panel_revived;
    /// <summary>
    /// Unscaled seconds elapsed in the current revive countdown.
    /// </summary>
    float reviveLoadProgress;
    /// <summary>
    /// Kept so the skip and revive buttons can stop the countdown before it reaches GameOverPanel
    /// on its own.
    /// </summary>
    Coroutine reviveCoroutine;
    /// <summary>
    /// True once the player has been revived; GameOver then skips the revive offer, and
    /// GameOverPanel clears it.
    /// </summary>
    bool alreadyRevived;


    [Header("DoubleCoin")]
    public GameObject normalCoinObject;
    public GameObject doubleCoinVideoButton;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        GameObject playerGO = GameObject.FindWithTag("Player");
        _pl = playerGO.GetComponent<PlayerController>();

        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }
        // Base multiplier: with no combo each point adds 1.
        points = 1;
        fireCombo.SetActive(false);
        scoreText_UI.text = score.ToString();

        // Shows the saved currency, 0 when the "currency" key has never been written.
        UpdateCurrencyInGameDisplay(PlayerPrefs.GetInt("currency", 0));
    }

    public int GetScore()
    {
        return score;
    }

    public void GameOver()
    {
        // The gameOver flag makes repeated death calls do nothing until a revive clears it.
        if (!isGameOver())
        {
            print("GameOver");
            blackBackgroungd.gameObject.SetActive(true);
            pausePlayButton.gameObject.SetActive(false);
            gamePaused = true;
            Music.instance.PlayExplosion(_pl.transform.position);
            gameOver = true;
            // Freezes gameplay while the revive offer is shown; the revive coroutines advance by
            // unscaled time, so they still run.
            Time.timeScale = 0;

            // First death: a 5-second revive countdown, with the skip button appearing after 3
            // seconds.
            if (!alreadyRevived)
            {
                reviveCoroutine = StartCoroutine(ReviveLoader(5));
                StartCoroutine(ShowSkipReviveButton(3));
            }
            else
            {
                // Invoke counts scaled time, so timeScale must be back at 1 for the 1-second delay
                // to run out; GameOverPanel freezes time again.
                Time.timeScale = 1;
                Invoke("GameOverPanel", 1f);
            }
        }
    }

    public IEnumerator ReviveLoader(float time)
    {
        revivePanel.SetActive(true);
        reviveSlider.value = 0;
        reviveLoadProgress = 0;
        while (reviveLoadProgress < time)
        {
            // Adds the real time of each frame; Time.deltaTime would be 0 here.
            reviveLoadProgress += Time.unscaledDeltaTime;
            reviveSlider.value = reviveLoadProgress / time;
            // Shows whole seconds left: with time 5 and progress 1.3, 5 - 1 gives "4".
            reviveCounter.text = ((int)time - Mathf.Floor(reviveLoadProgress)).ToString();
            yield return null;
        }
        reviveSlider.value = 1;
        reviveCounter.text = "0";
        revivePanel.SetActive(false);
        // Time stays at 0 here, which GameOverPanel keeps.
        GameOverPanel();
    }

    /// <summary>
    /// Shows the skip button after the given number of seconds, counted the same way as the
    /// revive countdown.
    /// </summary>
    public IEnumerator ShowSkipReviveButton(float time)
    {
        float currentTime = 0;
        while (currentTime < time)
        {
            currentTime += Time.unscaledDeltaTime;
            yield return null;
        }
        reviveSkip.SetActive(true);
    }

    public void SkipReviveButtonPressed()
    {
        // Stops the countdown so it cannot also call GameOverPanel; the 0.1 s Invoke needs
        // timeScale at 1 to fire.
        StopCoroutine(reviveCoroutine);
        revivePanel.SetActive(false);
        Time.timeScale = 1;
        Invoke("GameOverPanel", 0.1f);
    }

    public void ReviveButtonPressed()
    {
        StopCoroutine(reviveCoroutine);
        // With ads active the ad manager handles the revive; otherwise the player is revived at
        // once.
        if (UnityAdManager.instance.IsAdsActive())
            UnityAdManager.instance.ShowRewardedReviveVideo(AdCaller.Game);
        else
            RevivePLayer();
    }

    /// <summary>
    /// Clears game-over state, moves the player back onto the track, then freezes again behind the
    /// continue panel so play resumes only when PauseGame is pressed.
    /// </summary>
    public void RevivePLayer()
    {
        blackBackgroungd.gameObject.SetActive(false);
        pausePlayButton.gameObject.SetActive(true);
        SetGameOver(false);
        SetGamePaused(false);
        alreadyRevived = true;
        Time.timeScale = 1;
        revivePanel.SetActive(false);
        _pl.move = true;

        // Places the player at height 0 and 6 units to the left of the x of the spawn manager's
        // last dequeued object.
        Vector3 newPosition = _pl.transform.position;
        newPosition.y = 0;
        newPosition.x = SpawnManager.instance.lastDequeuedObject.transform.position.x - 6;
        _pl.transform.position = newPosition;

        Music.instance.PlayRecordSound(_pl.transform.position);
        blackBackgroungd.gameObject.SetActive(true);
        pausePlayButton.gameObject.SetActive(false);
        continue_panel_revived.SetActive(true);
        // Left paused; PauseGame's resume branch also hides continue_panel_revived.
        gamePaused = true;
        Time.timeScale = 0;
    }

    public bool IsAlreadyRevived()
    {
        return alreadyRevived;
    }

    public bool isGameOver()
    {
        return gameOver;
    }

    public void SetGameOver(bool state)
    {
        gameOver = state;
    }

    public void SetGamePaused(bool state)
    {
        gamePaused = state;
    }

    /// <summary>
    /// Each combo raises the multiplier by one, shows fire, a random combo text for 2.5 s, the
    /// updated multiplier circle, a camera shake and player particles.
    /// </summary>
    public void ComboPoint()
    {
        if (!isGameOver())
        {
            points++;
            fireCombo.SetActive(true);

            // The first combo of a streak tints the fire black (0,0,0); later ones tint it
            // yellow-orange (255,201,0).
            if (initialSmokeWhenComboPoint)
            {
                fireCombo.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
                initialSmokeWhenComboPoint = false;
            }
            else
            {
                fireCombo.GetComponent<Image>().color = new Color32(255, 201, 0, 255);
            }

            int rand = Random.Range(0, ComboTextImages.Length);

            ActivateTextObject(ComboTextImages[rand].gameObject);
            ActivateCircleMultiplierAndUpdate();
            Camera.main.GetComponent<CameraFollow>().Shake();
            _pl.ActivateParticles();
            if (!Music.instance.GetSoundMute())
                AudioSource.PlayClipAtPoint(combo_audio, _pl.transform.position);
        }
    }

    public void ResetCombo()
    {
        // Drops the multiplier back to 1 and hides every combo effect.
        points = 1;
        DeactivareCircleMultiplier();
        fireCombo.SetActive(false);
        initialSmokeWhenComboPoint = true;
        _pl.DisableParticles();
    }

    public void UpdateScore()
    {
        if (!isGameOver())
        {
            // Adds the current multiplier: with points 3 one call adds 3.
            AddToScore(points);
            scoreText_UI.text = score.ToString();
            if (!Music.instance.GetSoundMute())
                AudioSource.PlayClipAtPoint(point_audio, _pl.transform.position);

            // Digit count is floor(log10(score) + 1): going from 9 to 12 gives 2 > 1, so the
            // circle moves right by 10 units for each new digit.
            if ((int)Mathf.Floor(Mathf.Log10(score) + 1) > numberOfScoreDigits)
            {
                MoveCircleMultiplierToRight((int)Mathf.Floor(Mathf.Log10(score) + 1) - numberOfScoreDigits);
                numberOfScoreDigits = (int)Mathf.Floor(Mathf.Log10(score) + 1);
            }

            if (IsTimeToIncrementSpeed())
            {
                _pl.IncrementMovementSpeed(0.1f);
            }
        }
    }

    bool IsTimeToIncrementSpeed()
    {
        // Boosts come only while score is under 160, when it passes 40, 80 and 120; each call
        // advances one step, so a large jump catches up over later calls.
        if (score < 160 && score > incrementConditionMultiplier * 40)
        {
            incrementConditionMultiplier++;
            return true;
        }

        return false;
    }

    public bool isGamePaused()
    {
        return gamePaused;
    }

    /// <summary>
    /// Toggles pause; the resume branch is also how play continues after a revive.
    /// </summary>
    public void PauseGame()
    {
        Music.instance.PlayUISound();
        if (gamePaused)
        {
            Time.timeScale = 1;
            gamePaused = false;
            pause_Panel.SetActive(false);
            pausePlayButton.gameObject.SetActive(true);
            blackBackgroungd.gameObject.SetActive(false);

            continue_panel_revived.SetActive(false);
        }
        else
        {
            blackBackgroungd.gameObject.SetActive(true);
            pausePlayButton.gameObject.SetActive(false);
            pause_Panel.SetActive(true);
            gamePaused = true;
            Time.timeScale = 0;
        }

    }

    public void GoToMainMenu()
    {
        Music.instance.PlayUISound();
        // timeScale is global and outlives a scene load, so it is reset to 1 before loading.
        gamePaused = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("Menu");
    }

    public void ReplayGame()
    {
        Music.instance.PlayUISound();
        gamePaused = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("Game");
    }

    public void UpdateCurrencyInGameDisplay(int val)
    {
        currencyInGameText.text = val.ToString();
    }

    /// <summary>
    /// Each coin goes both to the saved currency kept by MainGameManager and to this run's tally;
    /// the display shows MainGameManager's total.
    /// </summary>
    public void GotCoin()
    {
        Music.instance.PlaySound_CoinCollect(_pl.transform.position);
        MainGameManager.instance.IncrementCurrency();
        IncrementNewCollectedCoins();
        UpdateCurrencyInGameDisplay(MainGameManager.instance.GetCurrency());
    }

    public void GotCoin(int amount)
    {
        Music.instance.PlaySound_CoinCollect(_pl.transform.position);
        MainGameManager.instance.IncrementCurrency(amount);
        IncrementNewCollectedCoins(amount);
        UpdateCurrencyInGameDisplay(MainGameManager.instance.GetCurrency());
    }

    public void ChangeColorInfoMaterial(int colorState)
    {
        // colorState is an index into Materials.instance.gameMaterials.
        colorInfo.material = Materials.instance.gameMaterials[colorState];
    }

    public void IncrementNewCollectedCoins()
    {
        newCollectedCoins++;
    }

    public void IncrementNewCollectedCoins(int amount)
    {
        newCollectedCoins += amount;
    }

    /// <summary>
    /// Counts a Text linearly from initialValue to endValue over time unscaled seconds: over 1 s
    /// from 0 to 50, it shows 25 at 0.5 s; the last line writes endValue exactly.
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

    /// <summary>
    /// Grants this run's coins once more and animates the shown count from n to 2n;
    /// newCollectedCoins keeps its value.
    /// </summary>
    public void DoubleCoin()
    {
        InactivateDoubleCoinButton();
        MainGameManager.instance.IncrementCurrency(newCollectedCoins);
        StartCoroutine(IncreasingValueAnimation(1, newCollectedCoins, newCollectedCoins * 2, newCollectedCoin_Ref));
        Music.instance.PlayRecordSound(_pl.transform.position);
    }

    public void InactivateDoubleCoinButton()
    {
        RectTransform normalCoin_RefRectTransform = normalCoinObject.GetComponent<RectTransform>();
        Vector2 newPosition = normalCoin_RefRectTransform.anchoredPosition;
        // Shifts the coin display 10 units left per digit after the first: 125 coins gives -20 - 2
        // * 10 = -40.
        newPosition.x = -20 - (newCollectedCoins.ToString().ToCharArray().Length - 1) * 10;
        normalCoin_RefRectTransform.anchoredPosition = newPosition;
        doubleCoinVideoButton.SetActive(false);
    }

    public void DoubleCoinButtonPressed()
    {
        Music.instance.PlayUISound();
        // The rewarded video is requested only when an ad is ready; otherwise the press only plays
        // the UI sound.
        if (Advertisement.IsReady())
        {
            UnityAdManager.instance.ShowRewardedDoubleCoinVideo(AdCaller.Game);
        }
    }

    public void GameOverPanel()
    {
        revivePanel.SetActive(false);

        // Score counts up over 2 s and coins over 1 s, both in unscaled time so they run while
        // frozen.
        StartCoroutine(IncreasingValueAnimation(2, 0, score, score_GameOver_Ref));
        StartCoroutine(IncreasingValueAnimation(1, 0, newCollectedCoins, newCollectedCoin_Ref));
        int showScore;
        // The saved high score is replaced only when this score is strictly higher; otherwise the
        // saved value is shown.
        if (NewHighScore(score))
        {
            PlayerPrefs.SetInt("Highscore", score);
            showScore = score;
            MainGameManager.instance.SetNewHighScoreHome(true);
        }
        else
        {
            showScore = PlayerPrefs.GetInt("Highscore", 0);
        }

        StartCoroutine(IncreasingValueAnimation(2, 0, showScore, highScore_GameOver_Ref));

        gameOverPanel.SetActive(true);
        gamePaused = true;
        Time.timeScale = 0;
        alreadyRevived = false;

        // With an ad ready the coin display moves to x -140 to make room for the double-coin
        // button; otherwise it uses the digit-based offset of InactivateDoubleCoinButton.
        if (Advertisement.IsReady())
        {
            RectTransform normalCoin_RefRectTransform = normalCoinObject.GetComponent<RectTransform>();
            Vector2 newPosition = normalCoin_RefRectTransform.anchoredPosition;
            newPosition.x = -140f;
            normalCoin_RefRectTransform.anchoredPosition = newPosition;
            doubleCoinVideoButton.SetActive(true);
        }
        else
        {
            RectTransform normalCoin_RefRectTransform = normalCoinObject.GetComponent<RectTransform>();
            Vector2 newPosition = normalCoin_RefRectTransform.anchoredPosition;
            newPosition.x = -20 - (newCollectedCoins.ToString().ToCharArray().Length - 1) * 10;
            normalCoin_RefRectTransform.anchoredPosition = newPosition;
        }
    }

    bool NewHighScore(int compareScore)
    {
        int maxScore = PlayerPrefs.GetInt("Highscore", 0);

        return (compareScore > maxScore);
    }

    void SetScore(int val)
    {
        score = val;
    }

    void AddToScore(int val)
    {
        score += val;
    }
     
    void ActivateTextObject(GameObject go)
    {
        go.SetActive(true);
        StartCoroutine(DeactivateObjectAfter(go, 2.5f));
    }

    void ActivateCircleMultiplierAndUpdate()
    {
        circleMultiplierUI.SetActive(true);
        // Restarts the circle's animation through its "PlayCircleAnim" trigger; the label reads
        // like "X3".
        circleMultiplierUI.GetComponent<Animator>().SetTrigger("PlayCircleAnim");
        Text circleText = circleMultiplierUI.GetComponentInChildren<Text>();
        circleText.text = "X" + points;
    }

    void DeactivareCircleMultiplier()
    {
        circleMultiplierUI.SetActive(false);
    }

    void MoveCircleMultiplierToRight(int mult)
    {
        RectTransform circleRectTransform = circleMultiplierUI.GetComponent<RectTransform>();
        Vector2 newPosition = circleRectTransform.anchoredPosition;
        // Moves 10 units right per added score digit.
        newPosition.x += 10 * mult;
        circleRectTransform.anchoredPosition = newPosition;
    }

    public IEnumerator DeactivateObjectAfter(GameObject go, float time)
    {
        // WaitForSeconds counts scaled time, so while timeScale is 0 the object stays visible
        // until play resumes.
        yield return new WaitForSeconds(time);
        go.SetActive(false);
    }
}
