using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that shows the rewarded ads and hands each reward to the scene that asked.
/// </summary>
public class UnityAdManager : MonoBehaviour
{
    public static UnityAdManager instance;

    public string rewardedPlacementId;

    private AdCaller caller;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public bool IsAdsActive()
    {
        return Advertisement.IsReady();
    }

    public void ShowRewardedReviveVideo(AdCaller caller)
    {
        this.caller = caller;
        ShowRewarded(HandleReviveResult);
    }

    public void ShowRewardedDoubleCoinVideo(AdCaller caller)
    {
        this.caller = caller;
        ShowRewarded(HandleDoubleCoinResult);
    }

    public void ShowRewardedUnlockLevelVideo()
    {
        ShowRewarded(HandleUnlockLevelResult);
    }

    void ShowRewarded(System.Action<ShowResult> handler)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = handler;
        Advertisement.Show(rewardedPlacementId, options);
    }

    /// <summary>
    /// An ad not watched to the end skips the revive, so the frozen game moves on to its panel.
    /// </summary>
    void HandleReviveResult(ShowResult result)
    {
        if (caller == AdCaller.Game)
        {
            if (result == ShowResult.Finished)
                GameManager.instance.RevivePLayer();
            else
                GameManager.instance.SkipReviveButtonPressed();
        }
        else
        {
            if (result == ShowResult.Finished)
                Levels_GameManager.instance.RevivePLayer();
            else
                Levels_GameManager.instance.SkipReviveButtonPressed();
        }
    }

    void HandleDoubleCoinResult(ShowResult result)
    {
        if (result != ShowResult.Finished)
        {
            return;
        }

        if (caller == AdCaller.Game)
        {
            GameManager.instance.DoubleCoin();
        }
        else if (Levels_FinishLine.instance != null && Levels_FinishLine.instance.levelCompleted)
        {
            Levels_FinishLine.instance.DoubleCoin();
        }
        else
        {
            Levels_GameManager.instance.DoubleCoin();
        }
    }

    /// <summary>
    /// Unlocks the offered level and draws the selector again; LevelSelector moves the offer on once
    /// the level before it is done.
    /// </summary>
    void HandleUnlockLevelResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            MainGameManager.instance.UnlockLevel(PlayerPrefs.GetInt("levelIdAd", 1));
            SceneManager.LoadScene("LevelSelector");
        }
    }
}
