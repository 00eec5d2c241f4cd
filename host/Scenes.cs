// The scene builders: each creates the objects, components and field values that the scene would
// hold, with blank placeholder sprites, clips and materials. Managers come before the player, since
// Awake and Start run in build order.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Sets how many level scenes Register adds and how long the Menu's level list is, so both stay
    /// the same size. Raising it adds scenes named "6", "7" and so on. It also adds matching locked
    /// entries in the menu, each described by the same ring formula that Level uses.
    /// </summary>
    public const int LevelCount = 6;

    /// <summary>
    /// Fills Engine.scenes with builders keyed by scene name. Host.Start calls this before it loads
    /// "Menu", so every name passed to SceneManager.LoadScene must be a key added here. Levels are
    /// keyed by their index as text, "0" to "5".
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Game"] = Game;
        Engine.scenes["LevelSelector"] = LevelSelector;
        for (int i = 0; i < LevelCount; i++)
        {
            // The copy is needed because a for loop shares one variable across all its iterations.
            // Without it, every lambda would read i after the loop ended and build Level(6). With
            // the copy, the key "2" builds Level(2).
            int level = i;
            Engine.scenes[i.ToString()] = () => Level(level);
        }
    }

    /// <summary>
    /// Makes a plain object at a local position under an optional parent. With no parent it sits at
    /// the scene root.
    /// </summary>
    static GameObject Node(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        Place(go, parent, x, y);
        return go;
    }

    /// <summary>
    /// UI elements get a RectTransform at the parent's origin. The active flag is applied last,
    /// after placing, so an inactive panel can still be given children and listeners by the
    /// callers.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        Place(go, parent, 0, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The parent is set first, so the local position and the unit scale that follow are read in
    /// the new parent's space.
    /// </summary>
    static void Place(GameObject go, Transform parent, float x, float y)
    {
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Adds a Text to a new UI object under the parent. The empty default suits labels whose owners
    /// fill in their text later.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The Image is added before the Button, so callers can fetch it back, as the music and sound
    /// toggles do. Passing a null action leaves onClick empty, as for the OkButtons, whose listener
    /// is not set here. These names are what Host's "click NAME" command looks up with
    /// GameObject.Find, so renaming a button changes the command that presses it.
    /// </summary>
    static Button Click(string name, Transform parent, UnityAction action, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (action != null)
        {
            b.onClick.AddListener(action);
        }
        return b;
    }

    /// <summary>
    /// Width and height go straight to the Sprite. Art passes a square size, while callers such as
    /// the four-colour line and the finish line pass their own proportions.
    /// </summary>
    static Sprite Blank(string name, float width = 1, float height = 1) { return new Sprite(name, width, height); }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// The sprite takes the object's name and a square side. Many callers pass twice a collider's
    /// radius, so the art and the hit area match: a coin has radius 0.25 and a 0.5 sprite.
    /// </summary>
    static SpriteRenderer Art(GameObject go, float size = 1)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Blank(go.name, size, size);
        return sr;
    }

    /// <summary>
    /// The active state is set before the system is added. A disabled effect such as Smoke is
    /// therefore built inactive, and loop decides whether it repeats once played.
    /// </summary>
    static ParticleSystem Particles(string name, Transform parent, bool active = true, bool loop = false)
    {
        GameObject go = Node(name, parent);
        go.SetActive(active);
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ps.loop = loop;
        return ps;
    }

    /// <summary>
    /// Returns the same collider it was given, so it wraps a Box or Circle call inline. Without it,
    /// a collider stays solid, as the ring rims and slide rails do.
    /// </summary>
    static T Trigger<T>(T collider) where T : Collider2D
    {
        collider.isTrigger = true;
        return collider;
    }

    /// <summary>
    /// Adds a new collider on every call. Hoop calls this twice on one object and gives each
    /// collider its own offset.
    /// </summary>
    static CircleCollider2D Circle(GameObject go, float radius)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        return c;
    }

    static BoxCollider2D Box(GameObject go, float width, float height)
    {
        BoxCollider2D b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(width, height);
        return b;
    }

    /// <summary>
    /// colorNames and colors are parallel. Index i of each belongs to the same colour, so both
    /// arrays must keep four entries in the same order.
    /// </summary>
    static readonly string[] colorNames = { "Red", "Yellow", "Green", "Blue" };
    static readonly Color[] colors = { new Color(1, 0.2f, 0.3f), new Color(1, 0.85f, 0.1f), new Color(0.2f, 0.9f, 0.4f), new Color(0.2f, 0.5f, 1) };

    /// <summary>
    /// Builds four materials in colour order, named by prefix plus colour. The prefix "Solid" gives
    /// "SolidRed" up to "SolidBlue", and the empty prefix gives plain "Red".
    /// </summary>
    static Material[] ColorMaterials(string prefix)
    {
        Material[] m = new Material[4];
        for (int i = 0; i < 4; i++)
        {
            m[i] = new Material { name = prefix + colorNames[i], color = colors[i] };
        }
        return m;
    }

    /// <summary>
    /// Adds both material sets to the managers object. The player's wings use gameMaterials, taken
    /// from this same component in both Game and Level.
    /// </summary>
    static Materials MaterialsOn(GameObject managers)
    {
        Materials materials = managers.AddComponent<Materials>();
        materials.gameMaterials = ColorMaterials("");
        materials.solidColorMaterials = ColorMaterials("Solid");
        return materials;
    }

    /// <summary>
    /// The Node call places the camera at the origin, and the z of -10 then moves it back. The
    /// camera is tagged MainCamera, the tag Unity uses to find the main camera.
    /// </summary>
    static Camera MainCamera()
    {
        GameObject go = Node("Main Camera", null, 0, 0);
        go.tag = "MainCamera";
        go.transform.localPosition = new Vector3(0, 0, -10);
        return go.AddComponent<Camera>();
    }

    static void Menu()
    {
        // Each skin gets cost i * 100, giving 0, 100 and 200. Only skin 0 starts unlocked, and
        // each skin has its own blank body, dead body and wing sprites.
        MainGameManager main = Node("MainGameManager").AddComponent<MainGameManager>();
        main.skins = new Skin[3];
        for (int i = 0; i < main.skins.Length; i++)
        {
            main.skins[i] = new Skin { cost = i * 100, unlocked = i == 0, complete = Blank("Skin" + i), dead_complete = Blank("DeadSkin" + i), wings = Blank("Wings" + i) };
        }
        // One entry per built level scene. Only level 0 starts unlocked. The description repeats
        // Level's own formula: i = 4 gives "Level 4: 7 rings, combos needed".
        main.levels = new Level[LevelCount];
        for (int i = 0; i < LevelCount; i++)
        {
            main.levels[i] = new Level { unlocked = i == 0, levelDescription = "Level " + i + ": " + (i + 3) + " rings" + (i >= 3 ? ", combos needed" : "") };
        }

        GameObject musicObject = Node("Music");
        Music music = musicObject.AddComponent<Music>();
        music.audioSource = musicObject.AddComponent<AudioSource>();
        music.menuMusic = Clip("menuMusic");
        music.gameMusic = Clip("gameMusic");
        // The source starts out holding the menu clip. The game clip is kept only as a field
        // beside it.
        music.audioSource.clip = music.menuMusic;
        music.ui_sound = Clip("ui_sound");
        music.launch_missile = Clip("launch_missile");
        music.explosion = Clip("explosion");
        music.wormDie1 = Clip("wormDie1");
        music.wormDie2 = Clip("wormDie2");
        music.wormLaugh = Clip("wormLaugh");
        music.vacuumSfx = Clip("vacuumSfx");
        music.magnetSfx = Clip("magnetSfx");
        music.slowMotionSfx = Clip("slowMotionSfx");
        music.record = Clip("record");
        // Four coin clips are kept in one array, indexed 0 to 3.
        music.coin_audio = new[] { Clip("coin1"), Clip("coin2"), Clip("coin3"), Clip("coin4") };

        Node("UnityAdManager").AddComponent<UnityAdManager>().rewardedPlacementId = "rewardedVideo";

        // The canvas is a root UI object. The UIManager is a separate plain object whose fields
        // point into it.
        Transform canvas = Ui("Canvas", null).transform;
        UIManager ui = Node("UIManager").AddComponent<UIManager>();
        ui.currencyText = Label("Currency", canvas);
        ui.highscore = Label("Highscore", canvas);
        // The highscore label carries its own particle system and Animator. The UIManager reaches
        // them through this same object.
        ui.highscore.gameObject.AddComponent<ParticleSystem>();
        ui.highscore.gameObject.AddComponent<Animator>();
        GameObject rays = Ui("Rays", canvas);
        RotateRays rotateRays = rays.AddComponent<RotateRays>();
        rotateRays.rays = rays.AddComponent<Image>();
        rotateRays.rotationSpeed = 20;
        rotateRays.scalingSpeed = 0.05f;
        Node("MenuBird").AddComponent<PlayFlap>().audio_flap = Clip("flap");

        // Each menu button is wired straight to a UIManager method. The names are the ones Host's
        // click command takes.
        Click("PlayButton", canvas, ui.OnPlayClicked);
        Click("LevelsButton", canvas, ui.OnLevelsClicked);
        Click("SkinShopButton", canvas, ui.OnSkinShopClicked);
        Click("LeaderboardButton", canvas, ui.OnLeaderboardClicked);
        Click("SettingsButton", canvas, ui.SelectSettings);
        Click("CoinsButton", canvas, ui.SelectCoinsButton);
        Click("InstagramButton", canvas, ui.OnInstagramClicked);

        // Panels start inactive. Their names end in "Panel", which is what Host's "show" command
        // matches when it lists panels.
        ui.settingsPanel = Ui("SettingsPanel", canvas, false);
        Transform settings = ui.settingsPanel.transform;
        Click("CloseSettingsButton", settings, ui.DeselectSettings);
        Button musicButton = Click("MusicButton", settings, ui.ToggleBackgroundMusic);
        // The toggle's Image is the one Click added. The UIManager therefore changes the image on
        // the button itself, not on a separate child.
        ui.musicImage = musicButton.GetComponent<Image>();
        ui.musicText = Label("MusicText", settings, "Music");
        Button soundButton = Click("SoundButton", settings, ui.ToggleSounds);
        ui.soundImage = soundButton.GetComponent<Image>();
        ui.soundText = Label("SoundText", settings, "Sound");
        Click("TutorialButton", settings, ui.OnEnableTutorialClicked);
        Click("AboutButton", settings, ui.OnEnableAboutClicked);
        Click("ContactButton", settings, ui.OnEnableContactClicked);

        ui.tutorialPanel = Ui("TutorialPanel", canvas, false);
        Click("CloseTutorialButton", ui.tutorialPanel.transform, ui.OnDisableTutorialClicked);
        ui.aboutPanel = Ui("AboutPanel", canvas, false);
        Click("CloseAboutButton", ui.aboutPanel.transform, ui.OnDisableAboutClicked);
        ui.contactPanel = Ui("ContactPanel", canvas, false);
        Click("CloseContactButton", ui.contactPanel.transform, ui.OnDisableContactClicked);
        ui.coinsPurchasePanel = Ui("CoinsPurchasePanel", canvas, false);
        Click("CloseCoinsButton", ui.coinsPurchasePanel.transform, ui.DeselectCoinsPanel);

        // The reminder owns its own panel on the shared canvas. All three of its buttons call back
        // into the reminder, not into the UIManager.
        ReviewReminder reminder = Node("ReviewReminder").AddComponent<ReviewReminder>();
        reminder.reviewReminder_Panel = Ui("ReviewReminderPanel", canvas, false);
        Transform reminderPanel = reminder.reviewReminder_Panel.transform;
        Click("ReviewButton", reminderPanel, reminder.ReviewButtonPressed);
        Click("NoButton", reminderPanel, reminder.NoButtonPressed);
        Click("LaterButton", reminderPanel, reminder.RemindLaterButtonPressed);

        // Marked as the homepage instance. The game-over DeadBody is also a PlayerSkinHome, but it
        // fills completeDeadBody and leaves this flag at its default.
        PlayerSkinHome home = Ui("PlayerSkinHome", canvas).AddComponent<PlayerSkinHome>();
        home.homepage = true;
        home.completeBody = Ui("Body", home.transform).AddComponent<Image>();
        home.leftWing = Ui("LeftWing", home.transform).AddComponent<Image>();
        home.rightWing = Ui("RightWing", home.transform).AddComponent<Image>();
    }

    /// <summary>
    /// The score, combo and pause parts shared by the endless game's and the levels' canvases.
    /// </summary>
    static Transform GameCanvas(out Text score, out Text currency, out GameObject fireCombo, out GameObject circle, out Image colorInfo, out Image black)
    {
        // Game and Level both build this same layout, then copy the out values into their own
        // managers' fields. A part added here must also be assigned in both callers.
        Transform canvas = Ui("Canvas", null).transform;
        score = Label("Score", canvas, "0");
        currency = Label("Coins", canvas, "0");
        fireCombo = Ui("FireCombo", canvas);
        fireCombo.AddComponent<Image>();
        // The multiplier circle starts hidden, with its Animator and an "X1" label as a child.
        circle = Ui("CircleMultiplier", canvas, false);
        circle.AddComponent<Image>();
        circle.AddComponent<Animator>();
        Label("Multiplier", circle.transform, "X1");
        colorInfo = Ui("ColorInfo", canvas).AddComponent<Image>();
        black = Ui("BlackBackground", canvas, false).AddComponent<Image>();
        return canvas;
    }

    /// <summary>
    /// The wing is tagged "Wings" and carries a 0.4-unit sprite. It is placed 0.1 above the
    /// player's centre, and the callers choose the side with x.
    /// </summary>
    static GameObject Wing(string name, Transform player, float x)
    {
        GameObject wing = Node(name, player, x, 0.1f);
        wing.tag = "Wings";
        wing.AddComponent<Wings>();
        Art(wing, 0.4f);
        return wing;
    }

    /// <summary>
    /// Both the endless game and the levels use this body: tag "Player", start x of -3, an upright
    /// Rigidbody2D and a 0.3 circle. Each caller then adds its own controller and skin.
    /// </summary>
    static GameObject Player()
    {
        GameObject player = Node("Player", null, -3, 0);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>().freezeRotation = true;
        player.AddComponent<Animator>();
        Circle(player, 0.3f);
        return player;
    }

    static void Game()
    {
        // Materials, GameManager, SpawnManager and Pooling all share this object. Its "Managers"
        // tag is the same one Level uses.
        GameObject managers = Node("Managers");
        managers.tag = "Managers";
        Materials materials = MaterialsOn(managers);
        GameManager gm = managers.AddComponent<GameManager>();
        SpawnManager spawner = managers.AddComponent<SpawnManager>();
        Pooling pooling = managers.AddComponent<Pooling>();
        pooling.slowMotionPowerUp_Prefab = SlowMotionPrefab();

        Text score, currency;
        GameObject fire, circle;
        Image colorInfo, black;
        Transform canvas = GameCanvas(out score, out currency, out fire, out circle, out colorInfo, out black);
        gm.scoreText_UI = score;
        gm.currencyInGameText = currency;
        gm.fireCombo = fire;
        gm.circleMultiplierUI = circle;
        gm.colorInfo = colorInfo;
        gm.blackBackgroungd = black;
        // The order Awesome, OnFire, Great is the index order in which GameManager receives these
        // images. The level scene assigns the first two to named fields instead.
        gm.ComboTextImages = new[] { Ui("AwesomeText", canvas, false).AddComponent<Image>(), Ui("OnFireText", canvas, false).AddComponent<Image>(), Ui("GreatText", canvas, false).AddComponent<Image>() };
        gm.die_audio = Clip("die");
        gm.combo_audio = Clip("combo");
        gm.point_audio = Clip("point");
        // The pause button, the pause panel's Resume button and the continue panel's button are
        // all wired to the same PauseGame.
        gm.pausePlayButton = Click("PauseButton", canvas, gm.PauseGame);

        gm.pause_Panel = Ui("PausePanel", canvas, false);
        Click("ResumeButton", gm.pause_Panel.transform, gm.PauseGame);
        Click("PauseMenuButton", gm.pause_Panel.transform, gm.GoToMainMenu);

        gm.revivePanel = Ui("RevivePanel", canvas, false);
        gm.reviveCounter = Label("ReviveCounter", gm.revivePanel.transform, "5");
        gm.reviveSlider = Ui("ReviveSlider", gm.revivePanel.transform).AddComponent<Slider>();
        Click("ReviveButton", gm.revivePanel.transform, gm.ReviveButtonPressed);
        // The skip button starts inactive, and only its GameObject is kept. In the level scene,
        // the skip button is built active.
        gm.reviveSkip = Click("SkipButton", gm.revivePanel.transform, gm.SkipReviveButtonPressed, false).gameObject;
        gm.continue_panel_revived = Ui("ContinuePanel", canvas, false);
        Click("ContinueButton", gm.continue_panel_revived.transform, gm.PauseGame);

        gm.gameOverPanel = Ui("GameOverPanel", canvas, false);
        Transform over = gm.gameOverPanel.transform;
        gm.score_GameOver_Ref = Label("GameOverScore", over);
        gm.highScore_GameOver_Ref = Label("GameOverBest", over);
        gm.normalCoinObject = Ui("NormalCoin", over);
        gm.newCollectedCoin_Ref = Label("GameOverCoins", gm.normalCoinObject.transform);
        // The double-coin button starts inactive and is kept as a GameObject, as is the level
        // scenes' copy.
        gm.doubleCoinVideoButton = Click("DoubleCoinButton", over, gm.DoubleCoinButtonPressed, false).gameObject;
        Click("ReplayButton", over, gm.ReplayGame);
        Click("GameOverMenuButton", over, gm.GoToMainMenu);
        PlayerSkinHome deadBody = Ui("DeadBody", over).AddComponent<PlayerSkinHome>();
        deadBody.completeDeadBody = Ui("DeadBodyImage", deadBody.transform).AddComponent<Image>();

        // The slow-motion button gets its Image now. Its Button is added later, once the
        // PlayerController exists to receive the click.
        GameObject slowButton = Ui("SlowMotionButton", canvas, false);
        slowButton.AddComponent<Image>();
        Text slowCounter = Label("SlowMotionCounter", slowButton.transform, "5");

        GameObject player = Player();
        PlayerController pl = player.AddComponent<PlayerController>();
        // The listener can only be bound after the PlayerController is added on the line above.
        // Moving this line earlier would fail, since pl would not exist yet.
        slowButton.AddComponent<Button>().onClick.AddListener(pl.EnableSlowMotionPowerUp);
        pl.jumpValue = 5;
        pl.burstMagnitude = 300;
        pl.currentColorState = Colors.Red;
        pl.wingMaterials = materials.gameMaterials;
        // The front wing sits at x -0.1 and the back wing at 0.1. The same two renderers are later
        // shared with PlayerSkin.
        pl.wing1 = Wing("WingFront", player.transform, -0.1f).GetComponent<SpriteRenderer>();
        pl.wing2 = Wing("WingBack", player.transform, 0.1f).GetComponent<SpriteRenderer>();
        // Smoke, sparks and fire start inactive and looping. ChangeColor starts active and does
        // not loop.
        pl.smoke = Particles("Smoke", player.transform, false, true);
        pl.sparks = Particles("Sparks", player.transform, false, true);
        pl.fire = Particles("Fire", player.transform, false, true);
        pl.changeColor = Particles("ChangeColor", player.transform);
        // The waves are 2-unit sprites whose renderers start disabled. The level player has no
        // waves.
        pl.wave1 = Art(Node("Wave1", player.transform), 2);
        pl.wave2 = Art(Node("Wave2", player.transform), 2);
        pl.wave1.enabled = false;
        pl.wave2.enabled = false;
        pl.audio_flap = Clip("flap");
        pl.SlowMotionButton = slowButton;
        pl.SlowMotionCounter = slowCounter;
        pl.postProcessingProfiler = new PostProcessingProfile();
        PlayerSkin skin = player.AddComponent<PlayerSkin>();
        skin.completeBody = Art(Node("Body", player.transform), 0.6f);
        // The skin reuses the controller's wing renderers, so both components act on the same two
        // sprites.
        skin.wingF = pl.wing1;
        skin.wingB = pl.wing2;
        skin.defaulWings = Blank("DefaultWings");

        GameObject colorInfoHolder = Node("ColorInfoHolder");
        colorInfoHolder.AddComponent<FollowPL>();
        // This particle system lives on the FollowPL holder, not on the player. The controller
        // reaches it through colorInfPs.
        pl.colorInfPs = colorInfoHolder.AddComponent<ParticleSystem>();

        CameraFollow follow = MainCamera().gameObject.AddComponent<CameraFollow>();
        follow.shakeAmt = 0.1f;
        follow.lengthShake = 0.3f;
        Node("CameraMarker").AddComponent<FollowCameraDebug>();

        PlanetsBackground planets = Node("PlanetsBackground").AddComponent<PlanetsBackground>();
        // Each planet is a registered prefab, given as its PlanetBasic component. The values below
        // are paired min and max bounds: size 0.5 to 2, speed 0.5 to 1.5, rotation 5 to 30.
        planets.planets = new[] { PlanetPrefab("PlanetSmall"), PlanetPrefab("PlanetBig") };
        planets.rate = 3;
        planets.minSize = 0.5f;
        planets.maxSize = 2;
        planets.minSpeed = 0.5f;
        planets.maxSpeed = 1.5f;
        planets.minRotationSpeed = 5;
        planets.maxRotationSpeed = 30;

        // Nine prefabs are listed. Both ring variants and both coin groups come from one builder
        // each, differing only by the flag passed.
        spawner.obstaclePrefabs = new[] { RingPrefab(false), RingPrefab(true), ColorLinePrefab(), FourColorLinePrefab(), FourCirclePrefab(), CoinGroupPrefab(false), CoinGroupPrefab(true), SlideRingPrefab(), WormPlanetPrefab() };
        spawner.instancesPerPrefab = 2;
        spawner.firstObstacleDistance = 8;
        spawner.spacing = 12;
        spawner.distanceAhead = 30;
        spawner.recycleDistanceBehind = 5;
        spawner.ringHeight = 2;
        spawner.movingChance = 0.3f;
        spawner.ringMoveLength = 1.5f;
    }

    /// <summary>
    /// Registers the finished tree with the engine as a prefab, then returns the same root so a
    /// builder can end with "return Prefab(go)".
    /// </summary>
    static GameObject Prefab(GameObject root)
    {
        Engine.Prefab(root);
        return root;
    }

    /// <summary>
    /// Returns the component rather than the object, since the planets array holds PlanetBasic
    /// values.
    /// </summary>
    static PlanetBasic PlanetPrefab(string name)
    {
        GameObject go = Node(name);
        PlanetBasic planet = go.AddComponent<PlanetBasic>();
        planet.planerSpriteRenderer = Art(go, 2);
        Prefab(go);
        return planet;
    }

    static GameObject SlowMotionPrefab()
    {
        // The trigger radius of 0.4 matches the 0.8 sprite.
        GameObject go = Node("SlowMotionPowerUp");
        go.AddComponent<SlowMotionPowerUp>().passedDistance = 5;
        Trigger(Circle(go, 0.4f));
        Art(go, 0.8f);
        return Prefab(go);
    }

    /// <summary>
    /// The three arrows sit 0.4, 0.8 and 1.2 above the group. The group is deactivated only after
    /// its children are made, so it starts hidden. UpArrows at 0.5 therefore spans 0.9 to 1.7, and
    /// DownArrows at -2 spans -1.6 to -0.8.
    /// </summary>
    static GameObject Arrows(string name, Transform parent, float y)
    {
        GameObject go = Node(name, parent, 0, y);
        ArrowsAnimation animation = go.AddComponent<ArrowsAnimation>();
        animation.arrows = new[] { Art(Node("Arrow1", go.transform, 0, 0.4f), 0.3f), Art(Node("Arrow2", go.transform, 0, 0.8f), 0.3f), Art(Node("Arrow3", go.transform, 0, 1.2f), 0.3f) };
        animation.timeInterval = 0.2f;
        animation.alphaValue = 0.3f;
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The parts a ring of either mode shares: its track line (hidden), solid rims left and right,
    /// and its top and bottom sprites.
    /// </summary>
    static void Hoop(GameObject go, out SpriteRenderer top, out SpriteRenderer bottom)
    {
        // The track line is disabled here. Level re-enables it only on the one ring it sets
        // moving.
        go.AddComponent<LineRenderer>().enabled = false;
        // Two rim circles of radius 0.15 sit at x -1 and 1, so the gap between them runs from
        // -0.85 to 0.85. The 2-unit top and bottom sprites span the same x from -1 to 1.
        Circle(go, 0.15f).offset = new Vector2(-1, 0);
        Circle(go, 0.15f).offset = new Vector2(1, 0);
        top = Art(Node("Top", go.transform, 0, 0.1f), 2);
        bottom = Art(Node("Bottom", go.transform, 0, -0.1f), 2);
    }

    /// <summary>
    /// The upper trigger marks an entry from above; the lower one, tagged DownTrigger, scores.
    /// </summary>
    static void UpDownTriggers<T>(Transform ring) where T : Component
    {
        // Each box is 1.6 by 0.5, so it spans x -0.8 to 0.8 and fits inside the rims' 0.85 gap.
        // The up box covers y 0.1 to 0.6 and the down box covers -0.6 to -0.1, leaving a 0.2 gap
        // at the centre. The type parameter lets the same layout carry either the endless or the
        // level trigger component.
        GameObject up = Node("UpTrigger", ring, 0, 0.35f);
        Trigger(Box(up, 1.6f, 0.5f));
        up.AddComponent<T>();
        GameObject down = Node("DownTrigger", ring, 0, -0.35f);
        down.tag = "DownTrigger";
        Trigger(Box(down, 1.6f, 0.5f));
        down.AddComponent<T>();
    }

    /// <summary>
    /// A flat ring the player falls through; the easy one has a single trigger.
    /// </summary>
    static GameObject RingPrefab(bool easy)
    {
        GameObject go = Node(easy ? "EasyRing" : "Ring");
        Ring ring = go.AddComponent<Ring>();
        Hoop(go, out ring.topSpriteRenderer, out ring.bottomSpriteRenderer);
        // The endless ring keeps three effects, in this order. The level ring has no PointSparks,
        // so it keeps two.
        ring.particleEffects = new[] { Particles("PointParticles", go.transform, false).gameObject, Particles("PointSparks", go.transform, false).gameObject, Particles("CleanPassParticles", go.transform, false).gameObject };
        ring.upArrows = Arrows("UpArrows", go.transform, 0.5f);
        ring.downArrows = Arrows("DownArrows", go.transform, -2f);
        if (easy)
        {
            // The easy ring's single 1.6 by 1 trigger spans y -0.5 to 0.5. It is untagged, unlike
            // DownTrigger.
            GameObject trigger = Node("Trigger", go.transform);
            Trigger(Box(trigger, 1.6f, 1f));
            trigger.AddComponent<UpDownTriggerEasy>();
        }
        else
        {
            UpDownTriggers<UpDownTrigger>(go.transform);
        }
        return Prefab(go);
    }

    static GameObject ColorLinePrefab()
    {
        GameObject go = Node("ColorLine");
        ColorLine line = go.AddComponent<ColorLine>();
        // The trigger is 0.4 wide and 4 tall, while Art gives the sprite the default 1 by 1 size.
        Trigger(Box(go, 0.4f, 4));
        line.spriteRenderer = Art(go);
        return Prefab(go);
    }

    static GameObject FourColorLinePrefab()
    {
        GameObject go = Node("FourColorLine");
        FourColorLine line = go.AddComponent<FourColorLine>();
        // The line sprite keeps its own 0.4 by 1 shape, the same as each segment's trigger.
        line.line = Blank("Line", 0.4f, 1);
        line.colorObjects = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // The segments are all placed at the parent's origin. colorObjects[i] is always
            // Segment i, so index and name agree.
            GameObject segment = Node("Segment" + i, go.transform);
            Art(segment);
            Trigger(Box(segment, 0.4f, 1));
            segment.AddComponent<FourColorLineCollision>();
            line.colorObjects[i] = segment;
        }
        return Prefab(go);
    }

    static GameObject FourCirclePrefab()
    {
        GameObject go = Node("FourCircle");
        FourCircle fc = go.AddComponent<FourCircle>();
        // The elements are created at the parent's origin. Radius and speed are stored on
        // FourCircle, and each element's particles start inactive.
        fc.radius = 1.5f;
        fc.speed = 60;
        fc.elements = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject element = Node("Element" + i, go.transform);
            Particles("ElementParticles", element.transform, false);
            Art(element, 0.8f);
            Trigger(Circle(element, 0.4f));
            element.AddComponent<FourCircleCollision>();
            fc.elements[i] = element;
        }
        return Prefab(go);
    }

    static GameObject CoinGroupPrefab(bool magnet)
    {
        GameObject go = Node(magnet ? "MagnetCoinGroup" : "CoinGroup");
        go.AddComponent<CoinGroup>();
        for (int i = 0; i < 5; i++)
        {
            // With x = (i - 2) * 0.8, the five coins sit at -1.6, -0.8, 0, 0.8 and 1.6, centred on
            // the group.
            GameObject coin = Node("Coin" + i, go.transform, (i - 2) * 0.8f, 0);
            Trigger(Circle(coin, 0.25f));
            Art(coin, 0.5f);
            CollectCoin collect = coin.AddComponent<CollectCoin>();
            collect.magnetDistance = 4;
            collect.magnetSpeed = 10;
        }
        if (magnet)
        {
            // The magnet sits at x -4, left of the first coin at -1.6. Only the magnet variant has
            // it.
            GameObject power = Node("Magnet", go.transform, -4, 0);
            Trigger(Circle(power, 0.4f));
            Art(power, 0.8f);
            power.AddComponent<AssimilatePowerUp>();
        }
        return Prefab(go);
    }

    /// <summary>
    /// Children 4 and 5 are the start and end rings of the vacuum dash.
    /// </summary>
    static GameObject SlideRingPrefab()
    {
        GameObject go = Node("SlideRing");
        SlideRing sr = go.AddComponent<SlideRing>();
        // These four sprites must be created before the end rings so the end rings stay at child
        // indexes 4 and 5. The sprite pairs sit at x -4 and 4, at y 0.6 and -0.6.
        sr.topSpriteRenderer1 = Art(Node("Top1", go.transform, -4, 0.6f), 0.3f);
        sr.bottomSpriteRenderer1 = Art(Node("Bottom1", go.transform, -4, -0.6f), 0.3f);
        sr.topSpriteRenderer2 = Art(Node("Top2", go.transform, 4, 0.6f), 0.3f);
        sr.bottomSpriteRenderer2 = Art(Node("Bottom2", go.transform, 4, -0.6f), 0.3f);
        for (int i = 0; i < 2; i++)
        {
            GameObject ringEnd = Node(i == 0 ? "StartRing" : "EndRing", go.transform, i == 0 ? -4 : 4, 0);
            // Each end trigger is 1.2 tall and spans y -0.6 to 0.6, exactly between the top and
            // bottom sprites at its end. Index 0 is the start ring at x -4, and index 1 is the end
            // ring at 4.
            Trigger(Box(ringEnd, 0.4f, 1.2f));
            SlideRingCollision collision = ringEnd.AddComponent<SlideRingCollision>();
            collision.sr = sr;
            collision.startRing = i == 0;
            if (i == 0)
            {
                sr.lineRenderer1 = ringEnd.AddComponent<LineRenderer>();
            }
            else
            {
                sr.lineRenderer2 = ringEnd.AddComponent<LineRenderer>();
            }
        }
        sr.dashMotionPS = Particles("DashMotion", go.transform, true, true);
        sr.endRingPS = Particles("EndRingParticles", go.transform);
        for (int i = 0; i < 2; i++)
        {
            // The rails are solid 7-unit boxes at y 0.9 and -0.9, spanning x -3.5 to 3.5, just
            // inside the end rings at -4 and 4.
            GameObject rail = Node(i == 0 ? "RailTop" : "RailBottom", go.transform, 0, i == 0 ? 0.9f : -0.9f);
            Box(rail, 7, 0.2f);
            Art(rail);
            rail.AddComponent<CollisionBlackLine>();
        }
        sr.coins = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // With x = i * 2 - 1, the two coins sit at -1 and 1. Each one's ParticleSystem is on
            // the coin itself.
            GameObject coin = Node("FiveCoin" + i, go.transform, i * 2 - 1, 0);
            Trigger(Circle(coin, 0.3f));
            coin.AddComponent<FiveCoinCollectStatic>().ps = coin.AddComponent<ParticleSystem>();
            sr.coins[i] = coin;
        }
        return Prefab(go);
    }

    /// <summary>
    /// A planet low on the screen with its worm; the launcher sits beside the worm, so a touched
    /// worm hiding its body leaves it standing.
    /// </summary>
    static GameObject WormPlanetPrefab()
    {
        GameObject go = Node("WormPlanet");
        WormPlanet planet = go.AddComponent<WormPlanet>();
        // A 4-unit planet sprite centred at y -6.
        planet.planet = Art(Node("Planet", go.transform, 0, -6), 4);

        GameObject worm = Node("Worm", go.transform, 0, -3.5f);
        // The worm's trigger is 0.6 by 1.5 at y -3.5, so it covers -4.25 to -2.75. The four body
        // sprites inside it step down by 0.4, from 0.6 to -0.6.
        Trigger(Box(worm, 0.6f, 1.5f));
        WormMoveUp wormMoveUp = worm.AddComponent<WormMoveUp>();
        wormMoveUp.animator = worm.AddComponent<Animator>();
        GameObject head = Node("Head", worm.transform, 0, 0.5f);
        Art(Node("Eyes", head.transform), 0.2f);
        // The head and its eyes start inactive, while the body sprites start active.
        head.SetActive(false);
        wormMoveUp.h1 = Art(Node("Body1", worm.transform, 0, 0.6f), 0.4f);
        wormMoveUp.h2 = Art(Node("Body2", worm.transform, 0, 0.2f), 0.4f);
        wormMoveUp.h3 = Art(Node("Body3", worm.transform, 0, -0.2f), 0.4f);
        wormMoveUp.h4 = Art(Node("Body4", worm.transform, 0, -0.6f), 0.4f);
        planet.worm = worm.transform;
        planet.wormMoveUp = wormMoveUp;

        // The launcher is a separate child, not part of the worm. Its Rigidbody2D has zero gravity
        // and no rotation, so it does not fall or spin on its own.
        GameObject launcherObject = Node("GrenadeLauncher", go.transform, 0.5f, -2.5f);
        GrenadeLauncher launcher = launcherObject.AddComponent<GrenadeLauncher>();
        launcher.rb = launcherObject.AddComponent<Rigidbody2D>();
        launcher.rb.gravityScale = 0;
        launcher.rb.freezeRotation = true;
        launcher.launch_PS = Particles("LaunchParticles", launcherObject.transform);
        launcher.projSpeed = 6;
        // The projectile starts as a child 0.3 left of the launcher. Its smoke and fire are active
        // and looping, while its explosion is not looping.
        GameObject projectileObject = Node("GLProjectile", launcherObject.transform, -0.3f, 0);
        Trigger(Circle(projectileObject, 0.2f));
        Art(projectileObject, 0.3f);
        GLProjectile projectile = projectileObject.AddComponent<GLProjectile>();
        projectile.smoke_PS = Particles("Smoke", projectileObject.transform, true, true);
        projectile.fire_PS = Particles("Fire", projectileObject.transform, true, true);
        projectile.explosion_PS = Particles("Explosion", projectileObject.transform);
        launcher.projectile = projectile;
        planet.grenadeLauncher = launcher;
        planet.glProjectile = projectileObject.transform;
        return Prefab(go);
    }

    static void LevelSelector()
    {
        Transform canvas = Ui("Canvas", null).transform;
        LevelSelector selector = Node("LevelSelector").AddComponent<LevelSelector>();
        // Entries are placed under LevelList, using the template built at the end of this method.
        selector.listLevel = Ui("LevelList", canvas).transform;
        selector.lockedButtonColor = new Color(0.4f, 0.4f, 0.4f);
        selector.unlockedButtonColor = Color.white;
        selector.doneLevelButtonColor = new Color(0.3f, 0.9f, 0.4f);
        selector.adButtonColor = new Color(1, 0.8f, 0.2f);
        selector.currencyText = Label("Currency", canvas);
        selector.descriptionLevelPanel = Ui("DescriptionLevelPanel", canvas, false);
        Transform panel = selector.descriptionLevelPanel.transform;
        selector.descriptionLevel = Label("Description", panel);
        // No listener is added here, so clicking OkButton does nothing until something outside
        // this builder adds one.
        selector.okButton = Click("OkButton", panel, null);
        Click("CloseButton", panel, selector.DeactivateDescriptionPanel);
        Click("BackButton", canvas, selector.GoToMainMenu);

        // The template is a root UI object. Its Locked and FreeAd labels are hidden after creation
        // because Label has no active flag, while Done is hidden through Ui's flag.
        GameObject level = Ui("Level", null);
        level.AddComponent<Image>();
        level.AddComponent<Button>();
        level.AddComponent<Animator>();
        Label("Number", level.transform);
        Ui("Done", level.transform, false);
        Label("Locked", level.transform, "Locked").gameObject.SetActive(false);
        Label("FreeAd", level.transform, "Free with an ad").gameObject.SetActive(false);
        selector.levelPrefab = Prefab(level);
    }

    static Levels_Ring LevelRing(string name, float x, float y, int color)
    {
        GameObject go = Node(name, null, x, y);
        // Level rings are tagged "Ring", and the int colour is cast straight to Colors. Level
        // passes 1 and 2, while the player starts at Colors.Red.
        go.tag = "Ring";
        Levels_Ring ring = go.AddComponent<Levels_Ring>();
        Hoop(go, out ring.topSpriteRenderer, out ring.bottomSpriteRenderer);
        ring.particleEffects = new[] { Particles("PointParticles", go.transform, false).gameObject, Particles("CleanPassParticles", go.transform, false).gameObject };
        ring.currentColorState = (Colors)color;
        UpDownTriggers<Levels_UpDownTrigger>(go.transform);
        return ring;
    }

    static GameObject LevelCoin(string name, Transform parent, float x, float y)
    {
        // The radius of 0.25 and the 0.5 sprite match the endless coins, but these coins carry
        // Levels_CollectCoin.
        GameObject coin = Node(name, parent, x, y);
        Trigger(Circle(coin, 0.25f));
        Art(coin, 0.5f);
        coin.AddComponent<Levels_CollectCoin>();
        return coin;
    }

    /// <summary>
    /// Level n has n + 3 rings, 8 units apart: pairs at even places, single rings between them, the
    /// first single ring moving. From level 3 on the target can only be reached with combos.
    /// </summary>
    static void Level(int number)
    {
        int rings = number + 3;
        GameObject managers = Node("Managers");
        managers.tag = "Managers";
        Materials materials = MaterialsOn(managers);
        Levels_GameManager gm = managers.AddComponent<Levels_GameManager>();
        Levels_ColorManager colorManager = managers.AddComponent<Levels_ColorManager>();
        // The target differs from the ring count from level 3 on. Level 2 has 5 rings and needs 5.
        // Level 3 has 6 rings and needs 22. Level 5 has 8 rings and needs 42.
        colorManager.scoreToAchieve = number < 3 ? rings : 10 * number - 8;
        // One slot per ring index. Each slot holds the upper ring of a pair or the single ring, so
        // the lower brothers are left out of this list.
        colorManager.linearListOfGameElements = new GameObject[rings];

        Text score, currency;
        GameObject fire, circle;
        Image colorInfo, black;
        Transform canvas = GameCanvas(out score, out currency, out fire, out circle, out colorInfo, out black);
        gm.scoreText_UI = score;
        gm.currencyInGameText = currency;
        gm.fireCombo = fire;
        gm.circleMultiplierUI = circle;
        gm.colorInfo = colorInfo;
        gm.blackBackgroungd = black;
        // The combo images go into two named fields here, where the endless game fills an array.
        gm.awesomeTextImage = Ui("AwesomeText", canvas, false).AddComponent<Image>();
        gm.onFireTextImage = Ui("OnFireText", canvas, false).AddComponent<Image>();
        gm.die_audio = Clip("die");
        gm.combo_audio = Clip("combo");
        gm.point_audio = Clip("point");
        gm.pausePlayButton = Click("PauseButton", canvas, gm.PauseGame);

        gm.pause_Panel = Ui("PausePanel", canvas, false);
        Transform pause = gm.pause_Panel.transform;
        Click("ResumeButton", pause, gm.PauseGame);
        Click("PauseReplayButton", pause, gm.ReplayLevel);
        Click("PauseSelectorButton", pause, gm.GoToLevelSelector);
        Click("PauseMenuButton", pause, gm.GoToMainMenu);

        gm.gameOverPanel = Ui("GameOverPanel", canvas, false);
        Transform over = gm.gameOverPanel.transform;
        gm.score_GameOver_Ref = Label("GameOverScore", over);
        gm.normalCoinObject = Ui("NormalCoin", over);
        gm.newCollectedCoin_Ref = Label("GameOverCoins", gm.normalCoinObject.transform);
        gm.doubleCoinVideoButton = Click("DoubleCoinButton", over, gm.DoubleCoinButtonPressed, false).gameObject;
        Click("ReplayButton", over, gm.ReplayLevel);
        Click("SelectorButton", over, gm.GoToLevelSelector);
        Click("GameOverMenuButton", over, gm.GoToMainMenu);

        // The slider object doubles as the hidden revive panel and holds the counter and both
        // buttons. The skip button here starts active.
        gm.reviveSlider = Ui("ReviveSlider", canvas, false).AddComponent<Slider>();
        gm.reviveCounter = Label("ReviveCounter", gm.reviveSlider.transform, "5");
        Click("ReviveButton", gm.reviveSlider.transform, gm.ReviveButtonPressed);
        Click("SkipButton", gm.reviveSlider.transform, gm.SkipReviveButtonPressed);

        // The same body and wing layout as the endless player. This player has no waves,
        // slow-motion button or post-processing profile.
        GameObject player = Player();
        LevelsPlayer pl = player.AddComponent<LevelsPlayer>();
        pl.jumpValue = 5;
        pl.burstMagnitude = 300;
        pl.currentColorState = Colors.Red;
        pl.wingMaterials = materials.gameMaterials;
        pl.wing1 = Wing("WingFront", player.transform, -0.1f).GetComponent<SpriteRenderer>();
        pl.wing2 = Wing("WingBack", player.transform, 0.1f).GetComponent<SpriteRenderer>();
        pl.smoke = Particles("Smoke", player.transform, false, true);
        pl.sparks = Particles("Sparks", player.transform, false, true);
        pl.fire = Particles("Fire", player.transform, false, true);
        pl.changeColor = Particles("ChangeColor", player.transform);
        pl.audio_flap = Clip("flap");
        Levels_PlayerSkin skin = player.AddComponent<Levels_PlayerSkin>();
        skin.completeBody = Art(Node("Body", player.transform), 0.6f);
        skin.wingF = pl.wing1;
        skin.wingB = pl.wing2;
        skin.defaulWings = Blank("DefaultWings");

        Levels_CameraFollow follow = MainCamera().gameObject.AddComponent<Levels_CameraFollow>();
        follow.shakeAmt = 0.1f;
        follow.lengthShake = 0.3f;

        Levels_BackgroundSpawn backgrounds = Node("Backgrounds").AddComponent<Levels_BackgroundSpawn>();
        // Both backgrounds start at the origin. Each has an EndPoint child 20 to its right.
        backgrounds.background1 = Node("Background1", null, 0, 0);
        backgrounds.background2 = Node("Background2", null, 0, 0);
        Node("EndPoint", backgrounds.background1.transform, 20, 0);
        Node("EndPoint", backgrounds.background2.transform, 20, 0);

        // Ensures only the first odd-indexed ring moves. Since every level has at least 3 rings,
        // index 1 always exists, and each level therefore has exactly one moving ring.
        bool movingPlaced = false;
        for (int i = 0; i < rings; i++)
        {
            // Rings are 8 apart, starting at 8: index 0 at 8, index 1 at 16, index 2 at 24.
            float x = 8 + 8 * i;
            Levels_Ring ring;
            if (i % 2 == 0)
            {
                // A pair at y 2 and -2 uses colours 1 and 2. Each ring is linked to the other, so
                // either can reach its brother.
                ring = LevelRing("Ring" + i + "Up", x, 2, 1);
                Levels_Ring brother = LevelRing("Ring" + i + "Down", x, -2, 2);
                ring.brotherRing = brother;
                brother.brotherRing = ring;
                // The orbiting coin is a child of the upper ring, 1.5 to its right. Its radius
                // starts at 1.5 and is bounded from 1.2 to 1.8, with a step of 0.3.
                GameObject orbiting = LevelCoin("OrbitingCoin" + i, ring.transform, 1.5f, 0);
                CircleBehaviour circling = orbiting.AddComponent<CircleBehaviour>();
                circling.radius = 1.5f;
                circling.speed = 90;
                circling.minRadius = 1.2f;
                circling.maxRadius = 1.8f;
                circling.stepRadius = 0.3f;
            }
            else
            {
                ring = LevelRing("Ring" + i, x, 0, 1);
                if (!movingPlaced)
                {
                    ring.movesOnAxis = true;
                    // The moving ring's end points are 1 above and below its centre. Its track
                    // line is re-enabled, after Hoop disabled it.
                    ring.startPoint = new Vector2(x, -1);
                    ring.endPoint = new Vector2(x, 1);
                    ring.GetComponent<LineRenderer>().enabled = true;
                    movingPlaced = true;
                }
            }
            colorManager.linearListOfGameElements[i] = ring.gameObject;
            // Each ring has an unparented coin 4 to its right, halfway to the next ring.
            LevelCoin("Coin" + i, null, x + 4, 0);
        }

        // The finish line sits one spacing past the last ring. Level 0 has rings at 8, 16 and 24,
        // so its finish is at 32.
        GameObject finish = Node("FinishLine", null, 8 + 8 * rings, 0);
        Levels_FinishLine line = finish.AddComponent<Levels_FinishLine>();
        line.line = Blank("FinishLine", 0.2f, 2);
        // The trigger and the line sprite are both 0.2 by 2. Art adds a separate 1 by 1 renderer
        // on the same object.
        Trigger(Box(finish, 0.2f, 2));
        Art(finish);
        line.completedPanel = Ui("CompletedPanel", canvas, false);
        Transform completed = line.completedPanel.transform;
        // The completed panel's OK button also gets no listener here. Its double-coin button
        // starts inactive, as on the game-over panel.
        line.okButton = Click("OkButton", completed, null);
        line.scoreText_Ref = Label("CompletedScore", completed);
        line.normalCoinObject = Ui("CompletedNormalCoin", completed);
        line.newCollectedCoin_Ref = Label("CompletedCoins", line.normalCoinObject.transform);
        line.doubleCoinVideoButton = Click("CompletedDoubleCoinButton", completed, line.DoubleCoinButtonPressed, false).gameObject;
    }
}
