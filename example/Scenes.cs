// The host's part: builds the "Loading" and "Game" scenes in code, as their scene files would.
// Sprites and clips are blank placeholders with names.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene builders handed to SceneManager; each stores its scene name in Current and keeps the
/// objects that Program reads later (VersionText, GameManager).
/// </summary>
public static class Scenes
{
    public static string Current;
    public static Text VersionText;
    public static GameManager GameManager;

    public static void Register()
    {
        SceneManager.Register("Loading", BuildLoading);
        SceneManager.Register("Game", BuildGame);
    }

    /// <summary>
    /// A null parent leaves the object at the root; x and y are set after parenting, so they are
    /// relative to the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new() =>
        Make(name, parent, x, y).AddComponent<T>();

    static Sprite Sprite(string name) => new Sprite { name = name };

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Names are numbered from 1: Clips("LevelUp", 4) gives LevelUp1 to LevelUp4.
    /// </summary>
    static AudioClip[] Clips(string name, int count) => Enumerable.Range(1, count).Select(i => Clip(name + i)).ToArray();

    static void BuildLoading()
    {
        Current = "Loading";
        Console.WriteLine("scene: Loading");
        var loading = Make<LoadingScene>("LoadingScene");
        loading.LogoImage = Make<Image>("Logo", loading.transform);
        // The same Text goes to LoadingScene and to the static field, so Program can print it
        // after the first frame.
        loading.VersionText = VersionText = Make<Text>("VersionText", loading.transform);
        loading.LoadingText = Make<Text>("LoadingText", loading.transform);
    }

