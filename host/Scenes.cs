using System;
using PathCreation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.U2D.Animation;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The prefabs and the two scenes that hold scripts, built in code with the objects, names, tags,
/// layers, colliders and serialized references the scripts look up.
/// </summary>
public partial class GameHost
{
    private const float SlotSize = 1.28f;

    private void buildPrefabs()
    {
        GameObject plateform = node("Plateform", null, 0, 0, typeof(SpriteRenderer));
        node("endPoint", plateform, 16 * SlotSize);
        prefabs["plateform"] = plateform;
        prefabs["coin"] = pickup("Coin");
        foreach (string color in new[] { "Red", "Green", "Blue", "Yellow" })
            prefabs["jewel" + color] = pickup("Jewel" + color);
        prefabs["obstacle"] = solid("Obstacle", "Obstacle", 1, 1.5f, typeof(SpriteRenderer));
        prefabs["snake"] = snake("Snake", false);
        prefabs["goldSnake"] = snake("GoldenSnake", true);
        prefabs["redWall"] = wall("RedWall", "flames_back/flames", "flames_front/flames");
        prefabs["greenWall"] = wall("GreenWall", "roots_back", "roots_front", "root");
        prefabs["blueWall"] = wall("BlueWall", "waves_back", "waves_front", "transition_wave", "wall_wave_front", "wall_wave_back");
        prefabs["coloredWall"] = node("ColoredWall", null);
        node("WallPart", prefabs["coloredWall"], 0, 0, typeof(SpriteRenderer));
        prefabs["endLevelBlock"] = solid("EndLevelBlock", "Finish", 1, 9, typeof(AudioSource), typeof(EndLevelController));
        prefabs["endLevelBlock"].GetComponent<AudioSource>().clip = clip("Victory");
        foreach (string malus in new[] { "FogMalus", "ConfusionMalus", "SlowMalus" })
            prefabs[malus] = solid(malus, malus, 1, 1.5f, typeof(SpriteRenderer));
        prefabs["tutorialObject"] = solid("TutorialObject", "TutorialEvent", 1, 9, typeof(TutorialEvent));
        prefabs["playerScore"] = rankRow("PlayerScore", null, true);
        foreach (GameObject prefab in prefabs.Values)
            Engine.MakeAsset(prefab);
    }

