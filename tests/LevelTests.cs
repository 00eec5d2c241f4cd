/*
 * Checks the level mode: locked, offered and open levels in the selector, unlocking through a
 * rewarded ad, playing level 0 ring by ring, the level revive and game-over flow, and the finish
 * line. Rings is read from Levels_ColorManager's ordered element list, keeping those tagged Ring,
 * so an index is a ring's place in that order. Pass and Cross move the LevelsPlayer directly and
 * then wait, the way PlacePlayer does in the endless tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class LevelTests : HostTest
{
    /// <summary>
    /// Rebuilt on every read, so it follows changes to linearListOfGameElements, such as the one
    /// Job26 makes.
    /// </summary>
    static Levels_Ring[] Rings
    {
        get { return Levels_ColorManager.instance.linearListOfGameElements.Where(g => g.CompareTag("Ring")).Select(g => g.GetComponent<Levels_Ring>()).ToArray(); }
    }

    void Open(int level)
    {
        // Goes from the menu through the selector into the given level.
        Run("click LevelsButton", "click " + level, "click OkButton");
    }

    /// <summary>
    /// Drops the player through the ring of its colour (or the other one) of the given place.
    /// </summary>
    void Pass(int index, bool matching = true)
    {
        Levels_Ring ring = Rings[index];
        // Swaps to the brother ring when this ring's colour match with the player differs from
        // what was asked. With matching false this picks the wrong colour and forces a failure. A
        // ring without a brother is used as it is.
        if (ring.brotherRing != null && (ring.currentColorState == LevelPlayer.currentColorState) != matching)
        {
            ring = ring.brotherRing;
        }
        Vector3 p = ring.transform.position;
        LevelPlayer.transform.position = new Vector3(p.x - 1, p.y + 1, 0);
        LevelPlayer._rb.velocity = Vector2.zero;
        Run("wait 0.8");
    }

    void Cross(Transform target)
    {
        // Puts the player 0.7 units before the target at height 0 and waits 0.7 s, so it crosses
        // the target.
        LevelPlayer.transform.position = new Vector3(target.position.x - 0.7f, 0, 0);
        LevelPlayer._rb.velocity = Vector2.zero;
        Run("wait 0.7");
    }

    [Fact]
    public void Job24_SelectorShowsEachLevelAndOpensAnUnlockedOne()
    {
        Run("click LevelsButton");
        // Child 0 of a level button holds its number text. On first launch, child 3 of level 1 and
        // child 2 of level 2 are active.
        Assert.Equal("0", Find("0").transform.GetChild(0).GetComponent<Text>().text);
        Assert.True(Find("1").transform.GetChild(3).gameObject.activeSelf);
        Assert.True(Find("2").transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal("0", TextOf("Currency"));
        // Clicking level 2 opens no description; level 0 shows "Level 0: 3 rings".
        Run("click 2");
        Assert.False(Shown("DescriptionLevelPanel"));
        Run("click 0");
        Assert.Equal("Level 0: 3 rings", TextOf("Description"));
        Run("click CloseButton");
        Assert.False(Shown("DescriptionLevelPanel"));
        Run("click 0", "click OkButton");
        Assert.Equal("0", Scene());

        // Passing every ring and then the finish line completes level 0. OkButton returns to the
        // selector, where level 1 now shows its number and levelIdAd is 2.
        for (int i = 0; i < Rings.Length; i++)
        {
            Pass(i);
        }
        Cross(Find("FinishLine").transform);
        Run("wait 1", "click OkButton");
        Assert.Equal("LevelSelector", Scene());
        Assert.True(Find("0").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("1", Find("1").transform.GetChild(0).GetComponent<Text>().text);
        Assert.True(Find("2").transform.GetChild(3).gameObject.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("levelIdAd"));
        Run("click BackButton");
        Assert.Equal("Menu", Scene());
    }

    [Fact]
    public void Job25_TheOfferedLevelUnlocksThroughARewardedAd()
    {
        Run("click LevelsButton");
        Advertisement.result = ShowResult.Skipped;
        Run("click 1");
        // unlockedLevels has one character per level. A skipped ad leaves it at 100000; a finished
        // ad turns the second character to 1.
        Assert.Equal("100000", PlayerPrefs.GetString("unlockedLevels"));
        Advertisement.result = ShowResult.Finished;
        Assert.Contains("ad rewardedVideo: Finished", Run("click 1"));
        Assert.Equal("110000", PlayerPrefs.GetString("unlockedLevels"));
        Assert.Equal("1", Find("1").transform.GetChild(0).GetComponent<Text>().text);
        Run("click 1");
        Assert.True(Shown("DescriptionLevelPanel"));
    }

    [Fact]
    public void Job26_PlayingALevelRecoloursRingsInOrderAndScores()
    {
        Open(0);
        Run("wait 0.05");
        Levels_Ring first = Rings[0];
        Assert.True(first.currentColorState == LevelPlayer.currentColorState || first.brotherRing.currentColorState == LevelPlayer.currentColorState);
        Assert.NotEqual(first.currentColorState, first.brotherRing.currentColorState);
        Vector3 moving = Rings[1].transform.position;
        Run("wait 0.5");
        Assert.NotEqual(moving.y, Rings[1].transform.position.y);
        Camera camera = Camera.main;
        float offset = camera.transform.position.x - LevelPlayer.transform.position.x;
        GameObject[] elements = Levels_ColorManager.instance.linearListOfGameElements;
        // Ring 0, Coin0 and the next two elements replace the list, and ring 1 gets the player's
        // colour. The pass then checks that ring 1 ends in the player's colour after ring 0.
        Levels_ColorManager.instance.linearListOfGameElements = new[] { elements[0], Find("Coin0"), elements[1], elements[2] };
        Rings[1].ChangeColorState((int)LevelPlayer.currentColorState);

        Pass(0);
        // Score 2 after the first ring and 5 after the second (2 + 3).
        Assert.Equal("2", TextOf("Score"));
        Assert.Equal(LevelPlayer.currentColorState, Rings[1].currentColorState);
        Cross(Find("Coin0").transform);
        Assert.Equal(1, PlayerPrefs.GetInt("currency"));
        Pass(1);
        Assert.Equal("5", TextOf("Score"));
        Assert.Equal(offset, camera.transform.position.x - LevelPlayer.transform.position.x, 1);
        Assert.True(Find("Background2") != null);
        Run("wait 0.3");
        // 0.3 s after the second pass, Ring0Up no longer exists.
        Assert.Null(Find("Ring0Up"));
    }

    [Fact]
    public void Job27_LevelGameOverOffersOneReviveThenThePanel()
    {
        Open(0);
        // Failing the first ring offers the revive. Reviving sets the player 6 units before ring 0
        // with the pause panel open and time stopped.
        Pass(0, false);
        Assert.True(Shown("ReviveSlider"));
        Run("click ReviveButton");
        Assert.Equal(Rings[0].transform.position.x - 6, LevelPlayer.transform.position.x, 1);
        Assert.True(Shown("PausePanel"));
        Assert.Equal(0, Time.timeScale);
        Run("click ResumeButton");
        Cross(Find("Coin0").transform);
        // A second failure has no revive and shows game over after 1.1 s, where 1 coin doubles to
        // 2.
        Pass(1, false);
        Assert.False(Shown("ReviveSlider"));
        Run("wait 1.1");
        Assert.True(Shown("GameOverPanel"));
        Run("wait 2");
        Assert.Equal("1", TextOf("GameOverCoins"));
        Run("click DoubleCoinButton", "wait 1.2");
        Assert.Equal("2", TextOf("GameOverCoins"));
        Assert.Equal(2, PlayerPrefs.GetInt("currency"));
        Run("click ReplayButton");
        Assert.Equal("0", Scene());
        Assert.Equal("0", TextOf("Score"));
        // After a replay, failing again reaches game over within 5 s. The pause menu then leads to
        // the selector.
        Pass(0, false);
        Run("wait 5");
        Assert.True(Shown("GameOverPanel"));
        Run("click ReplayButton", "click PauseButton", "click PauseSelectorButton");
        Assert.Equal("LevelSelector", Scene());
    }

    [Fact]
    public void Job28_FinishLineCompletesTheLevel()
    {
        Open(0);
        Run("wait 0.05");
        Transform finish = Find("FinishLine").transform;
        // The finish line is scaled to 5 in height.
        Assert.Equal(5, finish.localScale.y, 3);
        // Each ring is passed and the coin of the same index crossed, then the finish line.
        // doneLevels marks level 0, the score is 9 (2 + 3 + 4) and 3 coins are doubled to 6.
        for (int i = 0; i < Rings.Length; i++)
        {
            Pass(i);
            Cross(Find("Coin" + i).transform);
        }
        Cross(finish);
        Assert.Equal("100000", PlayerPrefs.GetString("doneLevels"));
        Assert.True(Shown("CompletedPanel"));
        Run("wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("9", TextOf("CompletedScore"));
        Assert.Equal("3", TextOf("CompletedCoins"));
        Run("click CompletedDoubleCoinButton", "wait 1.2");
        Assert.Equal("6", TextOf("CompletedCoins"));
        Assert.Equal(6, PlayerPrefs.GetInt("currency"));
        Run("click OkButton");
        Assert.Equal("LevelSelector", Scene());
    }
}
