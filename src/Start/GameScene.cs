/*
 * Builds the game's single scene in code. Build runs four steps in turn. First come the
 * orthographic camera and the rope cutter with its trail, line and cut effect. Next is the
 * GameManager object with game and skin data, sound, the level manager and the screen fade. Then
 * come the ads, in-app and game helpers plus the quest and online gift managers, and last the
 * canvas holding the screen and popup managers with their prefab lists. Fields that can't be set
 * directly are filled through StartUi.Set by their field name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using selnero.sdk;

/// <summary>
/// The game's one scene, as the Unity scene file would hold it: the camera with the rope cutter,
/// the GameManager with its data and sound, the SDK helpers and managers, and the canvas with the
/// screen and popup managers.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Every clip name the code plays: effects, the menu music and one track per background.
    /// </summary>
    static readonly string[] clipNames =
    {
        "click", "win", "lose", "home", "bg_1", "bg_2", "bg_3",
        "char_die", "char_cry", "char_celebration", "treasury", "bomb_explorer", "cage_destroy",
        "land_destroy", "lava_destroy", "dumbbell", "dumbbell_atk", "dog_atk", "dog_die", "dog_love",
        "dragon_atk", "dragon_die", "soldier_die", "solider_shoot", "cut_rope", "srings_jump",
        "water_destroy",
    };

    public static void Build()
    {
        BuildCamera();
        BuildGameManager();
        BuildHelpers();
        BuildCanvas();
    }

    static void BuildCamera()
    {
        GameObject camGo = new GameObject("Main Camera");
        camGo.tag = "MainCamera";
        camGo.transform.position = new Vector3(0, 0, -10);
        Camera cam = camGo.AddComponent<Camera>();
        cam.orthographic = true;
        // Orthographic size is half the view height, so the camera shows 16 world units from top
        // to bottom.
        cam.orthographicSize = 8;
        camGo.AddComponent<CameraCalc>();

        // The cutter follows the finger, so it sits on its own object under the camera.
        GameObject cutterGo = StartUi.Obj("RopeCutter", camGo.transform, new Vector3(0, 0, 9));
        // Trail points last 0.2 seconds, so the swipe mark fades soon after the finger stops.
        TrailRenderer trail = cutterGo.AddComponent<TrailRenderer>();
        trail.time = 0.2f;
        RopeCutter cutter = cutterGo.AddComponent<RopeCutter>();
        GameObject lineGo = StartUi.Obj("linedraw", cutterGo.transform, Vector3.zero);
        cutter.linedraw = lineGo.AddComponent<LineRenderer>();

        // The cut effect is built as its own prefab, and its particle system runs for 0.5 seconds.
        GameObject fx = Engine.NewPrefab("cutFX");
        ParticleSystem.MainModule fxMain = fx.AddComponent<ParticleSystem>().main;
        fxMain.duration = 0.5f;
        cutter.cutFX = fx;
    }

    static void BuildGameManager()
    {
        GameObject go = new GameObject("GameManager");
        GameManager gm = go.AddComponent<GameManager>();
        gm.gameData = go.AddComponent<GameData>();
        gm.skinData = go.AddComponent<SkinData>();
        SkinTable.Fill(gm.skinData);

        SoundManager sound = go.AddComponent<SoundManager>();
        AudioSource effect = StartUi.Obj("AudioEffect", go.transform, Vector3.zero).AddComponent<AudioSource>();
        AudioSource music = StartUi.Obj("AudioMusic", go.transform, Vector3.zero).AddComponent<AudioSource>();
        music.loop = true;
        // These are set by name, so the strings must match SoundManager's declared field names
        // exactly, spelling included.
        StartUi.Set(sound, "audioSourceEffet", effect);
        StartUi.Set(sound, "audioSourceMusic", music);
        sound.listClip = new List<AudioClip>();
        foreach (string clip in clipNames)
        {
            // Only "home" and the bg_ tracks count as music and get 60 s clips; every other name,
            // such as "cut_rope", gets a 1 s clip.
            bool isMusic = clip == "home" || clip.StartsWith("bg_");
            sound.listClip.Add(new AudioClip { name = clip, length = isMusic ? 60f : 1f });
        }
        gm.audio = sound;

        go.AddComponent<LevelManager>();

        // The black fade over the whole screen.
        FadeScreen fadeScreen = go.AddComponent<FadeScreen>();
        Image fadeImage = StartUi.Img("fade", go.transform, "black");
        // Alpha 0, so the fade starts fully transparent over the screen.
        fadeImage.color = new Color(0, 0, 0, 0);
        Animation fade = fadeImage.gameObject.AddComponent<Animation>();
        fade.clip = new AnimationClip { name = "fade", length = 0.5f };
        fadeScreen.fade = fade;
    }

    static void BuildHelpers()
    {
        GameObject ads = new GameObject("AdsHelper");
        ads.AddComponent<AdsHelper>();
        ads.AddComponent<AdsStart>();
        ads.AddComponent<AdsVungle>();

        new GameObject("InappHelper").AddComponent<InappHelper>();
        new GameObject("GameHelper").AddComponent<GameHelper>();

        // Creates the quest and online gift managers along with their data.
        GameTasks.Build();
    }

    static void BuildCanvas()
    {
        GameObject canvas = StartUi.Node("Canvas", null);

        GameObject screens = StartUi.Node("ScreenManager", canvas.transform);
        ScreenManager screenManager = screens.AddComponent<ScreenManager>();
        // One prefab per screen: menu, play, shop and skin.
        screenManager.listScrPrefabs = new BaseScreen[]
        {
            ScreenPrefabs.Menu(),
            ScreenPrefabs.Play(),
            ScreenPrefabs.Shop(),
            ScreenPrefabs.Skin(),
        };

        GameObject popups = StartUi.Node("PopupManager", canvas.transform);
        PopupManager popupManager = popups.AddComponent<PopupManager>();
        // The dim overlay, moved under the top popup while one is open.
        Image dim = StartUi.Img("mTranparent", popups.transform, "dim", false);
        // Black at 60% opacity dims whatever lies behind the top popup.
        dim.color = new Color(0, 0, 0, 0.6f);
        popupManager.mTranparent = dim.GetComponent<RectTransform>();
        // The ten popups, from win and lose through the daily quest and online gift ones to the
        // FirstIAP and RemoveAdsPack ones.
        popupManager.listPopPrefabs = new BasePopup[]
        {
            PopupPrefabs.Win(),
            PopupPrefabs.Lose(),
            PopupPrefabs.GiftSkin(),
            PopupPrefabs.Confirm(),
            PopupPrefabs.Setting(),
            PopupPrefabs.Rate(),
            PopupPrefabs.DailyQuest(),
            PopupPrefabs.OnlineGift(),
            PopupPrefabs.FirstIAP(),
            PopupPrefabs.RemoveAdsPack(),
        };
    }
}