    static void BuildGame()
    {
        Current = "Game";
        Console.WriteLine("scene: Game");
        var prefabs = Make("Prefabs");
        // Templates sit under an inactive root: SceneManager.LoadScene enables pending components
        // only when their object is active in the hierarchy, so these templates don't run
        // themselves.
        prefabs.SetActive(false);

        var character = Make<PlayerObject>("Character", prefabs.transform);
        character.gameObject.AddComponent<Rigidbody2D>();
        Make<SpriteRenderer>("Body", character.transform);
        var shuffle = Make<ShuffleColor>("Particle", character.transform);
        shuffle.gameObject.AddComponent<SpriteRenderer>();
        shuffle.ColorBox = new[] { new Color(1, 0.3f, 0.3f), new Color(0.3f, 1, 0.3f), new Color(0.3f, 0.3f, 1) };
        shuffle.ShuffleTime = 0.1f;
        character.Particle = shuffle.transform;

        var tile = Make<BridgeHead>("Track", prefabs.transform);
        tile.gameObject.layer = LayerMask.NameToLayer("Ground");
        tile.gameObject.AddComponent<PolygonCollider2D>();
        // The left end sits at the tile's origin and the right end 2 units along, which sets the
        // tile's length.
        tile.points = new[] { Make<BridgePoint>("Left", tile.transform), Make<BridgePoint>("Right", tile.transform, 2) };
        tile.Line = Make<BridgeLine>("Line", tile.transform);
        tile.Line.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite("track");

        var flag = Make<CheckPointFlag>("CheckPointFlag", prefabs.transform);
        flag.FlagHead = Make("FlagHead", flag.transform, 0, 2).transform;
        flag.BlueFlag = Make("BlueFlag", flag.FlagHead).transform;
        flag.RedFlag = Make("RedFlag", flag.FlagHead).transform;

        // BackGroundManager.Spawn copies each template's local y, so mountains sit at -3 and
        // furniture at -4 under the background head.
        var mountain = Make<MountainObject>("Mountain", prefabs.transform, 0, -3);
        Make<SpriteRenderer>("Body", mountain.transform).sprite = Sprite("mountain");
        var furniture = Make<MountainObject>("Furniture", prefabs.transform, 0, -4);
        Make<SpriteRenderer>("Body", furniture.transform).sprite = Sprite("furniture");
        // Lets BackGroundManager replace a removed object with one of the same kind.
        furniture.isFurniture = true;

        var camera = Make<Camera>("Main Camera", null, 0, -0.5f);
        camera.gameObject.AddComponent<PlayerCamera>();
        var backGround = Make<BackGroundManager>("BackGroundManager");
        // Parented to the camera, so the background rows placed under it keep their offset from
        // the view.
        backGround.BackGroundHead = Make<BackGroundHead>("BackGroundHead", camera.transform);
        backGround.MountainPrefab = mountain;
        backGround.FurniturePrefab = furniture;
        // BackGroundManager gives each spawned object a random entry.
        backGround.Palette = new[] { new Color(0.8f, 0.85f, 0.9f), new Color(0.7f, 0.75f, 0.85f), new Color(0.9f, 0.85f, 0.8f) };

        // Kept in a static field so Program's status line can read LeftTime.
        GameManager = Make<GameManager>("GameManager");

        var sound = Make<AudioSource>("SoundManager").gameObject.AddComponent<SoundManager>();
        sound.BGMBox = Make<AudioSource>("BGMBox", sound.transform).transform;
        sound.FlipTrackClip = Clip("FlipTrack");
        sound.AddChracterClip = Clip("AddCharacter");
        sound.CharacterSpinClip = Clip("CharacterSpin");
        sound.OnCharacterLevelUpSpawned = Clip("LevelUpSpawned");
        sound.BestScoreClip = Clip("BestScore");
        sound.OnStartGameClip = Clip("StartGame");
        sound.NewRecordClip = Clip("NewRecord");
        sound.EndRingClip = Clip("EndRing");
        sound.Left3SecClip = Clip("Left3Sec");
        sound.GameOverSoundClip = Clip("GameOver");
        // Groups of 3, 4, 2 and 2 numbered clips, e.g. CharacterSpawn1 to CharacterSpawn3.
        sound.RandomCharacterSpawnClip = Clips("CharacterSpawn", 3);
        sound.OnLevelUpClips = Clips("LevelUp", 4);
        sound.OnStartMainScene = Clips("MainScene", 2);
        sound.RandomGameoverClip = Clips("Gameover", 2);

        var minimap = Make<MinimapHead>("MinimapHead");
        minimap.FlagObject = flag;
        minimap.LeftMeterBox = Make<RectTransform>("LeftMeterBox", minimap.transform);
        minimap.LeftMeterText = Make<Text>("LeftMeterText", minimap.LeftMeterBox.transform);
        minimap.LeftMeterBox.gameObject.SetActive(false);
        minimap.CurrentVisibleCountText = Make<Text>("VisibleCount", minimap.transform);

        var stage = Make<StageManager>("StageManager");
        stage.HeadObjects = tile.transform;
        stage.CharacterPrefab = character.transform;
        stage.minimapController = minimap;
        // BridgeHead.Init uses index 0 for tiles marked white and index 1 for the rest.
        stage.TrackColors = new[] { Color.white, new Color(0.6f, 0.6f, 0.6f) };
        // Five packs, matching the five CharacterLevel values, with sprites named lv1_default
        // through lv5_reset.
        stage.spritePacks = Enumerable.Range(1, 5).Select(i => new SpritePacks
        {
            DefaultSprite = Sprite("lv" + i + "_default"),
            SpawningSprite = Sprite("lv" + i + "_spawning"),
            ResetSprite = Sprite("lv" + i + "_reset"),
        }).ToArray();

        var mainCharacter = Make<MainCharacter>("MainCharacter");
        Make<SpriteRenderer>("Body", mainCharacter.transform);

        var ui = Make<UIManager>("UIManager");
        ui.mainCharacter = mainCharacter;
        ui.ScoreText = Make<Text>("ScoreText", ui.transform);
        // The score label starts at 0 before any run.
        ui.ScoreText.text = "0";
        ui.BestText = Make<Text>("BestText", ui.transform);
        ui.BestBanner = Make("BestBanner", ui.transform);
        ui.BeforeFirstTouchObject = Make("TapToStart", ui.transform);
        // Hidden at first; UIManager.SetBeforeFirstTouch switches it.
        ui.BeforeFirstTouchObject.SetActive(false);

        var setting = Make<SettingManager>("SettingManager");
        setting.PausePanel = Make("PausePanel", setting.transform);
        // Hidden at first; SettingManager.SetPausePanel shows it and sets Time.timeScale to 0, or
        // hides it and sets 1.
        setting.PausePanel.SetActive(false);

        var service = Make<PlayGameServiceManager>("PlayGameServiceManager");
        service.LeaderboardID = "leaderboard_best";
        service.AchievementIDs = Enumerable.Range(1, 5).Select(i => "achievement_lv" + i).ToArray();
    }
}
