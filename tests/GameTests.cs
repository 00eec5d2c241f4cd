using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest
{
    static Ring TargetOf(Ring ring)
    {
        return ring.currentColorState == Player.currentColorState ? ring : ring.brotherRing;
    }

    /// <summary>
    /// Drops the player through the ring of its colour from above.
    /// </summary>
    protected void FallThrough(Ring ring)
    {
        Vector3 p = ring.transform.position;
        PlacePlayer(p.x - 1, p.y + 1);
        Run("wait 0.8");
    }

    [Fact]
    public void Job9_FlightFlapsMovesWrapsBurstsAndCameraFollows()
    {
        Camera camera = Camera.main;
        float offset = camera.transform.position.x - Player.transform.position.x;
        string flap = Run("tap", "wait 0.05");
        Assert.Contains("sound flap", flap);
        Assert.True(Player._rb.velocity.y > 0);
        Assert.Equal(50, Find("WingFront").transform.localRotation.eulerAngles.z, 1);
        Run("wait 0.3");
        Assert.Equal(0, Find("WingFront").transform.localRotation.eulerAngles.z, 1);

        float x = Player.transform.position.x;
        Run("wait 0.5");
        Assert.Equal(x + 1.15f, Player.transform.position.x, 1);
        Assert.Equal(offset, camera.transform.position.x - Player.transform.position.x, 1);

        PlacePlayer(Player.transform.position.x, 5.1f);
        Run("wait 0.02");
        Assert.True(Player.transform.position.y < -4.9f);

        PlacePlayer(Player.transform.position.x, 0);
        x = Player.transform.position.x;
        Run("key A", "wait 0.25");
        float burst = Player.transform.position.x - x;
        PlacePlayer(Player.transform.position.x, 0);
        x = Player.transform.position.x;
        Run("wait 0.27");
        Assert.True(burst > Player.transform.position.x - x + 0.1f);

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
        Assert.True(spawner.lastDequeuedObject.transform.position.x >= x + 30 - 12);

        Ring first = Next<Ring>();
        Ring target = TargetOf(first);
        Assert.NotEqual(first.currentColorState, first.brotherRing.currentColorState);
        Assert.True(target.upArrows.activeSelf);
        Assert.False(target.brotherRing.upArrows.activeSelf);

        FallThrough(target);
        Assert.Equal(2, Score());
        foreach (Ring ring in Object.FindObjectsOfType<Ring>().Where(r => r.transform.position.x > Player.transform.position.x && !r.gotPoint))
        {
            Assert.True(ring.currentColorState == Player.currentColorState || ring.brotherRing.currentColorState == Player.currentColorState);
        }

        Run("wait 0.5");
        Assert.False(first.gameObject.activeSelf);
        for (int i = 0; i < 10 && !first.gameObject.activeSelf; i++)
        {
            Next<CoinGroup>();
            PlacePlayer(spawner.lastDequeuedObject.transform.position.x - 5, 0);
            Run("wait 0.05");
        }
        Assert.True(first.gameObject.activeSelf);
        Assert.False(first.gotPoint);
    }

    [Fact]
    public void Job11_FallingThroughTheRingOfThePlayersColourScoresACombo()
    {
        Ring target = TargetOf(Next<Ring>());
        Colors before = Player.currentColorState;
        FallThrough(target);
        Assert.Equal(2, Score());
        Assert.NotEqual(before, Player.currentColorState);
        Assert.False(GameManager.instance.isGameOver());
        Assert.Equal(9, target.gameObject.layer);
    }

    [Fact]
    public void Job12_PassingAColourLineScoresAndChangesColour()
    {
        ColorLine line = Next<ColorLine>();
        Run("wait 0.05");
        Colors before = Player.currentColorState;
        PlacePlayer(line.transform.position.x - 1, line.transform.position.y);
        Player._rb.gravityScale = 0;
        Run("wait 1");
        Assert.Equal(1, Score());
        Assert.NotEqual(before, Player.currentColorState);
        Assert.False(line.gameObject.activeSelf);
    }

    [Fact]
    public void Job13_LeavingTheSegmentOfThePlayersColourScores()
    {
        FourColorLine line = Next<FourColorLine>();
        Run("wait 0.05");
        GameObject segment = line.colorObjects.First(s => s.GetComponent<FourColorLineCollision>().currentColorState == Player.currentColorState);
        PlacePlayer(line.transform.position.x - 1, segment.transform.position.y);
        Player._rb.gravityScale = 0;
        Run("wait 1");
        Assert.Equal(1, Score());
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
        Assert.NotEqual(first, circle.elements[0].transform.position);
        GameObject element = circle.elements.First(e => e.GetComponent<FourCircleCollision>().currentColorState == Player.currentColorState);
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
        Assert.Equal(1, Score());
        Assert.Equal(10, PlayerPrefs.GetInt("currency"));
        Assert.False(GameManager.instance.isGameOver());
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
    }

    [Fact]
    public void Job17_WormLauncherFiresAndAGrenadeHitEndsTheRun()
    {
        WormPlanet planet = Next<WormPlanet>();
        Vector3 launcher = planet.grenadeLauncher.transform.position;
        PlacePlayer(launcher.x - 7, launcher.y);
        Player._rb.gravityScale = 0;
        string log = Run("wait 1.5");
        Assert.Contains("sound launch_missile", log);
        Assert.True(planet.grenadeLauncher.projectile.launched);
        Run("wait 1");
        Assert.True(GameManager.instance.isGameOver());
        Assert.True(planet.grenadeLauncher.projectile.explosion_PS.isPlaying);
    }

    [Fact]
    public void Job18_TouchingABlackLineEndsTheRun()
    {
        SlideRing ring = Next<SlideRing>();
        Transform rail = ring.transform.GetChild(8);
        PlacePlayer(rail.position.x, rail.position.y + 0.4f);
        Run("wait 0.2");
        Assert.True(GameManager.instance.isGameOver());
    }
}
