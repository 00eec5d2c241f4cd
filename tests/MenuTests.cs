using UnityEngine;
using Xunit;

public class MenuTests : HostTest
{
    [Fact]
    public void Job1_LaunchShowsMenuWithProgressAndMusic()
    {
        Assert.Equal("Menu", Scene());
        Assert.Equal("100000", PlayerPrefs.GetString("unlockedLevels"));
        Assert.Equal("000000", PlayerPrefs.GetString("doneLevels"));
        Assert.Equal("100", PlayerPrefs.GetString("unlockedSkins"));
        Assert.Equal("Highscore: 0", TextOf("Highscore"));
        Assert.Equal("0", TextOf("Currency"));
        Assert.Equal("Skin0", Find("Body").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.True(Find("Music").GetComponent<AudioSource>().isPlaying);
    }
}
