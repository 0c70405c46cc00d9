/*
 * Builds the game's scenes in code. Register gives EngineHost one builder per scene name, and each
 * builder creates GameObjects, adds the game's components and fills their fields. Assets come from
 * Art as new empty objects that carry only a name. BuildGame makes GameManager and the UI first,
 * then the objects that hang under or point at UI pieces, and the tutorial variant adds one more
 * object last. Prefabs are inactive root objects that ObjectPoolManager copies from. The helpers
 * at the end create objects, labels, images and box colliders.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// What the game's scene files would hold, built in code: "Loading", and the game scene as "MainScene" and
/// "Tutorial" (the same scene plus a TutorialManager). Objects are made in the order their Awakes need.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Tile positions of the tutorial path, indexed by tutorial step; NextMove in Program compares
    /// the cube with the entry at the current step. From (1,0,0) to (0,0,0) is one tile left.
    /// </summary>
    public static readonly Vector3[] TutorialRoute =
    {
        new Vector3(1, 0, 0), new Vector3(0, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 0, 0),
        new Vector3(0, 0, -1), new Vector3(0, 0, 0), new Vector3(0, 0, 1), new Vector3(-1, 0, 1),
        new Vector3(0, 0, 2), new Vector3(0, 0, 3), new Vector3(1, 0, 3), new Vector3(2, 0, 3), new Vector3(3, 0, 3)
    };

    /// <summary>
    /// Each builder runs when a scene of that name is loaded; MainScene and Tutorial share
    /// BuildGame and differ only by its flag.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Loading", BuildLoading);
        EngineHost.RegisterScene("MainScene", () => BuildGame(false));
        EngineHost.RegisterScene("Tutorial", () => BuildGame(true));
    }

    public static void BuildLoading()
    {
        // The scene holds only this one behaviour, which picks the game scene to load next.
        Make("Loading").AddComponent<Loading>();
    }

    /// <summary>
    /// Order matters: GameManager and UiManager exist before the objects whose Awake needs them,
    /// and BuildShop, BuildColors and BuildDailyReward place their pieces under the UI returned
    /// here.
    /// </summary>
    public static void BuildGame(bool tutorial)
    {
        Make("GameManager").AddComponent<GameManager>();
        var ui = BuildUi();
        BuildShop(ui);
        BuildPools();
        Make("PathManager").AddComponent<PathManager>();
        BuildColors(ui);
        BuildCamera();
        BuildSound();
        Make("RewindManager").AddComponent<RewindManager>();
        Make("InputController").AddComponent<InputController>();
        Make("AdManager").AddComponent<AdManager>();
        Make("IAPManager").AddComponent<IAPManager>();
        Make("AnalyticsManager").AddComponent<AnalyticsManager>();
        Make("LeaderboardManager").AddComponent<LeaderboardManager>();
        Make("NotificationManager").AddComponent<NotificationManager>();
        BuildDailyReward(ui);
        Make("FPSDisplay").AddComponent<FPSDisplay>();
        // A plain object named EventSystem; no component is added to it.
        Make("EventSystem");
        // The tutorial object comes last, once everything else in the scene exists.
        if (tutorial)
        {
            BuildTutorial();
        }
    }

    static UiManager BuildUi()
    {
        var canvas = Make("Canvas");
        var ui = canvas.AddComponent<UiManager>();
        ui.canvasGroup = canvas.AddComponent<CanvasGroup>();
        ui.canvasGroup.alpha = 1;
        ui.canvasGroup.interactable = true;
        ui.soundOnSprite = Art<Sprite>("soundOn");
        ui.soundOffSprite = Art<Sprite>("soundOff");
        ui.pauseMenuSoundOnSprite = Art<Sprite>("pauseSoundOn");
        ui.pauseMenuSoundOffSprite = Art<Sprite>("pauseSoundOff");

        // Only the main menu starts active and every other panel starts hidden; the status line's
        // panel list reflects this until the UI switches them.
        ui.MainMenu = Make("MainMenu", canvas);
        ui.PauseMenu = Make("PauseMenu", canvas, false);
        ui.GameOverMenu = Make("GameOverMenu", canvas, false);
        ui.InGameMenu = Make("InGameMenu", canvas, false);
        ui.WatchVideoMenu = Make("WatchVideoMenu", canvas, false);
        ui.ShopMenu = Make("ShopMenu", canvas, false);
        ui.DailyRewardMenu = Make("DailyRewardMenu", canvas, false);

        // Lives on the canvas root rather than in a panel, so it stays visible whichever panels
        // are hidden.
        ui.coinText = Label(canvas, "CoinText", "0");
        ui.DangerIndicatorImage = Picture(canvas, "DangerIndicator");
        // Alpha zero makes the indicator invisible until something raises it.
        ui.DangerIndicatorImage.color = new Color(1, 1, 1, 0);

        ui.mainMenuHighscoreText = Label(ui.MainMenu, "HighscoreText", "0");
        ui.rollTheCubeText = Label(ui.MainMenu, "RollTheCubeText", "SWIPE TO ROLL THE CUBE");
        ui.MainMenuSoundImage = Picture(ui.MainMenu, "SoundButton", ui.soundOnSprite);
        ui.PauseMenuSoundImage = Picture(ui.PauseMenu, "SoundButton", ui.pauseMenuSoundOnSprite);

        ui.scoreText = Label(ui.InGameMenu, "ScoreText", "0");
        ui.highScoreText = Label(ui.InGameMenu, "HighScoreText", "0");
        // The slider carries three child images, used as the inside and the two knobs.
        ui.ProximitySlider = Make("ProximitySlider", ui.InGameMenu).AddComponent<Slider>();
        ui.ProximityInside = Picture(ui.ProximitySlider.gameObject, "Inside");
        ui.EnemyKnob = Picture(ui.ProximitySlider.gameObject, "EnemyKnob");
        ui.PlayerKnob = Picture(ui.ProximitySlider.gameObject, "PlayerKnob");
        ui.RocketIndicatorPanel = Make("RocketIndicator", ui.InGameMenu, false);
        var rocket = Art<Sprite>("rocket");
        // Five images, Rocket1 to Rocket5, share one sprite object; the status line reports how
        // many of these five are enabled.
        ui.RocketIndicators = Enumerable.Range(1, 5).Select(i => Picture(ui.RocketIndicatorPanel, "Rocket" + i, rocket)).ToArray();
        ui.RocketMultiplierText = Label(ui.RocketIndicatorPanel, "MultiplierText", "");
        // Starts inactive; the status line shows 'jump ready' while it is active.
        ui.JumpAnimation = Make("JumpPrompt", ui.InGameMenu, false);
        ui.JumpAnimation.AddComponent<Animator>();
        ui.niceCombo = Make("NiceCombo", ui.InGameMenu).AddComponent<Animator>();
        ui.coolCombo = Make("CoolCombo", ui.InGameMenu).AddComponent<Animator>();
        ui.greatCombo = Make("GreatCombo", ui.InGameMenu).AddComponent<Animator>();

        ui.endGameScoreText = Label(ui.GameOverMenu, "ScoreText", "0");
        ui.endGameHighscoreText = Label(ui.GameOverMenu, "HighscoreText", "0");
        // Not stored in any field; it only gives the panel its text.
        Label(ui.WatchVideoMenu, "Question", "CONTINUE? WATCH A VIDEO");

        // The price and button texts both start as 'USE', which suits skin 0, the one owned from
        // the start.
        ui.shopMenuPlayerCoinText = Label(ui.ShopMenu, "CoinText", "0");
        ui.shopMenuPriceText = Label(ui.ShopMenu, "PriceText", "USE");
        ui.shopMenuPurchaseButtonText = Label(ui.ShopMenu, "PurchaseButtonText", "USE");
        ui.ShopMenuCoinIcon = Picture(ui.ShopMenu, "CoinIcon");
        return ui;
    }

    static void BuildShop(UiManager ui)
    {
        var menu = Make("CharacterMenuManager");
        var shop = menu.AddComponent<CharacterMenuManager>();
        // Sits in the shop panel with alpha 0; the status line reports 'not enough diamonds' only
        // once that alpha rises above zero.
        shop.notEnoughPanel = Make("NotEnoughDiamonds", ui.ShopMenu);
        shop.notEnoughPanel.AddComponent<CanvasGroup>().alpha = 0;
        shop.characterNameText = Label(ui.ShopMenu, "CharacterName", "");
        shop.buySprite = Art<Sprite>("buy");
        shop.useSprite = Art<Sprite>("use");
        shop.diamondSprite = Art<Sprite>("diamond");
        shop.videoSprite = Art<Sprite>("video");
        // The purchase button starts with the use sprite, and the coin icon shows the diamond
        // sprite.
        shop.buttonImage = Picture(ui.ShopMenu, "PurchaseButton", shop.useSprite);
        ui.ShopMenuCoinIcon.sprite = shop.diamondSprite;

        // Six skins with ids 0 to 5. Ids 1 and 2 cost 100 and 250, id 3 is ad-supported, and ids 4
        // and 5 are paid with real money and carry price 0 here.
        Skin(menu, 0, "Basic Cube", "basicCube", 0);
        Skin(menu, 1, "Gold Cube", "goldCube", 100);
        Skin(menu, 2, "Ice Cube", "iceCube", 250);
        Skin(menu, 3, "Video Cube", "videoCube", 0, ad: true);
        Skin(menu, 4, "Donald", "trump", 0, realMoney: true);
        Skin(menu, 5, "Kim", "kimJong", 0, realMoney: true);
    }

    /// <summary>
    /// Each skin becomes a child of the CharacterMenuManager object named by its title, which is
    /// the name the status line shows for the current shop skin. Its mesh and material are named by
    /// playerName.
    /// </summary>
    static void Skin(GameObject menu, int id, string title, string playerName, float price, bool realMoney = false, bool ad = false)
    {
        var button = Make(title, menu).AddComponent<CharacterButton>();
        button.Id = id;
        button.PlayerName = playerName;
        button.Price = price;
        // Only id 0 starts purchased.
        button.IsPurchased = id == 0;
        button.IsRealMoney = realMoney;
        button.IsAdSupported = ad;
        button.mesh = Art<Mesh>(playerName);
        button.material = Art<Material>(playerName);
    }

    static void BuildPools()
    {
        var pools = Make("ObjectPoolManager").AddComponent<ObjectPoolManager>();
        // The pool names are the keys the game asks for, and the sizes are starting counts. None
        // is fixed, so a pool that runs empty creates a fresh copy of its prefab.
        pools.poolInfo = new[]
        {
            Pool("player", PlayerPrefab(), 1),
            Pool("enemy", EnemyPrefab(), 1),
            Pool(PrefabNames.PLATFORM, PlatformPrefab(), 60),
            Pool(PrefabNames.COIN, CoinPrefab(), 10),
            Pool(PrefabNames.ROCKET, ItemPrefab<Feather>("Rocket"), 3),
            Pool(PrefabNames.ANVIL, ItemPrefab<Anvil>("Anvil"), 2),
            Pool(PrefabNames.PICKUP, ItemPrefab<Pickup>("Pickup"), 2),
            Pool(PrefabNames.BEST, Prefab("Best").AddComponent<BestActor>().gameObject, 1),
            Pool("dustParticle", Prefab("DustParticle").AddComponent<ParticleSystem>().gameObject, 5),
            Pool("cloud", CloudPrefab(), 5)
        };
    }

    static PoolInfo Pool(string name, GameObject prefab, int size)
    {
        return new PoolInfo { poolName = name, prefab = prefab, poolSize = size, fixedSize = false };
    }

    static GameObject PlayerPrefab()
    {
        var go = Prefab("Player");
        // The tag is set on the prefab itself, so every pooled copy carries it.
        go.tag = "Player";
        var player = go.AddComponent<Player>();
        go.AddComponent<AI>();
        // Kinematic, so code moves the body rather than physics.
        go.AddComponent<Rigidbody>().isKinematic = true;
        // A solid collider, lower than Box's 0.8 cube: 0.6 high.
        Box(go, false).size = new Vector3(0.8f, 0.6f, 0.8f);
        // Starts with the art of skin 0, whose playerName is basicCube.
        go.AddComponent<MeshFilter>().mesh = Art<Mesh>("basicCube");
        go.AddComponent<MeshRenderer>().material = Art<Material>("basicCube");
        player.trail = Make("Trail", go).AddComponent<ParticleSystem>();
        return go;
    }

    static GameObject EnemyPrefab()
    {
        var go = Prefab("Enemy");
        go.AddComponent<Enemy>();
        go.AddComponent<MeshRenderer>().material = Art<Material>("enemy");
        var body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        // Gravity off and kinematic, with a trigger collider, so the enemy is only detected, never
        // pushed.
        body.useGravity = false;
        Box(go, true);
        return go;
    }

    static GameObject PlatformPrefab()
    {
        var go = Prefab("Platform");
        var tile = go.AddComponent<PlatformActor>();
        tile.textmesh = Make("Number", go).AddComponent<TextMeshPro>();
        tile.topSprite = Face(go, "Top");
        tile.sideSprite = Face(go, "Side");
        tile.frontSprite = Face(go, "Front");
        tile.fogFront = Make("FogFront", go);
        tile.fogRear = Make("FogRear", go);
        // Both fog pieces get the same scale, 0.87 in y.
        tile.fogFront.transform.localScale = tile.fogRear.transform.localScale = new Vector3(1, 0.87f, 1);
        return go;
    }

    static MeshRenderer Face(GameObject tile, string name)
    {
        var face = Make(name, tile).AddComponent<MeshRenderer>();
        // The material is named 'tile' plus the face name; Face(go, "Top") uses tileTop.
        face.material = Art<Material>("tile" + name);
        return face;
    }

    static GameObject CoinPrefab()
    {
        var go = Prefab("Coin");
        var coin = go.AddComponent<Coin>();
        // A trigger collider, so touching a coin is detected without blocking movement.
        Box(go, true);
        coin.coinParticle = Make("Particle", go).AddComponent<ParticleSystem>();
        coin.shadow = Make("Shadow", go);
        coin.coinMesh = Make("Mesh", go);
        coin.coinMesh.AddComponent<MeshRenderer>().material = Art<Material>("coin");
        return go;
    }

    static GameObject ItemPrefab<T>(string name) where T : MonoBehaviour
    {
        var go = Prefab(name);
        go.AddComponent<T>();
        // The material carries the item's name, for example Rocket.
        go.AddComponent<MeshRenderer>().material = Art<Material>(name);
        Box(go, true);
        return go;
    }

    static GameObject CloudPrefab()
    {
        var go = Prefab("Cloud");
        go.AddComponent<SpriteRenderer>();
        // Three cloud sprites are handed to each cloud.
        go.AddComponent<CloudActor>().sprites = new[] { Art<Sprite>("cloud1"), Art<Sprite>("cloud2"), Art<Sprite>("cloud3") };
        return go;
    }

    static void BuildColors(UiManager ui)
    {
        var colors = Make("ColorManager").AddComponent<ColorManager>();
        colors.sliderColors = new Color32[]
        {
            new Color32(231, 76, 60, 255), new Color32(230, 126, 34, 255), new Color32(241, 196, 15, 255),
            new Color32(46, 204, 113, 255), new Color32(39, 174, 96, 255)
        };
        colors.dangerColors = new[] { new Color32(255, 0, 0, 110) };
        colors.colors = new[]
        {
            new Color32(255, 205, 178, 255), new Color32(181, 234, 215, 255), new Color32(199, 206, 234, 255), new Color32(255, 240, 165, 255)
        };
        // Front and side shades come from each base colour, darkened by 0.15 and 0.3. The three
        // arrays therefore stay index-aligned: colors[i], frontColors[i] and sideColors[i] are one
        // palette entry.
        colors.frontColors = colors.colors.Select(c => c.ChangeColorBrightness(-0.15f)).ToArray();
        colors.sideColors = colors.colors.Select(c => c.ChangeColorBrightness(-0.3f)).ToArray();
        colors.atmosphereColors = new[]
        {
            new Color32(52, 73, 94, 255), new Color32(72, 52, 94, 255), new Color32(38, 84, 96, 255), new Color32(94, 62, 52, 255)
        };
        // Starts on the first atmosphere colour.
        colors.startingAtmosphereColor = colors.atmosphereColors[0];
        colors.platformFogMaterial = Art<Material>("platformFog");
        // These three images sit on the canvas root, outside every panel.
        colors.backgroundImage = Picture(ui.gameObject, "Background");
        colors.topGradientImage = Picture(ui.gameObject, "TopGradient");
        colors.bottomGradientImage = Picture(ui.gameObject, "BottomGradient");
    }

    static void BuildCamera()
    {
        var rig = Make("CameraRig").AddComponent<CameraRig>();
        rig.cameraObject = Make("Main Camera", rig.gameObject);
        rig.cameraObject.tag = "MainCamera";
        // The camera sits at a fixed offset from the rig: 6 back on x and z and 10 up.
        rig.cameraObject.transform.localPosition = new Vector3(-6, 10, -6);
        rig.cameraObject.AddComponent<Camera>();
        // The effect is present but switched off at start.
        rig.bustedEffect = rig.cameraObject.AddComponent<ColorCorrectionCurves>();
        rig.bustedEffect.enabled = false;
    }

    static void BuildSound()
    {
        var sound = Make("SoundManager").AddComponent<SoundManager>();
        sound.moveSource = Make("MoveSource", sound.gameObject).AddComponent<AudioSource>();
        sound.jumpSource = Make("JumpSource", sound.gameObject).AddComponent<AudioSource>();
        sound.coinSource = Make("CoinSource", sound.gameObject).AddComponent<AudioSource>();
        sound.rocketSource = Make("RocketSource", sound.gameObject).AddComponent<AudioSource>();
        sound.musicSource = Make("MusicSource", sound.gameObject).AddComponent<AudioSource>();
        sound.moveClip = Art<AudioClip>("move");
        sound.jumpClip = Art<AudioClip>("jump");
        sound.coinClip = Art<AudioClip>("coin");
        sound.musicClip = Art<AudioClip>("music");
        sound.damageClip = Art<AudioClip>("damage");
        sound.rocketClip = Art<AudioClip>("rocket");
        sound.rewindClip = Art<AudioClip>("rewind");
        // Only the music source gets a clip here, at volume 0.35; the other sources are left
        // without a clip.
        sound.musicSource.clip = sound.musicClip;
        sound.musicSource.volume = 0.35f;
    }

    static void BuildDailyReward(UiManager ui)
    {
        var menu = ui.DailyRewardMenu;
        var reward = Make("DailyRewardManager").AddComponent<DailyRewardManager>();
        // Seven day tiles, Day1 to Day7, under the reward menu. Each starts with its locked panel
        // showing and its unlocked panel hidden.
        reward.UIDailyList = Enumerable.Range(1, 7).Select(day =>
        {
            var tile = Make("Day" + day, menu).AddComponent<UIDayReward>();
            tile.lockedPanel = Make("Locked", tile.gameObject);
            tile.unlockedPanel = Make("Unlocked", tile.gameObject, false);
            return tile;
        }).ToArray();
        reward.rewardText = Label(menu, "RewardText", "");
        reward.totalCoinText = Label(menu, "TotalCoinText", "");
        reward.animator = Make("CoinAnimation", menu).AddComponent<Animator>();
    }

    static void BuildTutorial()
    {
        var tutorial = Make("TutorialManager").AddComponent<TutorialManager>();
        // Cloned, so the tutorial's array and TutorialRoute are separate and writes to one never
        // reach the other.
        tutorial.platformOrders = (Vector3[])TutorialRoute.Clone();
        // The finger, second dots and dot particle start hidden; the first dots start visible.
        tutorial.finger = Make("Finger", tutorial.gameObject, false);
        tutorial.finger.AddComponent<Animator>();
        tutorial.dots = Make("Dots", tutorial.gameObject);
        tutorial.dots2 = Make("Dots2", tutorial.gameObject, false);
        tutorial.dotParticle = Make("DotParticle", tutorial.gameObject, false);
        tutorial.dotParticle.AddComponent<ParticleSystem>();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // Assigning transform.parent keeps the object's world position.
            go.transform.parent = parent.transform;
        }
        // Inactive objects, and the children of inactive parents, do not count as active in the
        // hierarchy.
        go.SetActive(active);
        return go;
    }

    static GameObject Prefab(string name)
    {
        // A root object created inactive, so the original stays out of play; pools hand out copies
        // and activate each one as it leaves the pool.
        return Make(name, null, false);
    }

    static T Art<T>(string name) where T : Object, new()
    {
        // Each call makes a new object with only a name set, so two calls with the same name give
        // two distinct objects.
        return new T { name = name };
    }

    static Text Label(GameObject parent, string name, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(GameObject parent, string name, Sprite sprite = null)
    {
        var image = Make(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static BoxCollider Box(GameObject go, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        // Every collider starts as a 0.8 cube; PlayerPrefab then changes the player's size.
        box.size = new Vector3(0.8f, 0.8f, 0.8f);
        box.isTrigger = trigger;
        return box;
    }
}
