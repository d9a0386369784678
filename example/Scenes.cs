/*
 * Builds in code the object trees the game's scripts expect to find, with children named exactly
 * as the scripts look them up. Register gives UnityHost one builder per scene and one factory per
 * prefab name, and Session calls it once, before any load command. The builders chain the small
 * helpers at the end: Obj, Inactive and Texts each return an object so calls can nest inline,
 * Child fetches a component by child name, and Set fills private serialized fields through
 * reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scene and prefab tables: what Unity would load from the game's scenes and prefabs, built in
/// code with the child names and serialized fields the scripts look up. Art and sound are blank.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        UnityHost.AddScene("Title", BuildTitle);
        UnityHost.AddScene("Game", BuildGame);
        UnityHost.AddPrefab("SoundManager", SoundManagerPrefab);
        // Each foreach iteration has its own level variable, so each lambda builds its own set:
        // BgSetHard calls BgSet("Hard").
        foreach (var level in new[] { "Easy", "Normal", "Hard" }) UnityHost.AddPrefab("BgSet" + level, () => BgSet(level));
        // StageList is split per line, with blank lines dropped and each name trimmed, so a
        // trailing newline or a \r from CRLF text adds no stage; each remaining name becomes a
        // prefab built by Stage.
        foreach (var stage in Resources.Load<TextAsset>("StageList").text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            UnityHost.AddPrefab(stage, () => Stage(stage));
        UnityHost.AddPrefab("RankingElement", () => Texts(Obj("RankingElement"), "TextRank", "TextName", "TextScore"));
        UnityHost.AddPrefab("StoreElement", StoreElement);
        UnityHost.AddPrefab("Hit", () => Obj("Hit"));
    }

    private static void BuildTitle()
    {
        MainCamera();
        Cri();
        var canvas = Obj("Canvas");
        canvas.AddComponent<CanvasTitle>();
        RankingPanel(canvas);
        Store();
        Obj("NewAdManager").AddComponent<NewAdManager>();
        Obj("AdInterstitial").AddComponent<AdInterstitial>();
        Obj("Share").AddComponent<Share>();
    }

    private static void BuildGame()
    {
        var camera = MainCamera();
        camera.AddComponent<AutoTrace>();
        // The player starts at (0,5), one unit above stage_start at (0,4), and the camera also
        // sits at x 0, so AutoTrace's offset (camera x minus player x) starts as 0.
        var player = Obj("Player", null, 0, 5);
        // AutoTrace finds the player through this tag in its Start.
        player.tag = Tag.Player;
        var p = player.AddComponent<Player>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<TouchManager>();
        player.AddComponent<Dead>().hit = Resources.Load<GameObject>("Hit");
        player.AddComponent<colSpeed>().player = p;
        var continuePoint = Obj("ContinuePoint").AddComponent<ContinuePoint>();
        continuePoint.cameraMainTransform = camera.transform;
        continuePoint.plaeyerTransform = player.transform;
        // Player.Respawn finds this object by name and puts the player sizeY above it; with the
        // default sizeY of 1 that is (0,5), the player's start.
        Obj("stage_start", null, 0, 4);
        Obj("GameManager").AddComponent<GameManager>();
        Obj("StageManager").AddComponent<StageManager>();
        Obj("TraceManager").AddComponent<TraceManager>();
        var cri = Cri();

        var bg = Obj("Background");
        // The background starts with the Easy set's texture; GameBgChanger.Change later swaps in
        // another set's Bg.
        bg.AddComponent<RawImage>().texture = Resources.Load<GameObject>("BgSetEasy").GetComponent<PrefabBgSet>().Bg;
        Set(bg.AddComponent<ScrollBg>(), "_SpeedRate", 0.1f);
        var bgChanger = bg.AddComponent<GameBgChanger>();
        bg.AddComponent<CameraBack>();

        var hud = Obj("HUD");
        var ui = hud.AddComponent<CanvasGameUi>();
        ui.slider = Obj("Slider", hud).AddComponent<Slider>();
        Obj("MiniPlayer", ui.slider.gameObject, 25, 0);
        ui.mainCamera = camera;
        // The Text children must exist before Child looks them up on the next lines.
        Texts(hud, "TextScore", "TextCoin");
        // Set reaches only non-public fields, so the fields this builder assigns directly are set
        // without it.
        ui._TextScore = Child<Text>(hud, "TextScore");
        Set(ui, "_TextCoin", Child<Text>(hud, "TextCoin"));
        Set(ui, "_SliderBg", Obj("SliderBg", hud).AddComponent<Image>());
        Set(ui, "_BgChanger", bgChanger);
        ui._FixedUI = Obj("FixedUI", hud).AddComponent<Image>();
        Set(ui, "_ImageCoin", Obj("ImageCoin", hud, 300, 0).transform);

        // The game-over canvas: the result, continue, review, registration and ranking screens.
        var over = Obj("GameOver");
        // All five game-over components share the GameOver object; Player.Dead finds Result and
        // then takes Continue from that same object.
        foreach (var type in new[] { typeof(Result), typeof(Continue), typeof(Review), typeof(RankingRegistered), typeof(Share) })
            over.AddComponent(type);
        RankingPanel(over);
        // Only Result is made inactive; Texts returns Content, so the video and store buttons
        // below go into Content.
        var content = Texts(Obj("Content", Inactive(Obj("Result", over))), "TextScore", "TextCoin", "TextCoinTotal", "TextHighScore",
            "ImageText", "TextHeadingHighScore", "TextHeadingCoinTotal", "TextHeadingCoin");
        VideoButton(content);
        Obj("ButtonStore", content).AddComponent<Button>();
        Obj("Variable", content);
        var continueUi = Texts(Inactive(Obj("Continue", over)), "TextCountdown", "TextCost", "TextCoin", "TextCoinTotal");
        VideoButton(continueUi);
        Obj("Variable", continueUi);
        var review = Inactive(Obj("Review", over));
        for (var i = 1; i <= 3; i++) Obj("Page" + i, review);
        var registered = Texts(Inactive(Obj("Registered", over)), "TextRank", "TextScore");
        Obj("ButtonSend", registered).AddComponent<Button>().interactable = false;

        Store();
        Obj("HowToPlay").AddComponent<HowToPlay>();
        var doga = Obj("Doga");
        doga.tag = "Doga";
        doga.AddComponent<AdstirButton>();
        Obj("NewAdManager").AddComponent<NewAdManager>();
        Obj("ReLoadADG").AddComponent<ReLoadADG>();
        var debug = Texts(Obj("DebugText"), "TextFps", "TextAuto");
        var debugText = debug.AddComponent<DebugText>();
        debugText.text = Child<Text>(debug, "TextFps");
        debugText.text1 = Child<Text>(debug, "TextAuto");

        // A UI button: its press is claimed from the touch, its click plays the button sound.
        var button = Obj("ButtonSound");
        var sound = button.AddComponent<Cri_button>();
        sound.atomSource = cri.atomSource_SE_button;
        // EventClick's onClick is a private UnityEvent, so it is read through reflection and given
        // playSE as a listener; if that field is renamed, GetField returns null and the next line
        // throws.
        var click = button.AddComponent<EventClick>();
        ((UnityEvent)typeof(EventClick).GetField("onClick", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(click)).AddListener(sound.playSE);
    }

    private static GameObject MainCamera()
    {
        var camera = Obj("Main Camera", null, 0, 4);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    private static CriManager Cri()
    {
        var go = Obj("CriManager");
        // Player.Cri finds the sound manager by this tag.
        go.tag = "CriManager";
        var cri = go.AddComponent<CriManager>();
        // Every public CriAtomSource field gets its own child named without the atomSource_
        // prefix: atomSource_SE_button becomes a child SE_button, whose source is stored in that
        // field.
        foreach (var field in typeof(CriManager).GetFields().Where(f => f.FieldType == typeof(CriAtomSource)))
            field.SetValue(cri, Obj(field.Name.Replace("atomSource_", ""), go).AddComponent<CriAtomSource>());
        return cri;
    }

    private static void RankingPanel(GameObject canvas)
    {
        Set(canvas.AddComponent<RankingUI>(), "_PrefabRankingElement", Resources.Load<GameObject>("RankingElement"));
        var ranking = Inactive(Obj("Ranking", canvas));
        Texts(Obj("PlayerNum", ranking), "TextFixedPlayerNum");
        Obj("Content", Obj("Viewport", Obj("Scroll View", ranking)));
    }

    private static void Store()
    {
        var store = Texts(Obj("Store"), "TextCoin");
        var storeUi = store.AddComponent<StoreUI>();
        Set(storeUi, "_Asset", Resources.Load<StoreAsset>("StoreAsset"));
        Set(storeUi, "_PrefabElement", Resources.Load<GameObject>("StoreElement"));
        Obj("ImageCoin", store, 200, 0);
        var popup = Texts(Obj("Bg", Inactive(Obj("Popup", store))), "TextName", "TextCoin");
        Obj("ImageCoin", popup, 100, 0);
        Obj("Character", popup).AddComponent<Image>();
        var grid = Obj("Content", Obj("Viewport", Obj("ScrollView", store))).AddComponent<GridLayoutGroup>();
        grid.constraintCount = 3;
        grid.cellSize = new Vector2(200, 200);
        grid.spacing = new Vector2(20, 20);
        // The store is built and then hidden as a whole; its Popup is also hidden on its own.
        store.SetActive(false);
    }

    private static void VideoButton(GameObject parent)
    {
        var button = Obj("ButtonVideo", parent);
        button.AddComponent<Button>();
        button.AddComponent<Animator>();
    }

    private static GameObject SoundManagerPrefab()
    {
        var go = Obj("SoundManager");
        Obj("Bgm", go);
        Obj("Se", go);
        var sound = go.AddComponent<SoundManager>();
        sound.BgmCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        // Each BGM clip is 60 seconds long with one source, and each sound effect is 0.5 seconds
        // long with two.
        sound.PoolBgm = Pools(60f, 1, "Stage1", "Stage2", "Stage3", "Stage4");
        sound.PoolSe = Pools(0.5f, 2, "Voice", "Coin", "Start");
        return go;
    }

    private static SoundManager.SoundPool[] Pools(float length, int num, params string[] clips)
    {
        return clips.Select(c => new SoundManager.SoundPool { Clip = new AudioClip { name = c, length = length }, Num = num }).ToArray();
    }

    private static GameObject BgSet(string level)
    {
        var go = Obj("BgSet" + level);
        var set = go.AddComponent<PrefabBgSet>();
        set.Bg = new Texture { name = "Bg" + level };
        set.FixUI = new Sprite { name = "FixUI" + level };
        set.Gauge = new Sprite { name = "Gauge" + level };
        return go;
    }

    /// <summary>A stage segment: a coin, a falling, a moving and a rotating block, a trap and a lift zone.</summary>
    private static GameObject Stage(string name)
    {
        var stage = Obj(name);
        // The width is 20 plus four times the number after the first underscore, taken modulo 100
        // first: stage_105 gives 105 % 100 = 5, so 20 + 5 * 4 = 40. A name with no underscore is
        // parsed whole, and a non-integer part throws.
        stage.AddComponent<StagePrefab>().WidthBlockNum = 20 + int.Parse(name.Substring(name.IndexOf('_') + 1)) % 100 * 4;
        var coin = Obj("Coin", stage, 2, 1);
        coin.AddComponent<SpriteRenderer>();
        coin.AddComponent<Coin>();
        Inactive(Obj("Effect", coin));
        var down = Obj("DownBlock", stage, 4, 0);
        down.AddComponent<Rigidbody2D>().gravityScale = 0;
        down.AddComponent<DownBlock>().speed = 2;
        var right = Obj("RightBlock", stage, 6, 0);
        right.AddComponent<Rigidbody2D>().gravityScale = 0;
        right.AddComponent<SpriteRenderer>();
        right.AddComponent<RightBlock>();
        var rotation = Obj("RotationBlock", Obj("Pivot", stage, 8, 1));
        rotation.AddComponent<SpriteRenderer>();
        rotation.AddComponent<RotationBlock>();
        // The trap has no component, only the Dead tag.
        Obj("Trap", stage, 9, 0).tag = "Dead";
        Obj("colUp", stage, 10, -1).AddComponent<colUp>();
        return stage;
    }

    private static GameObject StoreElement()
    {
        var go = Texts(Obj("StoreElement"), "TextName", "TextCost");
        go.AddComponent<StoreItem>();
        Obj("Character", go).AddComponent<Image>();
        Inactive(Obj("Selected", go));
        return go;
    }

    private static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the root; false keeps the local transform, so x and y
        // are relative to the parent: Coin at (2,1) sits 2 right and 1 up from its stage.
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    private static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>Adds a child with a Text for each name.</summary>
    private static GameObject Texts(GameObject parent, params string[] names)
    {
        // Returns the parent rather than the new children, so Texts(Obj(...), ...) yields the new
        // Obj for further nesting.
        foreach (var name in names) Obj(name, parent).AddComponent<Text>();
        return parent;
    }

    /// <summary>
    /// A name with no matching child makes Find give null, and GetComponent then throws a
    /// NullReferenceException.
    /// </summary>
    private static T Child<T>(GameObject parent, string name) { return parent.transform.Find(name).GetComponent<T>(); }

    /// <summary>Sets a private serialized field, as the inspector does.</summary>
    private static void Set(object target, string field, object value)
    {
        // Only non-public instance fields are found; a public, static or misspelled name makes
        // GetField return null, and SetValue then throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
