/*
 * Stretches the finish line to the camera's full visible height. When the player leaves its
 * trigger, it marks the level done, counts the score and coin texts up from zero, and shows the
 * completion panel. The coin display is laid out in one of two ways. If an ad is ready, the
 * double-coin button is shown and the coin moves left. Otherwise the coin is placed by its digit
 * count. One second later the player is stopped through Levels_GameManager's completed-level
 * pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Levels_FinishLine : MonoBehaviour
{
    public static Levels_FinishLine instance;

    public Sprite line;

    public bool levelCompleted;
    public GameObject completedPanel;
    public Button okButton;
    public Text scoreText_Ref;

    public Text newCollectedCoin_Ref;
    public int newCollectedCoins;

    [Header("DoubleCoin")]
    public GameObject normalCoinObject;
    public GameObject doubleCoinVideoButton;

    private LevelsPlayer _plLevel;

    private Vector3 _downPoint;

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

        GameObject playerG = GameObject.FindWithTag("Player");
        _plLevel = playerG.GetComponent<LevelsPlayer>();
        if (_plLevel == null)
        {
            Debug.LogError("No player found!");
        }

        // Converts the screen's bottom-left corner to world space; only its y is used below.
        _downPoint = Camera.main.ScreenToWorldPoint(Vector3.zero);

        AdjustHeightScale();

        okButton.onClick.AddListener(GoToLevelSelector);
    }

    public void GoToLevelSelector()
    {
        SceneManager.LoadScene("LevelSelector");
    }

    private void AdjustHeightScale()
    {
        Vector3 tempPos = transform.position;
        // The line sits at y = 0, so stretching it covers the screen evenly above and below. The
        // camera is likewise held at y = 0 by Levels_CameraFollow.
        tempPos.y = 0;
        transform.position = tempPos;

        // Twice the absolute bottom edge gives the view height only because the view is centered
        // on y = 0.
        float cameraScreenBottomToTopDistance = Mathf.Abs(_downPoint.y)*2f;

        float startLineDefaultHeight = line.bounds.size.y * transform.localScale.y;

        // Example: a bottom edge at -5 gives 10, and a sprite 2 units tall at scale 1 gives 2. The
        // ratio is 5, so the y-scale grows fivefold and the line becomes 10 units tall.
        float ratio = cameraScreenBottomToTopDistance / startLineDefaultHeight;

        Vector3 scale = transform.localScale;
        scale.y *= ratio;
        transform.localScale = scale;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // This fires on exit, so it runs only once the player's collider has fully passed the
            // line.
            MainGameManager.instance.LevelDone(MainGameManager.instance.GetCurrentPlayingLevel());
            newCollectedCoins = Levels_GameManager.instance.GetNewCollectedCoins();

            StartCoroutine(IncreasingValueAnimation(2f, 0, Levels_GameManager.instance.GetScore(), scoreText_Ref));
            StartCoroutine(IncreasingValueAnimation(1f, 0, newCollectedCoins, newCollectedCoin_Ref));

            levelCompleted = true;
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

                // Shifts the coin left by 10 for each digit after the first. For example, 7 coins
                // give -20 and 125 coins give -40.
                v.x = -20 - (newCollectedCoins.ToString().ToCharArray().Length - 1) * 10;
                r.anchoredPosition = v;
            }
            completedPanel.SetActive(true);

            // The one-second delay uses scaled time. The player keeps moving past the line before
            // time is frozen.
            Invoke("StopPlayerMoving", 1f);
        }
    }

    public void StopPlayerMoving()
    {
        Levels_GameManager.instance.PauseGameCompletedLevel();
    }


    /// <summary>
    /// Counts a text field linearly from initialValue to endValue over time seconds. Shown values
    /// are truncated to whole numbers. For example, at half of a 2-second run toward 30, the field
    /// shows 15.
    /// </summary>
    public IEnumerator IncreasingValueAnimation(float time, float initialValue, float endValue, Text field)
    {
        float progress = 0;

        while (progress < time)
        {
            // Steps by unscaledDeltaTime instead of deltaTime, so the count keeps going while
            // timeScale is 0.
            progress += Time.unscaledDeltaTime;

            float percent = Mathf.Clamp01(progress / time);

            field.text = ((int)(initialValue + percent * (endValue - initialValue))).ToString();

            yield return null;
        }

        // Writes the exact end value once the loop finishes.
        field.text = endValue.ToString();
    }

    public void DoubleCoin()
    {
        InactivateDoubleCoinButton();
        // Credits newCollectedCoins a second time on top of the coins already credited one by one
        // during play. The text is then animated from that count to double it.
        MainGameManager.instance.IncrementCurrency(newCollectedCoins);
        StartCoroutine(IncreasingValueAnimation(1f, newCollectedCoins, newCollectedCoins * 2, newCollectedCoin_Ref));

    }

    public void InactivateDoubleCoinButton()
    {
        RectTransform r = normalCoinObject.GetComponent<RectTransform>();
        Vector2 v = r.anchoredPosition;
        // The same digit-based placement as the no-ad branch above, used once the button is gone.
        v.x = -20 - (newCollectedCoins.ToString().ToCharArray().Length - 1) * 10;
        r.anchoredPosition = v;

        doubleCoinVideoButton.SetActive(false);
    }

    public void DoubleCoinButtonPressed()
    {
        // Does nothing when no ad is ready.
        if (Advertisement.IsReady())
        {
            UnityAdManager.instance.ShowRewardedDoubleCoinVideo(AdCaller.Level);
        }
    }
}
