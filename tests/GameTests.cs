/*
 * Drives the endless game through host commands, one scenario per test: flight and camera, pooled
 * obstacles and their colours, rings and combos, colour lines, turning circles, slide rings,
 * coins, worm launchers, revives, pause and two power-ups. Each test starts in the Game scene on a
 * fresh PlayerPrefs file, so currency begins at zero. Obstacles are reached through Next, which
 * jumps the player ahead until one is active. Scoring comes from PlacePlayer or FallThrough rather
 * than real flight. Setting gravityScale to zero keeps the player on one line so it meets an
 * obstacle at a chosen height.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The PlayButton click in GameTest's constructor means every test body begins in a running endless
/// game.
/// </summary>
public class GameTests : GameTest
{
    [Fact]
    public void Job9_FlightFlapsMovesWrapsBurstsAndCameraFollows()
    {
        Camera camera = Camera.main;
        // The camera-minus-player x offset; it is compared again after half a second, so the
        // camera must keep a fixed lead.
        float offset = camera.transform.position.x - Player.transform.position.x;
        string flap = Run("tap", "wait 0.05");
        Assert.Contains("sound flap", flap);
        Assert.True(Player._rb.velocity.y > 0);
        // Right after a tap the front wing is at 50 degrees; 0.3 s later it must be back at 0.
        Assert.Equal(50, Find("WingFront").transform.localRotation.eulerAngles.z, 1);
        Run("wait 0.3");
        Assert.Equal(0, Find("WingFront").transform.localRotation.eulerAngles.z, 1);

        float x = Player.transform.position.x;
        Run("wait 0.5");
        // 1.15 units in 0.5 s is a horizontal speed of about 2.3 units per second, compared after
        // rounding to one decimal place.
        Assert.Equal(x + 1.15f, Player.transform.position.x, 1);
        Assert.Equal(offset, camera.transform.position.x - Player.transform.position.x, 1);

        // Placing the player just above 5 and waiting 0.02 s must leave it below -4.9, so leaving
        // the top edge wraps it to the bottom.
        PlacePlayer(Player.transform.position.x, 5.1f);
        Run("wait 0.02");
        Assert.True(Player.transform.position.y < -4.9f);

        PlacePlayer(Player.transform.position.x, 0);
        x = Player.transform.position.x;
        // Two flights from y = 0: key A then 0.25 s, and plain flight for 0.27 s. The burst flight
        // must still cover more than 0.1 units further, despite its shorter time.
        Run("key A", "wait 0.25");
        float burst = Player.transform.position.x - x;
        PlacePlayer(Player.transform.position.x, 0);
        x = Player.transform.position.x;
        Run("wait 0.27");
        Assert.True(burst > Player.transform.position.x - x + 0.1f);

        // The first planet found must drift left and show some rotation after half a second.
        PlanetBasic planet = Object.FindObjectsOfType<PlanetBasic>().First();
        Vector3 before = planet.transform.position;
        Run("wait 0.5");
        Assert.True(planet.transform.position.x < before.x);
        Assert.NotEqual(0, planet.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void Job10_ObstaclesAheadFromPoolsColouredFromThePlayer()
    {
        Run("wait 0.1");
        SpawnManager spawner = SpawnManager.instance;
        float x = Player.transform.position.x;
        // After 0.1 s the last spawned object must already sit at least 18 units (30 − 12) ahead
        // of the player.
        Assert.True(spawner.lastDequeuedObject.transform.position.x >= x + 30 - 12);

        Ring first = Next<Ring>();
        // A ring and its brother never share a colour.
        Assert.NotEqual(first.currentColorState, first.brotherRing.currentColorState);
        // Over four colour changes, only the ring matching the player's current colour shows its
        // up arrows; TargetOf picks that ring again on each pass.
        for (int i = 0; i < 4; i++)
        {
            Assert.True(TargetOf(first).upArrows.activeSelf);
            Assert.False(TargetOf(first).brotherRing.upArrows.activeSelf);
            Player.ChangeState();
        }
        Ring target = TargetOf(first);

        // Falling through the matching ring scores 2.
        FallThrough(target);
        Assert.Equal(2, Score());
        // After the pass, every unscored ring ahead has one of its pair in the player's new
        // colour, so a way through always exists.
        foreach (Ring ring in Object.FindObjectsOfType<Ring>().Where(r => r.transform.position.x > Player.transform.position.x && !r.gotPoint))
        {
            Assert.True(ring.currentColorState == Player.currentColorState || ring.brotherRing.currentColorState == Player.currentColorState);
        }

        Run("wait 0.5");
        // Half a second after the pass the ring is deactivated. The loop then jumps ahead up to
        // ten times, asking for a coin group each time, until this same object is active again,
        // and it must come back with gotPoint cleared.
        Assert.False(target.gameObject.activeSelf);
        for (int i = 0; i < 10 && !target.gameObject.activeSelf; i++)
        {
            Next<CoinGroup>();
            PlacePlayer(spawner.lastDequeuedObject.transform.position.x - 5, 0);
            Run("wait 0.05");
        }
        Assert.True(target.gameObject.activeSelf);
        Assert.False(target.gotPoint);
    }

    [Fact]
    public void Job11_FallingThroughScoresACleanPassIsAComboAndTheRimStopsTheBird()
    {
        Colors before = Player.currentColorState;
        FallThrough(TargetOf(Next<Ring>()));
        // One clean pass sets the multiplier text to X2 and changes the player's colour.
        Assert.Equal("X2", TextOf("Multiplier"));
        Assert.NotEqual(before, Player.currentColorState);
        Ring target = TargetOf(Next<Ring>());
        // The point 1 unit right of the ring centre is taken as the rim. The player is set 0.6
        // left of it and 0.2 above, with gravity off, so it presses against that side.
        Vector3 rim = target.transform.position + new Vector3(1, 0, 0);
        PlacePlayer(rim.x - 0.6f, rim.y + 0.2f);
        Player._rb.gravityScale = 0;
        Run("wait 0.3");
        // Touching the rim stops the bird without showing the combo circle or smoke.
        Assert.False(Player.move);
        Assert.False(Shown("CircleMultiplier"));
        Assert.False(Shown("Smoke"));
        Player._rb.gravityScale = 1;
        // With gravity back, the same ring is passed. The score goes from 2 to 3, so this pass
        // adds 1.
        FallThrough(target);
        Assert.Equal(3, Score());
        Assert.True(Player.move);
        Assert.False(Shown("CircleMultiplier"));
    }

    [Fact]
    public void Job12_PassingAColourLineScoresAndChangesColour()
    {
        ColorLine line = Next<ColorLine>();
        Run("wait 0.05");
        Colors before = Player.currentColorState;
        // The player starts 1 unit before the line at its height, with gravity off, so it flies
        // straight through within 1 s.
        PlacePlayer(line.transform.position.x - 1, line.transform.position.y);
        Player._rb.gravityScale = 0;
        Run("wait 1");
        Assert.Equal(1, Score());
        Assert.NotEqual(before, Player.currentColorState);
        // A passed line scores 1, changes the colour and deactivates itself.
        Assert.False(line.gameObject.activeSelf);
    }

    [Fact]
    public void Job13_LeavingTheSegmentOfThePlayersColourScores()
    {
        FourColorLine line = Next<FourColorLine>();
        Run("wait 0.05");
        // Finds the segment of the player's colour and lines the player up with its height.
        GameObject segment = line.colorObjects.First(s => s.GetComponent<FourColorLineCollision>().currentColorState == Player.currentColorState);
        PlacePlayer(line.transform.position.x - 1, segment.transform.position.y);
        Player._rb.gravityScale = 0;
        Run("wait 1");
        Assert.Equal(1, Score());
        // Leaving through the matching segment scores 1 without ending the run.
        Assert.False(GameManager.instance.isGameOver());
        Assert.False(line.gameObject.activeSelf);
    }

    [Fact]
    public void Job14_TouchingTheOrbitingElementOfThePlayersColourScores()
    {
        FourCircle circle = Next<FourCircle>();
        Run("wait 0.05");
        Vector3 first = circle.elements[0].transform.position;
        Run("wait 0.1");
        // Element 0 must move within 0.1 s, so the circle is turning.
        Assert.NotEqual(first, circle.elements[0].transform.position);
        GameObject element = circle.elements.First(e => e.GetComponent<FourCircleCollision>().currentColorState == Player.currentColorState);
        // Placing the player on the matching element scores at once and switches on that element's
        // first child; 0.4 s later the whole circle is inactive.
        PlacePlayer(element.transform.position.x, element.transform.position.y);
        Run("wait 0.05");
        Assert.Equal(1, Score());
        Assert.True(element.transform.GetChild(0).gameObject.activeSelf);
        Run("wait 0.4");
        Assert.False(circle.gameObject.activeSelf);
        Assert.False(GameManager.instance.isGameOver());
    }

    [Fact]
    public void Job15_SlideRingDashesScoresAndPaysFiveCoinPickups()
    {
        SlideRing ring = Next<SlideRing>();
        // Base speed before the dash. During the dash it must be exactly 8 higher, and the player
        // must be held at the ring's height, rounded to whole units.
        float speed = Player.GetMovementSpeed();
        PlacePlayer(ring.transform.position.x - 5, ring.transform.position.y);
        string log = Run("wait 0.4");
        Assert.Contains("sound vacuumSfx", log);
        Assert.True(Player.enteredVacuum);
        Assert.Equal(speed + 8, Player.GetMovementSpeed(), 3);
        Assert.Equal(ring.transform.position.y, Player.transform.position.y, 0);
        Run("wait 1");
        Assert.False(Player.enteredVacuum);
        Assert.Equal(speed, Player.GetMovementSpeed(), 3);
        // When the dash ends, speed is back to base, one point is scored, currency is 10 and the
        // run goes on.
        Assert.Equal(1, Score());
        Assert.Equal(10, PlayerPrefs.GetInt("currency"));
        Assert.False(GameManager.instance.isGameOver());

        SlideRing again = null;
        // Jumps ahead up to 20 times until this same slide ring is active again. Other slide rings
        // are skipped by landing 6 units beyond them; the wanted one is approached from 5 units
        // before.
        for (int i = 0; i < 20 && again != ring; i++)
        {
            again = Next<SlideRing>();
            PlacePlayer(again.transform.position.x + (again == ring ? -5 : 6), 0);
            Run("wait 0.05");
        }
        Assert.Equal(ring, again);
        // One colour change makes the player match this ring. Entering 3 units above its centre
        // with gravity off must then end the run.
        Player.ChangeState();
        Assert.Equal(Player.currentColorState, ring.currentColorState);
        PlacePlayer(ring.transform.position.x - 5, ring.transform.position.y + 3);
        Player._rb.gravityScale = 0;
        Run("wait 1");
        Assert.True(GameManager.instance.isGameOver());
    }

    [Fact]
    public void Job16_EachCoinOfAGroupAddsOneWithSteppingSound()
    {
        CoinGroup group = Next<CoinGroup>();
        PlacePlayer(group.transform.position.x - 3, group.transform.position.y);
        Player._rb.gravityScale = 0;
        string log = Run("wait 2.2");
        Assert.Equal(5, PlayerPrefs.GetInt("currency"));
        Assert.Equal("5", TextOf("Coins"));
        Assert.Contains("sound coin1", log);
        Assert.Contains("sound coin4", log);
        Assert.False(group.transform.GetChild(0).gameObject.activeSelf);
        PlacePlayer(group.transform.position.x + 8, 0);
        Run("wait 0.05");
        Assert.False(group.gameObject.activeSelf);
        for (int i = 0; i < 20 && !group.gameObject.activeSelf; i++)
        {
            PlacePlayer(SpawnManager.instance.lastDequeuedObject.transform.position.x - 5, 0);
            Run("wait 0.05");
        }
        Assert.True(group.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void Job17_WormLauncherFiresAndAGrenadeHitEndsTheRun()
    {
        // The object Peek returns from the worm-planet pool is scaled to 1.5 before spawning, so
        // the end of the test can check that reuse keeps that scale.
        GameObject sized = Object.FindObjectsOfType<Pool>().First(p => p.prefab.GetComponent<WormPlanet>() != null).pool.Peek();
        sized.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        WormPlanet planet = Next<WormPlanet>();
        Vector3 launcher = planet.grenadeLauncher.transform.position;
        // From 7 units before the launcher, level with it and with gravity off, the launcher fires
        // within 1.5 s. A second later the grenade has ended the run and its explosion is playing.
        PlacePlayer(launcher.x - 7, launcher.y);
        Player._rb.gravityScale = 0;
        string log = Run("wait 1.5");
        Assert.Contains("sound launch_missile", log);
        Assert.True(planet.grenadeLauncher.projectile.launched);
        Run("wait 1");
        Assert.True(GameManager.instance.isGameOver());
        Assert.True(planet.grenadeLauncher.projectile.explosion_PS.isPlaying);

        // used records that the scaled object has been active, and passed that it went inactive
        // afterwards. The loop makes up to 200 jumps and stops once the object is active again.
        bool used = false, passed = false;
        for (int i = 0; i < 200 && !(passed && sized.activeSelf); i++)
        {
            used |= sized.activeSelf;
            passed |= used && !sized.activeSelf;
            PlacePlayer(SpawnManager.instance.lastDequeuedObject.transform.position.x - 5, 0);
            Run("wait 0.05");
        }
        Assert.True(passed && sized.activeSelf);
        // The 1.5 scale set before the first use is still there after the object is reused.
        Assert.Equal(1.5f, sized.transform.localScale.x);
    }

    [Fact]
    public void Job18_TouchingABlackLineEndsTheRun()
    {
        SlideRing ring = Next<SlideRing>();
        // Child 8 of the slide ring is used as the rail; hovering 0.4 above it ends the run within
        // 0.2 s.
        Transform rail = ring.transform.GetChild(8);
        PlacePlayer(rail.position.x, rail.position.y + 0.4f);
        Run("wait 0.2");
        Assert.True(GameManager.instance.isGameOver());
    }

    [Fact]
    public void Job19_CombosRaiseTheMultiplierWithTheirEffects()
    {
        RectTransform circle = GameManager.instance.circleMultiplierUI.GetComponent<RectTransform>();
        // The combo circle's x before any pass. It must stay there through X4 and move 10 to the
        // right only on the fourth pass.
        float circleX = circle.anchoredPosition.x;
        // First clean pass: 2 points and X2, a black FireCombo image, smoke without fire, an
        // active combo text image and a shaking camera.
        FallThrough(TargetOf(Next<Ring>()));
        Assert.Equal(2, Score());
        Assert.Equal("X2", TextOf("Multiplier"));
        Assert.Equal(new Color(0, 0, 0, 1), Find("FireCombo").GetComponent<Image>().color);
        Assert.True(Player.smoke.gameObject.activeSelf);
        Assert.False(Player.fire.gameObject.activeSelf);
        Assert.Contains(GameManager.instance.ComboTextImages, i => i.gameObject.activeSelf);
        Assert.True(Camera.main.GetComponent<CameraFollow>().shaking);

        FallThrough(TargetOf(Next<Ring>()));
        FallThrough(TargetOf(Next<Ring>()));
        // Passes add 2, then 3 and 4, giving 9 at X4; FireCombo is no longer black and fire and
        // sparks show. The fourth pass adds 5 to reach 14.
        Assert.Equal(9, Score());
        Assert.Equal("X4", TextOf("Multiplier"));
        Assert.NotEqual(new Color(0, 0, 0, 1), Find("FireCombo").GetComponent<Image>().color);
        Assert.True(Player.fire.gameObject.activeSelf && Player.sparks.gameObject.activeSelf);
        Assert.Equal(circleX, circle.anchoredPosition.x);

        FallThrough(TargetOf(Next<Ring>()));
        Assert.Equal("14", TextOf("Score"));
        Assert.Equal(circleX + 10, circle.anchoredPosition.x);
    }

    [Fact]
    public void Job20_OneReviveThroughAnAdThenTheGameOverPanel()
    {
        // Collecting a coin group first gives 5 currency, which the game-over panel later shows
        // and doubles.
        CoinGroup group = Next<CoinGroup>();
        PlacePlayer(group.transform.position.x - 3, 0);
        Player._rb.gravityScale = 0;
        Run("wait 2.2");
        Player._rb.gravityScale = 1;
        Ring ring = TargetOf(Next<Ring>());
        // Falling through the ring of the wrong colour opens the revive panel with timeScale 0.
        // The skip button appears only after the 3 s wait, when the counter reads 2.
        FallThrough(ring.brotherRing);
        Assert.True(Shown("RevivePanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(Shown("SkipButton"));
        Run("wait 3");
        Assert.True(Shown("SkipButton"));
        Assert.Equal("2", TextOf("ReviveCounter"));

        // x of the last spawned object. The revive puts the player 6 units before it, to one
        // decimal place, and holds time at 0 on the continue panel.
        float last = SpawnManager.instance.lastDequeuedObject.transform.position.x;
        string log = Run("click ReviveButton");
        Assert.Contains("ad rewardedVideo: Finished", log);
        Assert.True(Shown("ContinuePanel"));
        Assert.Equal(last - 6, Player.transform.position.x, 1);
        Assert.Equal(0, Time.timeScale);
        Run("click ContinueButton");
        Assert.False(Shown("ContinuePanel"));
        Assert.Equal(1, Time.timeScale);

        // A second failure gives no revive; the game-over panel follows after 1.1 s.
        FallThrough(TargetOf(Next<Ring>()).brotherRing);
        Assert.False(Shown("RevivePanel"));
        Run("wait 1.1");
        Assert.True(Shown("GameOverPanel"));
        Run("wait 2.5");
        Assert.Equal("0", TextOf("GameOverScore"));
        Assert.Equal("5", TextOf("GameOverCoins"));
        Assert.Equal("0", TextOf("GameOverBest"));
        Assert.Equal("DeadSkin0", Find("DeadBodyImage").GetComponent<Image>().sprite.name);
        Assert.False(MainGameManager.instance.GetNewHighScoreHome());

        // Advertisement.result sets the ad outcome. A skipped ad leaves currency at 5; a finished
        // one doubles it to 10 and hides the button.
        Advertisement.result = ShowResult.Skipped;
        Run("click DoubleCoinButton", "wait 1.5");
        Assert.Equal(5, PlayerPrefs.GetInt("currency"));
        Advertisement.result = ShowResult.Finished;
        Run("click DoubleCoinButton", "wait 1.5");
        Assert.Equal("10", TextOf("GameOverCoins"));
        Assert.Equal(10, PlayerPrefs.GetInt("currency"));
        Assert.False(Shown("DoubleCoinButton"));

        Run("click ReplayButton");
        // After a replay, failing again must reach the game-over panel within 5 s with no click.
        FallThrough(TargetOf(Next<Ring>()).brotherRing);
        Run("wait 5");
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void Job21_PauseResumeReplayAndBackToTheMenu()
    {
        Run("wait 0.5", "click PauseButton");
        Assert.True(Shown("PausePanel"));
        float x = Player.transform.position.x;
        Run("wait 1");
        // While paused, the player's x stays the same for 1 s; after resuming it advances more
        // than 1 unit in 0.5 s.
        Assert.Equal(x, Player.transform.position.x);
        Run("click ResumeButton", "wait 0.5");
        Assert.False(Shown("PausePanel"));
        Assert.True(Player.transform.position.x > x + 1);

        FallThrough(TargetOf(Next<Ring>()).brotherRing);
        // A wrong ring, 3 s for the skip button, then skip brings the game-over panel.
        Run("wait 3", "click SkipButton", "wait 0.2");
        Assert.True(Shown("GameOverPanel"));
        Run("click ReplayButton");
        // Replay reloads the Game scene with score 0. Leaving through the pause menu must restore
        // timeScale 1.
        Assert.Equal("Game", Scene());
        Assert.Equal(0, Score());
        Assert.False(Shown("GameOverPanel"));
        Run("click PauseButton", "click PauseMenuButton");
        Assert.Equal("Menu", Scene());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job22_SlowMotionPowerUpSlowsTimeForFiveSeconds()
    {
        SlowMotionPowerUp powerUp = Next<SlowMotionPowerUp>();
        // Just past the power-up, so the four circle 5 behind it, flown past, is taken back.
        Vector3 spot = powerUp.transform.position + new Vector3(0.2f, 0, 0);
        PlacePlayer(spot.x, spot.y);
        Player._rb.gravityScale = 0;
        Run("wait 0.05");
        // Touching the power-up shows its button and deactivates it. Clicking the button plays the
        // sound, sets timeScale to 0.7 and bloom intensity to 10.
        Assert.True(Shown("SlowMotionButton"));
        Assert.False(powerUp.gameObject.activeSelf);

        string log = Run("click SlowMotionButton");
        Assert.Contains("sound slowMotionSfx", log);
        Assert.Equal(0.7f, Time.timeScale);
        Assert.Equal(10, Player.postProcessingProfiler.bloom.settings.bloom.intensity);
        Run("wait 1.1");
        // 1.1 s into the effect the counter reads 4. Holding for 4 more seconds in 0.5 s steps
        // passes the five-second mark, which restores timeScale 1 and bloom 1 and hides the
        // button.
        Assert.Equal("4", TextOf("SlowMotionCounter"));
        HoldAt(spot, 4);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Player.postProcessingProfiler.bloom.settings.bloom.intensity);
        Assert.False(Shown("SlowMotionButton"));
        Assert.False(GameManager.instance.isGameOver());
    }

    [Fact]
    public void Job23_MagnetPullsNearbyCoinsUntilItEnds()
    {
        AssimilatePowerUp magnet = Next<AssimilatePowerUp>();
        Vector3 spot = magnet.transform.position;
        // On the magnet with gravity off, within 0.05 s its sound plays, the power-up flag is set
        // and wave1 is enabled.
        PlacePlayer(spot.x, spot.y);
        Player._rb.gravityScale = 0;
        string log = Run("wait 0.05");
        Assert.Contains("sound magnetSfx", log);
        Assert.True(Player.IsAssimilatePowerUp());
        Assert.True(Player.wave1.enabled);
        HoldAt(spot, 1);
        // After a 1 s hold, 3 or 4 currency has been collected, and child 4 of the magnet's parent
        // is still active.
        Assert.InRange(PlayerPrefs.GetInt("currency"), 3, 4);
        Assert.True(magnet.transform.parent.GetChild(4).gameObject.activeSelf);
        // Nine more seconds, about 10 in total, end the effect.
        HoldAt(spot, 9);
        Assert.False(Player.IsAssimilatePowerUp());
        Assert.False(Player.wave1.enabled);
    }
}
