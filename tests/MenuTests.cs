/*
 * Covers the menu scene and the state kept in PlayerPrefs: defaults on first launch, highscore and
 * currency read back after Relaunch, and the one-time record celebration. It also covers moving
 * between scenes, settings panels, music and sound toggles, external links, the review reminder
 * counted over launches, and buying and wearing skins. Relaunch restarts on the same prefs file,
 * so whatever was set or saved before it is what the next launch reads.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : HostTest
{
    static MainGameManager Main
    {
        // Shortcut to the menu manager for the currency and skin calls in Job8.
        get { return MainGameManager.instance; }
    }

    [Fact]
    public void Job1_LaunchShowsMenuWithProgressAndMusic()
    {
        Assert.Equal("Menu", Scene());
        // Defaults on a fresh prefs file: only level 0 unlocked, no level done, only skin 0
        // unlocked.
        Assert.Equal("100000", PlayerPrefs.GetString("unlockedLevels"));
        Assert.Equal("000000", PlayerPrefs.GetString("doneLevels"));
        Assert.Equal("100", PlayerPrefs.GetString("unlockedSkins"));
        Assert.Equal("Highscore: 0", TextOf("Highscore"));
        Assert.Equal("0", TextOf("Currency"));
        Assert.Equal("Skin0", Find("Body").GetComponent<Image>().sprite.name);
        Assert.True(Find("Music").GetComponent<AudioSource>().isPlaying);

        // Values written straight to PlayerPrefs before Relaunch must appear in the menu texts.
        PlayerPrefs.SetInt("Highscore", 7);
        PlayerPrefs.SetInt("currency", 12);
        Relaunch();
        Assert.Equal("Highscore: 7", TextOf("Highscore"));
        Assert.Equal("12", TextOf("Currency"));
    }

    [Fact]
    public void Job2_NewRecordIsCelebratedOnceInTheMenu()
    {
        Run("click PlayButton");
        // One clean pass scores 2, then a wrong ring ends the run, so the saved highscore is 2.
        FallThrough(TargetOf(Next<Ring>()));
        FallThrough(TargetOf(Next<Ring>()).brotherRing);
        Run("wait 3", "click SkipButton", "wait 0.2");
        Assert.Equal(2, PlayerPrefs.GetInt("Highscore"));
        string log = Run("click GameOverMenuButton");
        // Back in the menu, the record sound, particles and animator trigger fire. The shown
        // highscore counts up: 1 after 1 s, 2 after another 1.5 s.
        Assert.Contains("sound record", log);
        Assert.True(Find("Highscore").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Find("Highscore").GetComponent<Animator>().parameters["NewHighscoreTrigger"]);
        Run("wait 1");
        Assert.Equal("Highscore: 1", TextOf("Highscore"));
        Run("wait 1.5");
        Assert.Equal("Highscore: 2", TextOf("Highscore"));
        Run("click PlayButton", "click PauseButton");
        // A second return to the menu brings no celebration.
        Assert.DoesNotContain("sound record", Run("click PauseMenuButton"));
        Assert.Equal("Highscore: 2", TextOf("Highscore"));
    }

    [Fact]
    public void Job3_MenuNavigationAndTheWayBack()
    {
        Run("click PlayButton");
        Assert.Equal("Game", Scene());
        Run("click PauseButton", "click PauseMenuButton");
        Assert.Equal("Menu", Scene());
        Run("click LevelsButton");
        Assert.Equal("LevelSelector", Scene());
        Run("click BackButton");
        Assert.Equal("Menu", Scene());
        Run("click LevelsButton", "click 0", "click OkButton");
        Assert.Equal("0", Scene());
        Run("click PauseButton", "click PauseMenuButton");
        Assert.Equal("Menu", Scene());
        string log = Run("click SkinShopButton", "click LeaderboardButton");
        // A scene that cannot be loaded logs an error and leaves the menu open.
        Assert.Contains("Error: Scene 'SkinShop' couldn't be loaded", log);
        Assert.Contains("Error: Scene 'Leaderboard' couldn't be loaded", log);
        Assert.Equal("Menu", Scene());
    }

    [Fact]
    public void Job4_MenuPanelsOpenAndClose()
    {
        Run("click SettingsButton");
        Assert.True(Shown("SettingsPanel"));
        // Each settings sub-panel opens with its Button and closes with Close plus the same name
        // plus Button.
        foreach (string name in new[] { "Tutorial", "About", "Contact" })
        {
            Run("click " + name + "Button");
            Assert.True(Shown(name + "Panel"));
            Run("click Close" + name + "Button");
            Assert.False(Shown(name + "Panel"));
        }
        Run("click CloseSettingsButton");
        Assert.False(Shown("SettingsPanel"));
        Run("click CoinsButton");
        Assert.True(Shown("CoinsPurchasePanel"));
        Run("click CloseCoinsButton");
        Assert.False(Shown("CoinsPurchasePanel"));
    }

    [Fact]
    public void Job5_MusicAndSoundTogglesAreSavedAcrossLaunches()
    {
        AudioSource music = Find("Music").GetComponent<AudioSource>();
        // Music off stops playback and dims MusicText to alpha 0.3. Sound off silences the UI
        // sound that closing and reopening settings would log.
        Run("click SettingsButton", "click MusicButton");
        Assert.False(music.isPlaying);
        Assert.Equal(0.3f, Find("MusicText").GetComponent<Text>().color.a);
        Run("click SoundButton");
        Assert.DoesNotContain("sound", Run("click CloseSettingsButton", "click SettingsButton"));

        // Both settings hold across a relaunch. Turning them back on restores playback and alpha
        // 1, and closing settings logs ui_sound again.
        Relaunch();
        Assert.False(Find("Music").GetComponent<AudioSource>().isPlaying);
        Assert.DoesNotContain("sound", Run("click SettingsButton"));
        Assert.Equal(0.3f, Find("MusicText").GetComponent<Text>().color.a);
        Assert.Equal(0.3f, Find("SoundButton").GetComponent<Image>().color.a);
        Run("click MusicButton");
        Assert.True(Find("Music").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, Find("MusicButton").GetComponent<Image>().color.a);
        Run("click SoundButton");
        Assert.Contains("sound ui_sound", Run("click CloseSettingsButton"));
    }

    [Fact]
    public void Job6_InstagramButtonOpensItsLink()
    {
        // The Instagram button logs an open command for its profile link.
        Assert.Contains("open instagram://user?username=bellelia_games", Run("click InstagramButton"));
    }

    [Fact]
    public void Job7_ReviewReminderOnTheFifthLaunchUntilReviewed()
    {
        // The constructor is launch 1, so these relaunches are launches 2 to 4, with no reminder;
        // the fifth launch shows it.
        for (int launch = 2; launch <= 4; launch++)
        {
            Relaunch();
            Assert.False(Shown("ReviewReminderPanel"));
        }
        Relaunch();
        Assert.True(Shown("ReviewReminderPanel"));
        // Reviewing logs a market link and hides the panel, which stays away through launch 10.
        Assert.Contains("open market://details?id=", Run("click ReviewButton"));
        Assert.False(Shown("ReviewReminderPanel"));
        for (int launch = 6; launch <= 10; launch++)
        {
            Relaunch();
        }
        Assert.False(Shown("ReviewReminderPanel"));
    }

    [Theory]
    [InlineData("LaterButton", true)]
    [InlineData("NoButton", false)]
    public void ReviewReminderLaterOnlyHidesItAndNoEndsIt(string answer, bool shownAgain)
    {
        // After reaching the reminder on launch 5, Later and No both close it without opening
        // anything; by launch 10 only Later lets it return.
        for (int launch = 2; launch <= 5; launch++)
        {
            Relaunch();
        }
        Assert.DoesNotContain("open", Run("click " + answer));
        Assert.False(Shown("ReviewReminderPanel"));
        for (int launch = 6; launch <= 10; launch++)
        {
            Relaunch();
        }
        Assert.Equal(shownAgain, Shown("ReviewReminderPanel"));
    }

    [Fact]
    public void Job8_SkinsAreBoughtOnceAndDressThePlayerEverywhere()
    {
        PlayerPrefs.SetInt("currency", 150);
        Relaunch();
        // With 150 currency, withdrawing 200 leaves it untouched. Buying skin 1 at its cost leaves
        // 50.
        Main.WithDrawMoney(200);
        Assert.Equal(150, Main.GetCurrency());
        Assert.False(Main.IsSkinUnlocked(1));
        Main.WithDrawMoney(Main.skins[1].cost);
        Main.UnlockSkin(1);
        Main.SetSelectedSkin(1);
        Assert.Equal(50, PlayerPrefs.GetInt("currency"));
        Assert.True(Main.IsSkinUnlocked(1));
        // A second unlock prints a refusal, and unlockedSkins keeps one character per skin.
        Assert.Contains("Cannot buy twice", Printed(() => Main.UnlockSkin(1)));
        Assert.Equal("110", PlayerPrefs.GetString("unlockedSkins"));
        Assert.Equal("Skin1", Main.GetCompleteSkinImage(1).name);
        // Asking for the image of skin 7 gives Skin0.
        Assert.Equal("Skin0", Main.GetCompleteSkinImage(7).name);

        // After a relaunch, skin 1 dresses the menu body and wing, the game sprites, the dead body
        // image and the level player.
        Relaunch();
        Assert.Equal("Skin1", Find("Body").GetComponent<Image>().sprite.name);
        Assert.Equal("Wings1", Find("LeftWing").GetComponent<Image>().sprite.name);
        Run("click PlayButton");
        Assert.Equal("Skin1", Find("Body").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Wings1", Find("WingFront").GetComponent<SpriteRenderer>().sprite.name);
        FallThrough(TargetOf(Next<Ring>()).brotherRing);
        Run("wait 3", "click SkipButton", "wait 0.2");
        Assert.Equal("DeadSkin1", Find("DeadBodyImage").GetComponent<Image>().sprite.name);
        Run("click GameOverMenuButton", "click LevelsButton", "click 0", "click OkButton");
        Assert.Equal("Skin1", Find("Body").GetComponent<SpriteRenderer>().sprite.name);
    }
}
