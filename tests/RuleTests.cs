/*
 * Tests the endless game, the menus and the level mode by moving the player object directly,
 * running scripted steps through Run, and then checking the game-over flag, the score, PlayerPrefs
 * strings and which panels are shown. GameRuleTests works on a running endless game, while
 * MenuRuleTests and LevelRuleTests seed PlayerPrefs first and then call Relaunch, so the stored
 * progress is read when the game starts. Many cases set gravityScale to 0 so the player keeps the
 * height it was placed at. Steps are strings such as "wait 0.3" or "click ReviveButton", and the
 * text Run returns is searched like a log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths of the endless game that the jobs rest on.
/// </summary>
public class GameRuleTests : GameTest
{
    /// <summary>
    /// Reads the game-over flag from the GameManager singleton, so it needs the endless game's
    /// manager to exist.
    /// </summary>
    void EndsTheRun(bool ended)
    {
        Assert.Equal(ended, GameManager.instance.isGameOver());
    }

    /// <summary>
    /// Three ways of failing at the next ring; each must end the run before any point is scored, so
    /// the score stays 0.
    /// </summary>
    [Theory]
    [InlineData("FromBelow")]
    [InlineData("WrongColour")]
    [InlineData("MissedPair")]
    public void RingFailuresEndTheRun(string failure)
    {
        Ring target = TargetOf(Next<UpDownTrigger>().GetComponentInParent<Ring>());
        Vector3 p = target.transform.position;
        if (failure == "FromBelow")
        {
            // The player starts 1.2 below the ring's centre, moving up at 5 with no gravity, so in
            // 0.3 seconds it travels about 1.5 and reaches the ring from beneath.
            PlacePlayer(p.x - 0.5f, p.y - 1.2f);
            Player._rb.velocity = new Vector2(0, 5);
            Player._rb.gravityScale = 0;
            Run("wait 0.3");
        }
        else if (failure == "WrongColour")
        {
            // Falls through the brother ring instead of the target.
            FallThrough(target.brotherRing);
        }
        else
        {
            // Holds the player half a unit left of the ring at height 0 with no gravity for a
            // second, so it never drops through the pair.
            PlacePlayer(p.x - 0.5f, 0);
            Player._rb.gravityScale = 0;
            Run("wait 1");
        }
        EndsTheRun(true);
        Assert.Equal(0, Score());
    }

    [Fact]
    public void AnEasyRingScoresOnlyWhenLeftOnTheOtherSide()
    {
        UpDownTriggerEasy easy = Next<UpDownTriggerEasy>();
        Ring ring = TargetOf(easy.GetComponentInParent<Ring>());
        Vector3 p = ring.transform.position;
        // Moving up at 3 for 0.3 seconds takes the player from 0.5 to about 1.4 above the centre
        // without crossing downward, which must score nothing; only the later fall through the
        // ring scores.
        PlacePlayer(p.x - 0.8f, p.y + 0.5f);
        Player._rb.gravityScale = 0;
        Player._rb.velocity = new Vector2(0, 3);
        Run("wait 0.3");
        Assert.Equal(0, Score());
        Player._rb.gravityScale = 1;
        FallThrough(ring);
        Assert.Equal(2, Score());
    }

    [Theory]
    [InlineData("FourColorLine")]
    [InlineData("FourCircle")]
    [InlineData("FourCirclePassed")]
    [InlineData("SlideRing")]
    [InlineData("SlideRingPassed")]
    public void WrongColourOrPassingByEndsTheRun(string obstacle)
    {
        // Gravity stays off in every case, so the player keeps the height it is placed at.
        Player._rb.gravityScale = 0;
        if (obstacle == "FourColorLine")
        {
            FourColorLine line = Next<FourColorLine>();
            // The short wait runs before the segment colours are read; the segment picked is one
            // whose colour differs from the player's.
            Run("wait 0.05");
            GameObject segment = line.colorObjects.First(s => s.GetComponent<FourColorLineCollision>().currentColorState != Player.currentColorState);
            PlacePlayer(line.transform.position.x - 1, segment.transform.position.y);
        }
        else if (obstacle.StartsWith("FourCircle"))
        {
            FourCircle circle = Next<FourCircle>();
            Run("wait 0.05");
            GameObject element = circle.elements.First(e => e.GetComponent<FourCircleCollision>().currentColorState != Player.currentColorState);
            // FourCirclePassed places the player 3.4 right of and 4 above the circle's centre
            // instead of on a mismatched element.
            Vector3 p = obstacle == "FourCircle" ? element.transform.position : circle.transform.position + new Vector3(3.4f, 4, 0);
            PlacePlayer(p.x, p.y);
        }
        else
        {
            SlideRing ring = Next<SlideRing>();
            if (obstacle == "SlideRing")
            {
                // Moves the slide ring one colour past the player's and wraps 3 round to 0, so the
                // two never match.
                ring.ChangeColorState(((int)Player.currentColorState + 1) % 4);
            }
            // The player starts 5 units left of the ring, level with it for SlideRing and 3 units
            // higher for SlideRingPassed.
            PlacePlayer(ring.transform.position.x - 5, ring.transform.position.y + (obstacle == "SlideRing" ? 0 : 3));
        }
        Run("wait 1");
        EndsTheRun(true);
        Assert.Equal(0, Score());
    }

    [Fact]
    public void SpeedRisesOnceEachPastFortyEightyAndOneTwenty()
    {
        float speed = Player.GetMovementSpeed();
        // Falls through up to 30 rings and stops once the score passes 120.
        for (int i = 0; i < 30 && Score() <= 120; i++)
        {
            FallThrough(TargetOf(Next<Ring>()));
            // Speed gains 0.1 for each full 40 in score minus one: scores 1 to 40 keep the start
            // speed, 41 to 80 add 0.1, and 121 adds 0.3. The comparison is to 3 decimal places.
            Assert.Equal(speed + 0.1f * ((Score() - 1) / 40), Player.GetMovementSpeed(), 3);
        }
        // Makes sure the third rise was actually reached.
        Assert.True(Score() > 120);
    }

    [Fact]
    public void MovingRingsAndColourLinesMove()
    {
        Ring ring = null;
        // Searches up to 20 rings for one, or its brother, with movesOnAxis set; a ring that stays
        // still is skipped by placing the player 4.5 units past it.
        for (int i = 0; i < 20 && ring == null; i++)
        {
            Ring next = Next<Ring>();
            ring = next.movesOnAxis ? next : next.brotherRing.movesOnAxis ? next.brotherRing : null;
            if (ring == null)
            {
                PlacePlayer(next.transform.position.x + 4.5f, 0);
                Run("wait 0.05");
            }
        }
        Assert.True(ring.lineRenderer.enabled);
        float y = ring.transform.position.y;
        Run("wait 0.5");
        Assert.NotEqual(y, ring.transform.position.y);
        // After half a second the ring's y must have changed and must still lie between
        // startPoint.y and endPoint.y.
        Assert.InRange(ring.transform.position.y, System.Math.Min(ring.startPoint.y, ring.endPoint.y), System.Math.Max(ring.startPoint.y, ring.endPoint.y));

        ColorLine line = null;
        for (int i = 0; i < 20 && line == null; i++)
        {
            ColorLine next = Next<ColorLine>();
            Run("wait 0.05");
            // A colour line counts as moving when its y is off 0 after a short wait; a line at 0
            // is skipped by placing the player 6 units past it.
            line = next.transform.position.y != 0 ? next : null;
            if (line == null)
            {
                PlacePlayer(next.transform.position.x + 6, 0);
            }
        }
        bool up = false, down = false;
        for (int i = 0; i < 14; i++)
        {
            y = line.transform.position.y;
            // Subtracting y puts the player 3 units left of the line at height 0 for half a
            // second; over 14 rounds the line must go both up and down and stay within -3 to 3.
            HoldAt(line.transform.position - new Vector3(3, y, 0), 0.5f);
            up |= line.transform.position.y > y;
            down |= line.transform.position.y < y;
            Assert.InRange(line.transform.position.y, -3, 3);
        }
        Assert.True(up && down);
    }

    [Fact]
    public void WithoutAdsTheReviveIsFreeAndNoDoubleCoinIsOffered()
    {
        // With no ad ready, the revive click must log nothing containing "ad " and must still open
        // the continue panel.
        Advertisement.ready = false;
        FallThrough(TargetOf(Next<Ring>()).brotherRing);
        Assert.DoesNotContain("ad ", Run("click ReviveButton"));
        Assert.True(Shown("ContinuePanel"));
        Run("click ContinueButton");
        // A second failure after the free revive must reach the game-over panel within 1.1
        // seconds, without the double-coin button.
        FallThrough(TargetOf(Next<Ring>()).brotherRing);
        Run("wait 1.1");
        Assert.True(Shown("GameOverPanel"));
        Assert.False(Shown("DoubleCoinButton"));
    }

    [Fact]
    public void ASkippedReviveAdSkipsToTheGameOverPanel()
    {
        // A skipped revive ad leads past the continue panel straight to game over.
        Advertisement.result = ShowResult.Skipped;
        FallThrough(TargetOf(Next<Ring>()).brotherRing);
        Run("click ReviveButton", "wait 0.2");
        Assert.False(Shown("ContinuePanel"));
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void MutedSoundPlaysNothingInTheGame()
    {
        // Turns sound off through pause and settings and returns to play; the output of the tap
        // and of scoring a ring must not mention sound.
        Run("click PauseButton", "click PauseMenuButton", "click SettingsButton", "click SoundButton", "click CloseSettingsButton", "click PlayButton");
        string log = Run("tap", "wait 0.3");
        log += Printed(() => FallThrough(TargetOf(Next<Ring>())));
        // A score of 2 shows the ring really was scored, so the silence is not just because
        // nothing happened.
        Assert.Equal(2, Score());
        Assert.DoesNotContain("sound", log);
    }
}

public class MenuRuleTests : HostTest
{
    [Fact]
    public void ProgressStringsAreExtendedWhenTheListsGrow()
    {
        // Stored strings that are shorter than the lists are padded with '0' after the relaunch,
        // keeping the existing characters: "11" becomes "110" for 3 skins and "110000" for 6
        // levels.
        PlayerPrefs.SetString("unlockedSkins", "11");
        PlayerPrefs.SetString("unlockedLevels", "11");
        PlayerPrefs.SetString("doneLevels", "1");
        Relaunch();
        Assert.Equal("110", PlayerPrefs.GetString("unlockedSkins"));
        Assert.Equal("110000", PlayerPrefs.GetString("unlockedLevels"));
        Assert.Equal("100000", PlayerPrefs.GetString("doneLevels"));
        Assert.True(MainGameManager.instance.IsSkinUnlocked(1));
    }

    [Fact]
    public void TheAdOfferMovesOnlyWhenTheLevelBeforeIsDone()
    {
        // Only the second character of doneLevels is set, so the level before the stored ad level
        // 3 is not done. levelIdAd must therefore stay 3, and unlockedLevels must stay as stored.
        PlayerPrefs.SetString("unlockedLevels", "110000");
        PlayerPrefs.SetString("doneLevels", "010000");
        PlayerPrefs.SetInt("levelIdAd", 3);
        Relaunch();
        Run("click LevelsButton");
        Assert.True(Find("3").transform.GetChild(3).gameObject.activeSelf);
        Assert.True(Find("2").transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("levelIdAd"));
        Assert.Equal("110000", PlayerPrefs.GetString("unlockedLevels"));
    }
}

public class LevelRuleTests : HostTest
{
    void Open(int level)
    {
        // Unlocks all six levels before relaunching, so the menu can open any level.
        PlayerPrefs.SetString("unlockedLevels", "111111");
        Relaunch();
        Run("click LevelsButton", "click " + level, "click OkButton");
    }

    void Drop(Levels_Ring ring, float dx, float dy)
    {
        Vector3 p = ring.transform.position;
        LevelPlayer.transform.position = new Vector3(p.x + dx, p.y + dy, 0);
        // Clearing the velocity keeps earlier motion from carrying over after the move.
        LevelPlayer._rb.velocity = Vector2.zero;
    }

    Levels_Ring First()
    {
        Levels_Ring ring = Levels_ColorManager.instance.linearListOfGameElements[0].GetComponent<Levels_Ring>();
        // Returns whichever ring of the first pair has the player's colour.
        return ring.currentColorState == LevelPlayer.currentColorState ? ring : ring.brotherRing;
    }

    /// <summary>
    /// Each (before, after) pair that 300 colour changes gave, in order.
    /// </summary>
    static (int, int)[] Changes(Func<int> before, Func<int, int> change)
    {
        // A set collapses repeats, so the result is the sorted distinct pairs; with four colours
        // it can hold at most 16.
        HashSet<(int, int)> seen = new HashSet<(int, int)>();
        for (int i = 0; i < 300; i++)
        {
            int from = before();
            seen.Add((from, change(from)));
        }
        return seen.OrderBy(p => p).ToArray();
    }

    [Fact]
    public void EachColourChangeGivesEveryOtherColourAndNeverTheSame()
    {
        (int, int)[] all = (from a in Enumerable.Range(0, 4) from b in Enumerable.Range(0, 4) where a != b select (a, b)).ToArray();
        // all has the 12 ordered pairs of different colours 0 to 3. Matching it exactly means each
        // change reached every other colour and never kept the same one.
        Run("click PlayButton");
        Assert.Equal(all, Changes(() => (int)Player.currentColorState, from => { Player.ChangeState(); return (int)Player.currentColorState; }));

        Open(0);
        Assert.Equal(all, Changes(() => (int)LevelPlayer.currentColorState, from => { LevelPlayer.ChangeState(); return (int)LevelPlayer.currentColorState; }));
        Levels_Ring ring = First();
        // Fills the element list with 600 references to this one ring, so the ring recoloured
        // below is the one read back.
        Levels_ColorManager.instance.linearListOfGameElements = Enumerable.Repeat(ring.gameObject, 600).ToArray();
        int next = 0;
        // The before value cycles 0, 1, 2, 3 through next++ % 4. Both rings are set to it before
        // the manager adjusts the next element.
        Assert.Equal(all, Changes(() => next++ % 4, from =>
        {
            ring.ChangeColorState(from);
            ring.brotherRing.ChangeColorState(from);
            Levels_ColorManager.instance.AdjustNextElementColor(from);
            // Reads the brother's colour if ring still has the old colour, otherwise ring's; a
            // result equal to from makes the match against all fail.
            return (int)(ring.currentColorState == (Colors)from ? ring.brotherRing : ring).currentColorState;
        }));
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void WhereTheTargetNeedsCombosARingPassedWithoutOneEndsTheRun(int level, bool ends)
    {
        Open(level);
        Advertisement.ready = false;
        // Drops the player 0.55 right of and 0.5 above the matching ring, with no ad ready.
        Drop(First(), 0.55f, 0.5f);
        Run("wait 0.8");
        Assert.Equal(ends, Levels_GameManager.instance.isGameOver());
        Assert.Equal(ends ? 0 : 1, Levels_GameManager.instance.GetScore());
    }

    [Theory]
    [InlineData(false, ShowResult.Finished)]
    [InlineData(true, ShowResult.Skipped)]
    public void ARevivesIsOfferedOnlyWhileAnAdIsReadyAndASkippedAdSkips(bool ready, ShowResult result)
    {
        Open(0);
        Advertisement.ready = ready;
        Advertisement.result = result;
        // The brother of the player-coloured ring is the one dropped onto, one unit left of it and
        // one above.
        Levels_Ring ring = First().brotherRing;
        Drop(ring, -1, 1);
        Run("wait 0.8");
        // The revive slider shows only when an ad is ready. Either way, game over follows within
        // 1.1 seconds, and the double-coin button appears only when ads were ready.
        Assert.Equal(ready, Shown("ReviveSlider"));
        if (ready)
        {
            Run("click ReviveButton");
        }
        Run("wait 1.1");
        Assert.True(Shown("GameOverPanel"));
        Assert.Equal(ready, Shown("DoubleCoinButton"));
    }
}