    private static GameObject solid(string name, string tag, float width, float height, params Type[] components)
    {
        GameObject go = node(name, null, 0, 0, components);
        go.tag = tag;
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    private static GameObject pickup(string tag)
    {
        GameObject go = solid(tag, tag, 0.8f, 0.8f, typeof(CoinController));
        node("particles", go, 0, 0, typeof(ParticleSystem));
        node("body", go, 0, 0, typeof(SpriteRenderer));
        node("light", go, 0, 0, typeof(SpriteRenderer));
        return go;
    }

    private static GameObject snake(string name, bool golden)
    {
        GameObject go = solid(name, "Destructible", 1, 1.5f, typeof(DestructibleObstacleController));
        go.layer = LayerMask.NameToLayer("snakes");
        go.GetComponent<DestructibleObstacleController>().golden = golden;
        node("clouds", go, 0, 0, typeof(ParticleSystem));
        node("snake", go, 0, 0, typeof(SpriteRenderer));
        if (golden)
            node("particles", go, 0, 0, typeof(ParticleSystem));
        return go;
    }

    private static GameObject wall(string name, params string[] parts)
    {
        GameObject go = solid(name, "ColoredWall", 1, 1.5f, typeof(ColoredWallController));
        foreach (string part in parts)
        {
            GameObject parent = go;
            foreach (string step in part.Split('/'))
                parent = parent.transform.Find(step)?.gameObject ?? node(step, parent, 0, 0, typeof(SpriteRenderer));
        }
        return go;
    }

    private void buildGameplay()
    {
        SoundManager.Music[] musics = data["musics"].ToObject<SoundManager.Music[]>();
        foreach (SoundManager.Music music in musics)
            music.audioClip = clip(music.title);
        GameObject soundManager = node("SoundManager", null);
        wire(soundManager.AddComponent<SoundManager>(), "musics", musics);
        GameObject camContainer = node("CamContainer", null, 7);
        GameObject camera = node("Main Camera", camContainer, 0, 0, typeof(Camera), typeof(Animator));

        GameObject firstPlateform = node("FirstPlateform", null, 0, 0, typeof(SpriteRenderer));
        node("endPoint", firstPlateform, 8 * SlotSize);
        GameObject startMusic = solid("StartMusic", "StartMusic", 1, 9, typeof(AudioSource), typeof(StartLevelController));
        startMusic.transform.SetParent(firstPlateform.transform);
        startMusic.transform.localPosition = new Vector3(4, 0, 0);

        GameObject timoObject = node("Timo", null, 0, 0, typeof(AudioSource));
        BoxCollider2D timoCollider = timoObject.AddComponent<BoxCollider2D>();
        timoCollider.offset = new Vector2(0.8f, 0);
        timoCollider.size = new Vector2(1.2f, 1.2f);
        TimoController timo = timoObject.AddComponent<TimoController>();
        GameObject timoBody = node("timo", timoObject, 0, 0, typeof(Animator));
        node("Rainbow", timoBody).SetActive(false);
        foreach (string part in new[] { "corps", "tete", "queue", "patte AR", "patte AV" })
            node(part, timoBody, 0, 0, typeof(SpriteRenderer), typeof(SpriteResolver));
        node("tongue", timoBody, 1.2f, 0.2f, typeof(SpriteRenderer));
        GameObject tongueStart = node("tongueStart", timoBody, 1.2f, 0.2f);
        node("spider_web", timoBody, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;

        GameObject game = node("Game", null, 0, 0, typeof(AudioSource), typeof(SubtitilesManager));
        GameController controller = game.AddComponent<GameController>();
        GameObject generator = node("LevelGenerator", null, 0, 0, typeof(LevelGenerator));
        GameObject divinity = node("Divinity", null, 0, 0, typeof(Animator), typeof(AudioSource), typeof(DivinityController));
        GameObject globalVolume = node("GlobalVolume", null, 0, 0, typeof(Volume));
        globalVolume.GetComponent<Volume>().profile = new VolumeProfile();
        globalVolume.GetComponent<Volume>().profile.Add<DepthOfField>().active = false;
        GameObject effectVolume = node("EffectVolume", null, 0, 0, typeof(Animator));
        GameObject background = node("Background", null, 0, 0, typeof(SpriteRenderer));
        background.GetComponent<SpriteRenderer>().sprite = sprite("Background", 2048);
        wire(background.AddComponent<Parallax>(), "parallaxCoef", 0.5f, "cam", camera.transform);

        GameObject canvas = ui("Canvas", null, true, typeof(Canvas));
        UIController mainUI = canvas.AddComponent<UIController>();
        GameObject main = ui("MainUI", canvas);
        GameObject topBar = ui("TopBar", main);
        GameObject points = ui("Points", topBar);
        text("pointsTxt", points);
        text("pointsBonusTxt", points);
        text("PointsLostTxt", points, false);
        GameObject lifes = ui("Lifes", topBar);
        for (int i = 1; i <= 3; i++)
            image("heart_" + i, lifes);
        GameObject botBar = ui("BotBar", main);
        Text levelTime = text("LevelTimeTxt", botBar);
        Text levelMalusTime = text("LevelMalusTimeTxt", botBar);
        GameObject yellowJewel = ui("YellowJewel", main, true, typeof(Image), typeof(Animator));
        GameObject yellowJewelBroken = ui("YellowJewelBroken", main, false, typeof(Image));
        ui("TimoProgress", main);
        GameObject colorWheel = ui("ColorWheel", main);
        wire(colorWheel.AddComponent<ColorWheel>(), "redColor", sprite("Red"), "greenColor", sprite("Green"), "blueColor", sprite("Blue"));
        foreach (string wheelPart in new[] { "CurrentColor", "NextColor", "PreviousColor" })
            image(wheelPart, colorWheel);
        Image iconConfusion = image("IconConfusion", main, false);
        Image iconFog = image("IconFog", main, false);
        Image iconSlow = image("IconSlow", main, false);
        button("MobilePauseButton", main, controller.pauseGame);
        button("TopBtn", main, timo.TimoGoTop);
        button("MidBtn", main, timo.TimoGotMid);
        button("BotBtn", main, timo.TimoGoBot);
        GameObject settingsBtn = button("SettingsBtn", canvas, mainUI.OpenSettings);
        GameObject fogMalus = ui("FogMalus", canvas, true, typeof(Image), typeof(Animator));
        GameObject confusionArrows = ui("ConfusionArrows", canvas, true, typeof(Animator));
        GameObject slowArrows = ui("SlowArrows", canvas);
        Text subtitleText = text("SubtitleTxt", canvas);
        Image subtitleBackground = image("SubtitleBackground", canvas);
        GameObject loadingScreen = ui("LoadingScreen", canvas, false);

        GameObject pause = ui("PauseScreen", canvas, false, typeof(PauseScreen));
        PauseScreen pauseScreen = pause.GetComponent<PauseScreen>();
        wire(pauseScreen, "loadingScreen", loadingScreen, "game", game, "levelManager", levelManagerObject,
            "backToMapBtn", button("BackToMapBtn", pause, pauseScreen.BackToMap, false),
            "backToMenuBtn", button("BackToMenuBtn", pause, pauseScreen.BackToMenu, false),
            "continueBtn", button("PauseContinueBtn", pause, pauseScreen.ContinueBtn),
            "replayBtn", button("PauseReplayBtn", pause, pauseScreen.Replay));

        GameObject settings = settingsScreen(canvas, mainUI.OpenStreamerScree);
        button("CloseSettingsBtn", settings, mainUI.CloseSettings);
        GameObject endOfLevel = ui("EndOfLevelScreen", canvas, false, typeof(EndOfLevelScreen));
        GameObject streamer = streamerScreen(canvas, endOfLevel, null, settings);
        buildEndOfLevelScreen(endOfLevel, streamer, game, loadingScreen);

        wire(mainUI, "coin", sprite("Coin"), "mainUI", main, "settingsScreen", settings, "settingsBtn", settingsBtn,
            "pauseScreen", pause, "endOfLevelScreen", endOfLevel, "streamerScreen", streamer,
            "levelTime", levelTime.gameObject, "levelMalusTime", levelMalusTime.gameObject, "fogMalus", fogMalus,
            "confusionArrows", confusionArrows, "slowArrows", slowArrows,
            "tutoChangeColor", ui("TutoChangeColor", canvas, false), "tutoMove", ui("TutoMove", canvas, false),
            "tutoAttack", ui("TutoAttack", canvas, false), "tutoChangeColorMobile", ui("TutoChangeColorMobile", canvas, false),
            "tutoMoveMobile", ui("TutoMoveMobile", canvas, false), "tutoAttackMobile", ui("TutoAttackMobile", canvas, false));

        wire(timo, "camContainer", camContainer, "cam", camera.GetComponent<Camera>(), "gameObj", game, "colorWheel", colorWheel,
            "tongueStart", tongueStart.transform, "lineSound", clips("Line", 2), "rainbowSound", clip("Rainbow"),
            "tongueSound", clip("Tongue"), "defaultMaterial", new Material { name = "Default" },
            "glowRedMaterial", new Material { name = "GlowRed" }, "glowGreenMaterial", new Material { name = "GlowGreen" },
            "glowBlueMaterial", new Material { name = "GlowBlue" });

        wire(generator.GetComponent<LevelGenerator>(), "gameObj", game, "levelManagerObject", levelManagerObject,
            "firstPlateform", firstPlateform, "plateform", prefabs["plateform"], "objectif", prefabs["coin"],
            "obstacle", prefabs["obstacle"], "destructibleObstacle", prefabs["snake"], "destructibleObstacleGold", prefabs["goldSnake"],
            "redWall", prefabs["redWall"], "greenWall", prefabs["greenWall"], "blueWall", prefabs["blueWall"],
            "playerPosition", timoObject.transform, "coloredWall", prefabs["coloredWall"], "endLevelBlock", prefabs["endLevelBlock"],
            "jewelRed", prefabs["jewelRed"], "jewelGreen", prefabs["jewelGreen"], "jewelBlue", prefabs["jewelBlue"],
            "jewelYellow", prefabs["jewelYellow"], "fogMalus", prefabs["FogMalus"], "confusionMalus", prefabs["ConfusionMalus"],
            "slowMalus", prefabs["SlowMalus"], "tutorialObject", prefabs["tutorialObject"]);

        wire(game.GetComponent<SubtitilesManager>(), "outputText", subtitleText, "outputBackground", subtitleBackground,
            "tableName", stringTable, "subtitles", subtitles("tutorial"));
        VoiceDialog[] gen = dialogs("gen");
        wire(controller, "cam", camera.GetComponent<Camera>(), "canvas", canvas.GetComponent<Canvas>(),
            "soundManager", soundManager.GetComponent<SoundManager>(), "levelGenerator", generator,
            "levelManagerObject", levelManagerObject, "hitSound", clip("Hit"), "coinSounds", clips("Coin", 3),
            "startLevel", startMusic, "failLevelSound", clip("Fail"), "redJewelSound", clip("RedJewel"),
            "greenJewelSound", clip("GreenJewel"), "blueJewelSound", clip("BlueJewel"), "snakeSounds", clips("Snake", 2),
            "yellowJewelReady", clip("YellowJewelReady"), "yellowJewelNotReady", clip("YellowJewelNotReady"),
            "genBigz", gen[0], "genTom", gen[1], "genGhis", gen[2], "genJean", gen[3], "genMax", gen[4],
            "genStringTable", stringTable, "globalVolume", globalVolume, "effectVolume", effectVolume,
            "lifes", 3, "yellowJewel", yellowJewel, "yellowJewelBroken", yellowJewelBroken, "timoObj", timoObject,
            "divinityObj", divinity);
        wire(divinity.GetComponent<DivinityController>(), "game", game, "stringTableName", stringTable,
            "confusionVoices", dialogs("confusion"), "slowVoices", dialogs("slow"), "fogVoices", dialogs("fog"),
            "deathVoices", dialogs("death"), "pointsVoices", dialogs("points"),
            "iconConfusion", iconConfusion, "iconFog", iconFog, "iconSlow", iconSlow);
    }

    private void buildEndOfLevelScreen(GameObject screen, GameObject streamer, GameObject game, GameObject loadingScreen)
    {
        EndOfLevelScreen end = screen.GetComponent<EndOfLevelScreen>();
        GameObject panel = ui("Panel", screen);
        GameObject normalMode = ui("NormalMode", panel);
        foreach (string value in new[] { "NuggetsValue", "BlueJewelValue", "PowerUsedValue", "MultiMaxValue" })
            text(value, normalMode);
        GameObject timeAttackMode = ui("TimeAttackMode", panel, false);
        foreach (string value in new[] { "CurrentTimeValue", "ScoreValue", "CurrentMalusTimeValue", "CurrentBonusTimeValue", "CurrentTotalTimeValue", "BestTimeValue" })
            text(value, timeAttackMode);
        GameObject infinityMode = ui("InfinityMode", panel, false);
        text("CurrentScoreValue", infinityMode);
        text("BestScoreValue", infinityMode);
        text("WorldRankValue", panel);

        GameObject leaderboards = ui("Leaderboards", screen, false, typeof(LeaderboardScreen));
        LeaderboardScreen board = leaderboards.GetComponent<LeaderboardScreen>();
        GameObject worldBtn = button("WorldBtn", leaderboards, board.SwitchToWorld);
        GameObject commuBtn = button("CommuBtn", leaderboards, board.SwitchToCommu);
        image("Back", worldBtn);
        image("Back", commuBtn);
        wire(board, "worldBtn", worldBtn, "commuBtn", commuBtn,
            "worldLeaderboardPanel", ui("WorldLeaderboard", leaderboards), "commuLeaderboardPanel", ui("CommuLeaderboard", leaderboards, false),
            "currentWorldRank", rankRow("CurrentWorldRank", leaderboards), "currentCommuRank", rankRow("CurrentCommuRank", leaderboards),
            "commuName", text("CommuName", leaderboards, false).gameObject, "addCommuBtn", button("AddCommuBtn", leaderboards, end.OpenStreamerScreen, false),
            "loading", ui("Loading", leaderboards, false), "playerScoreObj", prefabs["playerScore"],
            "scoreTitle", ui("ScoreTitle", leaderboards), "timeTitle", ui("TimeTitle", leaderboards, false));

        wire(end, "titleWin", ui("TitleWin", panel, false), "titleLose", ui("TitleLose", panel, false),
            "threshold1", text("Threshold1", panel), "threshold2", text("Threshold2", panel), "threshold3", text("Threshold3", panel),
            "star1", ui("Star1", panel, false), "star2", ui("Star2", panel, false), "star3", ui("Star3", panel, false),
            "score", text("ScoreValue", panel), "highscore", text("HighscoreValue", panel),
            "scoreRecord", ui("ScoreRecord", panel, false), "infinityScoreRecord", ui("InfinityScoreRecord", infinityMode, false),
            "normalMode", normalMode, "timeAttackMode", timeAttackMode, "infinityMode", infinityMode,
            "trophy", text("Trophy", panel), "timort", text("Timort", panel), "streamerScreen", streamer,
            "streamerRankAddBtn", button("StreamerRankAddBtn", panel, end.OpenStreamerScreen, false),
            "streamerRankValue", text("StreamerRankValue", panel, false).gameObject, "mainPanel", panel, "leaderboards", leaderboards,
            "mainPanelBtn", button("MainPanelBtn", screen, end.GoToMainScreen, false), "leaderboardsBtn", button("LeaderboardsBtn", screen, end.GoToLeaderboard),
            "returnBtn", button("ReturnBtn", screen, end.Quit), "replayBtn", button("EndReplayBtn", screen, end.Replay),
            "continueBtn", button("EndContinueBtn", screen, end.ContinueBtn), "levelManagerObj", levelManagerObject,
            "game", game, "loadingScreen", loadingScreen);
    }

    /// <summary>A leaderboard row: position, name, score and tries.</summary>
    private static GameObject rankRow(string name, GameObject parent, bool active = false)
    {
        GameObject row = ui(name, parent, active);
        foreach (string column in new[] { "Position_text", "PlayerName_text", "Score_text", "Try_text" })
            text(column, row);
        return row;
    }

    /// <summary>The settings screen both scenes share: sound, subtitles and streamer.</summary>
    private GameObject settingsScreen(GameObject canvas, UnityAction openStreamerScreen)
    {
        GameObject settings = ui("SettingsScreen", canvas, false, typeof(SettingsScreen), typeof(SoundSettings), typeof(LanguageSettings), typeof(StreamerSettings));
        wire(settings.GetComponent<SettingsScreen>(), "quitBtn", button("QuitBtn", settings, null));
        SoundSettings sound = settings.GetComponent<SoundSettings>();
        wire(sound, "masterSlider", slider("MasterSlider", settings, sound.MasterVolumeChanged), "masterValue", text("MasterValue", settings),
            "musicSlider", slider("MusicSlider", settings, sound.MusicVolumeChanged), "musicValue", text("MusicValue", settings),
            "sfxSlider", slider("SFXSlider", settings, sound.SFXVolumeChanged), "sfxValue", text("SFXValue", settings), "audioMixer", mixer);
        Toggle subtitlesToggle = ui("SubtitlesToggle", settings, true, typeof(Toggle)).GetComponent<Toggle>();
        subtitlesToggle.onValueChanged.AddListener(on => settings.GetComponent<LanguageSettings>().SubtitlesChanged());
        wire(settings.GetComponent<LanguageSettings>(), "subtitlesToggle", subtitlesToggle);
        wire(settings.GetComponent<StreamerSettings>(), "streamerTxt", text("StreamerTxt", settings, false).gameObject,
            "streamerBtn", button("StreamerBtn", settings, openStreamerScreen, false));
        return settings;
    }

    private static Slider slider(string name, GameObject parent, UnityAction changed)
    {
        Slider slider = ui(name, parent, true, typeof(Slider)).GetComponent<Slider>();
        slider.value = 1;
        slider.onValueChanged.AddListener(value => changed());
        return slider;
    }

    private static GameObject streamerScreen(GameObject canvas, GameObject endOfLevelScreen, GameObject levelPanel, GameObject streamerSettings)
    {
        GameObject screen = ui("StreamerScreen", canvas, false, typeof(StreamerScreen));
        InputField input = ui("StreamerInput", screen, true, typeof(InputField)).GetComponent<InputField>();
        input.onValueChanged.AddListener(value => screen.GetComponent<StreamerScreen>().StreamerInputChanged());
        wire(screen.GetComponent<StreamerScreen>(), "streamerInput", input, "endOfLevelScreen", endOfLevelScreen,
            "levelPanelScreen", levelPanel, "streamerSettings", streamerSettings,
            "errorTxt", text("StreamerErrorTxt", screen, false).gameObject, "validTxt", text("StreamerValidTxt", screen, false).gameObject);
        return screen;
    }

    private void buildLevelMap()
    {
        GameObject map = node("LevelMap", null, 0, 0, typeof(Animator), typeof(AudioSource));
        LevelMap levelMap = map.AddComponent<LevelMap>();
        GameObject camera = node("Main Camera", map, 0, 0, typeof(Camera), typeof(AudioSource));
        camera.GetComponent<AudioSource>().clip = clip("MapMusic");
        wire(camera.AddComponent<LevelMapCamera>(), "centerX", 20f);
        GameObject container = node("MapContainer", null);
        GameObject normalMap = mapButtons("NormalMap", container, 0, map);
        GameObject hcMap = mapButtons("HCMap", container, 5, map);
        button("HiddenLevel", normalMap, () => map.SendMessage("playHiddenLevel"));
        map.GetComponent<Animator>().clips["hardcore"] = mapSwitch(hcMap, normalMap, "StopAnimatorFromNormal");
        map.GetComponent<Animator>().clips["normal"] = mapSwitch(normalMap, hcMap, "StopAnimatorFromHC");
        PathCreator[] paths = new PathCreator[9];
        for (int i = 0; i < paths.Length; i++)
        {
            paths[i] = node("Path" + (i + 1), container, 10 * (i % 5), 0, typeof(PathCreator)).GetComponent<PathCreator>();
            paths[i].points = new[] { new Vector3(0, 0, 0), new Vector3(5, 2, 0), new Vector3(10, 0, 0) };
        }
        GameObject timo = node("TimoMap", null, 0, 0, typeof(TimoOnPath));
        GameObject timoSprite = node("TimoSprite", timo, 0, 0, typeof(SpriteRenderer));

        GameObject canvas = ui("MapCanvas", null, true, typeof(Canvas));
        GameObject panel = ui("LevelPanel", canvas, false, typeof(LevelPanel));
        GameObject settings = settingsScreen(canvas, levelMap.OpenStreamerScreen);
        GameObject streamer = streamerScreen(canvas, null, panel, settings);
        wire(panel.GetComponent<LevelPanel>(), "levelName", text("LevelNameTxt", panel), "highscore", text("LevelHighscoreTxt", panel),
            "star1", ui("PanelStar1", panel, false), "star2", ui("PanelStar2", panel, false), "star3", ui("PanelStar3", panel, false),
            "streamerScreen", streamer);
        button("PlayBtn", panel, levelMap.PlayLevel);
        button("ClosePanelBtn", panel, levelMap.CloseLevelPanel);
        button("PanelStreamerBtn", panel, levelMap.OpenStreamerScreen);
        GameObject timeAttackUI = ui("TimeAttackUI", canvas, false);
        for (int i = 1; i <= 5; i++)
        {
            text("Level" + i + "TATxt", timeAttackUI);
            text("Level" + i + "TATime", timeAttackUI);
        }

        wire(levelMap, "camController", camera, "levelManagerObject", levelManagerObject, "levelPanel", panel,
            "hcMap", hcMap, "hcMapBtn", hover(button("HCMapBtn", canvas, levelMap.GoToHCMode), levelMap.HCButtonBreathe, levelMap.HCButtonStop),
            "normalMap", normalMap, "normalMapBtn", hover(button("NormalMapBtn", canvas, levelMap.GoToNormalMode), levelMap.NormalButtonBreathe, levelMap.NormalButtonStop),
            "hcMapSound", clip("HCMap"),
            "normalMapSound", clip("NormalMap"), "paperSound", clip("Paper"), "clicSound", clip("Clic"),
            "hcWelcomeSound", clip("HCWelcome"), "ultimeBravoSound", clip("UltimeBravo"),
            "hcWelcomeSub", voicedSubtitles("HCWelcomeSub", canvas, "hcWelcome"), "ultimeBravoSub", voicedSubtitles("UltimeBravoSub", canvas, "ultimeBravo"),
            "mapContainer", container, "loadingScreen", ui("LoadingScreen", canvas, false), "timeAttackUI", timeAttackUI,
            "pathsGroup", paths, "timo", timo, "timoSprite", timoSprite, "settingsScreen", settings,
            "settingsBtn", button("SettingsBtn", canvas, levelMap.OpenSettings),
            "backToMapBtn", button("BackToMapBtn", settings, levelMap.CloseSettings),
            "backToMenuBtn", button("BackToMenuBtn", settings, levelMap.BackToMenu), "streamerScreen", streamer);
    }

    /// <summary>The map switch's clip: about a second, then one map shown, the other hidden, and its
    /// animation event.</summary>
    private static AnimationClip mapSwitch(GameObject toShow, GameObject toHide, string endEvent)
    {
        AnimationClip clip = new AnimationClip { name = endEvent, length = 1f, endEvent = endEvent };
        clip.activeAtEnd[toShow] = true;
        clip.activeAtEnd[toHide] = false;
        return clip;
    }

    /// <summary>A button's pointer enter and exit handlers, wired with an event trigger.</summary>
    private static GameObject hover(GameObject go, UnityAction enter, UnityAction exit)
    {
        EventTrigger trigger = go.AddComponent<EventTrigger>();
        trigger.pointerEnter.AddListener(enter);
        trigger.pointerExit.AddListener(exit);
        return go;
    }

    /// <summary>Five level buttons, LevelStars1 to 5 for ids 0 to 4 or LevelStars6 to 10 for 5 to 9.</summary>
    private GameObject mapButtons(string name, GameObject container, int firstId, GameObject map)
    {
        GameObject levelMap = node(name, container);
        GameObject buttons = node("LevelButtons", levelMap);
        for (int i = 0; i < 5; i++)
        {
            GameObject levelButton = node("LevelStars" + (firstId + i + 1), buttons, 10 * i, 0, typeof(SpriteRenderer), typeof(Animator));
            wire(levelButton.AddComponent<LevelMapButton>(), "levelId", firstId + i, "levelManager", levelManagerObject, "levelMap", map);
            for (int star = 1; star <= 3; star++)
                node("star_full_" + star, levelButton).SetActive(false);
        }
        return levelMap;
    }

    private GameObject voicedSubtitles(string name, GameObject canvas, string voices)
    {
        GameObject sub = ui(name, canvas, false, typeof(SubtitilesManager));
        wire(sub.GetComponent<SubtitilesManager>(), "outputText", text(name + "Txt", sub), "outputBackground", image(name + "Background", sub),
            "tableName", stringTable, "subtitles", subtitles(voices));
        return sub;
    }
}
