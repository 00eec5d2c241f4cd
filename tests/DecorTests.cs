/*
 * Checks the moving decoration in the menu, the endless game and level 0: rays that turn, pulse
 * and change colour, ring arrows that light one at a time, and an info holder and marker that
 * track the player and camera. A coin must also circle its parent. One test walks all three scenes
 * in turn, so each check relies on the scene the clicks before it reached.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DecorTests : HostTest
{
    [Fact]
    public void Job29_RaysArrowsOrbitingCoinAndFollowers()
    {
        Transform rays = Find("Rays").transform;
        Color color = Find("Rays").GetComponent<Image>().color;
        Run("wait 1");
        Assert.NotEqual(0, rays.rotation.eulerAngles.z);
        Assert.InRange(rays.localScale.x, 1, 1.16f);
        Assert.NotEqual(1, rays.localScale.x);
        Assert.NotEqual(color, Find("Rays").GetComponent<Image>().color);

        Run("click PlayButton");
        Ring ring = TargetOf(Next<Ring>());
        Run("wait 0.5");
        SpriteRenderer[] arrows = ring.upArrows.GetComponent<ArrowsAnimation>().arrows;
        // Exactly one arrow is fully opaque; 0.25 s later the opaque one must sit at another
        // index.
        Assert.Single(arrows, a => a.color.a == 1);
        int lit = System.Array.FindIndex(arrows, a => a.color.a == 1);
        Run("wait 0.25");
        Assert.NotEqual(lit, System.Array.FindIndex(arrows, a => a.color.a == 1));
        Assert.Equal(Player.transform.position, Find("ColorInfoHolder").transform.position);
        Camera camera = Camera.main;
        Assert.Equal(camera.transform.position.x - 8.89f - 4, Find("CameraMarker").transform.position.x, 1);

        Run("click PauseButton", "click PauseMenuButton", "click LevelsButton", "click 0", "click OkButton", "wait 0.5");
        Transform coin = Find("OrbitingCoin0").transform;
        Vector3 centre = coin.parent.position;
        Vector3 before = coin.position;
        Run("wait 0.5");
        Assert.NotEqual(before, coin.position);
        Assert.InRange((coin.position - centre).magnitude, 1.1f, 1.9f);
    }
}
