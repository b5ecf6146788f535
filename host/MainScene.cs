// Scene 1, the main scene, built in code: every object, component and serialized value the scripts
// look up, as the engine's scene file would hold them. Missing art is a blank sprite.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds scene 1 in code: Build makes the Main object with CyMain, the UI root with the activator
/// and fade screen, the player, camera, level effects and score texture maker, then the panel
/// manager with its eight panels, and finally hands the collected lists to the activator. The
/// static fields fix the order: BuildPlayer sets _simplePlayer before BuildCamera reads it, and
/// both that field and _panelRoot exist before any Panel&lt;T&gt; call. The panel builders fill the
/// activator lists before Build passes them on. Each serialized field is set by name through
/// SceneKit, so a name matching no field throws MissingFieldException during the build.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// One level entry per id is added to each effect data component, in this order; an id's index
    /// is the level number Palette colours it by.
    /// </summary>
    private static readonly string[] EFFECT_LEVEL_IDS = { "LEVEL_0", "LEVEL_1", "LEVEL_2", "LEVEL_3", "LEVEL_4", "LEVEL_5", "CREDITS" };

    /// <summary>
    /// Each name N needs a field "_customModelTransform_N" on CyScoreTextureMaker and gets a child
    /// "CustomModel-N" under the score camera; a name with no such field throws
    /// MissingFieldException.
    /// </summary>
    private static readonly string[] SCORE_MODEL_NAMES = { "Genesis", "Awaken", "Flare", "Thinny", "Blur", "Intangible" };

    /// <summary>
    /// Each line becomes a label Credit1 to Credit4 on the credit path, and the rotator receives
    /// their transforms in this order.
    /// </summary>
    private static readonly string[] CREDIT_LINES = { "CREDITS", "GAME DESIGN AND CODE", "MUSIC AND SOUND", "THANK YOU FOR PLAYING" };

    // Objects CyGameObjectActivator switches, collected while the panels are built.
    private static List<GameObject> _customModelObjects;
    /// <summary>
    /// Filled with the Facebook and Twitter buttons of the level select and result panels, four
    /// objects in all.
    /// </summary>
    private static List<GameObject> _socialShareObjects;
    /// <summary>
    /// Parent of every panel and holder of the panel manager; it must exist before the first
    /// Panel&lt;T&gt; call, which parents each new panel to it.
    /// </summary>
    private static GameObject _panelRoot;
    /// <summary>
    /// Set by BuildCamera and read by Panel&lt;T&gt; for any panel that declares a _camera field.
    /// </summary>
    private static CySimpleCamera _simpleCamera;
    /// <summary>
    /// Set by BuildPlayer; BuildCamera hands it to the simple camera, so the player has to be built
    /// first or the camera would get null.
    /// </summary>
    private static CySimplePlayer _simplePlayer;

    public static void Build()
    {
        // New lists on each build, so objects from an earlier build of the scene are not carried
        // into this build's activator.
        _customModelObjects = new List<GameObject>();
        _socialShareObjects = new List<GameObject>();

        // The four block materials carry only a name; nothing else is set on them here.
        CyMain main = Obj("Main", null).AddComponent<CyMain>();
        Set(main, "_playerCustomModelBlockMaterial", NewMaterial("PlayerCustomModelBlock"));
        Set(main, "_gridBlockMaterial", NewMaterial("GridBlock"));
        Set(main, "_solidBlockMaterial", NewMaterial("SolidBlock"));
        Set(main, "_dynamicBlockMaterial", NewMaterial("DynamicBlock"));

        GameObject uiRoot = Obj("UI Root", null);
        CyGameObjectActivator activator = uiRoot.AddComponent<CyGameObjectActivator>();
        // The fade screen comes before the camera, whose screen filter takes its panel. Its
        // texture is looked up with includeInactive true because BuildFadeScreen leaves the fade
        // object inactive; without it the lookup would find nothing.
        UIPanel fadePanel = BuildFadeScreen(uiRoot);
        Set(main, "_fadeTexture", fadePanel.gameObject.GetComponentInChildren<UITexture>(true));

        // Built before the camera so the follow camera can target the player's transform and the
        // simple camera can take _simplePlayer.
        GameObject player = BuildPlayer();
        BuildCamera(player, fadePanel);
        Set(main, "_levelEffectController", BuildLevelEffects());
        Set(main, "_scoretextureMaker", BuildScoreTextureMaker());

        // Made before the panel builders run, since each panel is created under it.
        _panelRoot = Obj("PanelMgr", uiRoot);
        Set(main, "_panelManager", _panelRoot.AddComponent<Uzu.UiPanelMgr>());
        // Takes the CyMain component because the main panel also fills its version label and debug
        // options button.
        BuildMainPanel(main);
        BuildLevelSelectPanel();
        BuildGamePanel();
        BuildResultPanel();
        BuildOptionsPanel();
        BuildCreditPanel();
        BuildInstructionsPanel();
        BuildInAppPanel();

        // The other activator lists are set empty, so those fields hold a list with nothing in it
        // rather than being left as they were.
        foreach (string list in new[] { "_touchUiObjects", "_nonTouchUiObjects", "_gameStickObjects", "_desktopObjects", "_webObjects", "_ouyaObjects" })
        {
            Set(activator, list, new List<GameObject>());
        }
        // Given only after every panel is built, since the panel builders add to these lists; the
        // activator gets these same list instances.
        Set(activator, "_customModelObjects", _customModelObjects);
        Set(activator, "_socialShareObjects", _socialShareObjects);
    }

    // ---- 3D world ----

    private static GameObject BuildPlayer()
    {
        GameObject player = Obj("Player", null);
        GameObject modelRoot = Obj("Model", player);
        // The custom model starts inactive and the default one active; CyPlayer is given the Model
        // root that holds both.
        Obj("CustomModel", modelRoot).SetActive(false);
        Obj("DefaultModel", modelRoot);
        CyPlayer cyPlayer = player.AddComponent<CyPlayer>();
        Set(cyPlayer, "_deathBlockMaterial", NewMaterial("DeathBlock"));
        Set(cyPlayer, "_playerModelRoot", modelRoot);
        GameObject trail = Obj("Trail", player);
        // The trail beats with the music in play, as the title does on the menu.
        trail.AddComponent<CyScalePulse>();
        Set(cyPlayer, "_trailEffect", trail);
        // On the same object as CyPlayer; kept in _simplePlayer for the camera and the menu
        // panels.
        _simplePlayer = player.AddComponent<CySimplePlayer>();
        return player;
    }

    private static void BuildCamera(GameObject player, UIPanel fadePanel)
    {
        // Obj adds the Camera component; the MainCamera tag lets Unity's Camera.main find this
        // camera.
        GameObject go = Obj("Main Camera", null, typeof(Camera));
        go.tag = "MainCamera";
        // _followOffset, blends and smoothness keep the values the script declares.
        Set(go.AddComponent<CyFollowCamera>(), "_target", player.transform);
        _simpleCamera = go.AddComponent<CySimpleCamera>();
        Set(_simpleCamera, "_player", _simplePlayer);
        // The menus switch the pulse on and off.
        go.AddComponent<CyFieldOfViewPulse>().enabled = false;
        // The screen filter is given the fade panel built in BuildFadeScreen.
        Set(go.AddComponent<CyScreenFilterControler>(), "_fadeOutScreen", fadePanel);
    }

    private static CyLevelEffectController BuildLevelEffects()
    {
        GameObject go = Obj("LevelEffects", null);
        // All four data components and the controller sit on one object.
        CyLevelEffectBlockData blockData = go.AddComponent<CyLevelEffectBlockData>();
        CyLevelEffectGridData gridData = go.AddComponent<CyLevelEffectGridData>();
        CyLevelEffectPlayerData playerData = go.AddComponent<CyLevelEffectPlayerData>();
        CyLevelEffectPatternData patternData = go.AddComponent<CyLevelEffectPatternData>();
        CyLevelEffectController controller = go.AddComponent<CyLevelEffectController>();
        // data and fields are parallel arrays: data[i] goes into the controller field fields[i].
        // The index i is also passed to FillLevelDescs as the data index, which shifts each
        // component's colours so no two get the same ones. For example, the grid data, index 1,
        // starts its colour slots at 1.
        Component[] data = { blockData, gridData, playerData, patternData };
        string[] fields = { "_blockData", "_gridData", "_playerData", "_patternData" };
        for (int i = 0; i < data.Length; i++)
        {
            FillLevelDescs(data[i], i);
            Set(controller, fields[i], data[i]);
        }
        return controller;
    }

    // Every effect data component holds a list of level entries {LevelId, Phase1..4, Hyper}, each phase a
    // set of colours; the entries are filled with a plain palette per level and phase.
    private static void FillLevelDescs(Component data, int dataIndex)
    {
        // The component must already hold a list in _levelDescs; a null there would make
        // list.GetType() throw. The entry type is read from the list's generic argument, so the
        // same code fills whichever entry type each data component declares.
        IList list = (IList)SceneKit.Get(data, "_levelDescs");
        System.Type descType = list.GetType().GetGenericArguments()[0];
        for (int level = 0; level < EFFECT_LEVEL_IDS.Length; level++)
        {
            // nonPublic true lets a private parameterless constructor be used. The entry stays
            // boxed in an object, so the reflective sets below change the very instance added to
            // the list, whether the type is a class or a struct.
            object desc = System.Activator.CreateInstance(descType, true);
            SceneKit.Set(desc, "LevelId", EFFECT_LEVEL_IDS[level]);
            // Each name must be a field of the entry type; SceneKit.Field throws
            // MissingFieldException for one that is not.
            string[] phases = { "Phase1", "Phase2", "Phase3", "Phase4", "Hyper" };
            for (int phase = 0; phase < phases.Length; phase++)
            {
                System.Reflection.FieldInfo phaseField = SceneKit.Field(descType, phases[phase]);
                object phaseDesc = System.Activator.CreateInstance(phaseField.FieldType, true);
                // slot counts only the Color fields filled so far. GetFields() without flags
                // returns public fields only, so a non-public colour field keeps its default.
                int slot = 0;
                foreach (System.Reflection.FieldInfo colorField in phaseField.FieldType.GetFields())
                {
                    if (colorField.FieldType == typeof(Color))
                    {
                        // Example: the grid data (index 1) passes slot 2 for its second colour
                        // field, so level 0, phase 0 gets Palette(0, 0, 2).
                        colorField.SetValue(phaseDesc, Palette(level, phase, dataIndex + slot++));
                    }
                }
                // Stored only after every colour is set, so even when the phase type is a struct,
                // the copy written into the entry carries all the colours.
                phaseField.SetValue(desc, phaseDesc);
            }
            list.Add(desc);
        }
    }

    /// <summary>
    /// Each channel is a small modular index scaled to 0..1 and mapped into 0.2..1, so no channel
    /// drops below 0.2, and alpha is always 1. Example, level 2, phase 1, slot 3: r = (6+3)%7 = 2
    /// gives 2/6, so 0.467; g = (2+3)%5 = 0 gives 0.2; b = (2+1+3)%4 = 2 gives 2/3, so 0.733.
    /// </summary>
    private static Color Palette(int level, int phase, int slot)
    {
        float r = ((level * 3 + slot) % 7) / 6f;
        float g = ((phase * 2 + slot) % 5) / 4f;
        float b = ((level + phase + slot) % 4) / 3f;
        return new Color(0.2f + 0.8f * r, 0.2f + 0.8f * g, 0.2f + 0.8f * b, 1f);
    }

    private static CyScoreTextureMaker BuildScoreTextureMaker()
    {
        GameObject go = Obj("ScoreTextureMaker", null);
        // The score camera's label, background and models are all built under this child, which is
        // deactivated once they are in place.
        GameObject cameraGo = Obj("ScoreCamera", go, typeof(Camera));
        CyScoreTextureMaker maker = go.AddComponent<CyScoreTextureMaker>();
        Set(maker, "_renderCamera", cameraGo.GetComponent<Camera>());
        Set(maker, "_scoreLabel", Label("Label-Score", cameraGo, ""));
        Set(maker, "_background", Obj("Background", cameraGo).AddComponent<UITexture>());
        // The default model is a sprite with an empty sprite name; the maker takes its GameObject,
        // not the sprite.
        Set(maker, "_defaultModelObject", Sprite("DefaultModel", cameraGo, "").gameObject);
        foreach (string name in SCORE_MODEL_NAMES)
        {
            Set(maker, "_customModelTransform_" + name, Obj("CustomModel-" + name, cameraGo).transform);
        }
        // Deactivating the camera object also leaves every child made above inactive in the
        // hierarchy.
        cameraGo.SetActive(false);
        return maker;
    }

    private static UIPanel BuildFadeScreen(GameObject uiRoot)
    {
        // Starts covering the screen and hidden; the first panel fades it in.
        GameObject go = Obj("FadeScreen", uiRoot);
        UIPanel panel = go.AddComponent<UIPanel>();
        panel.depth = 10;
        Obj("FadeTexture", go).AddComponent<UITexture>().color = new Color(1f, 0.95f, 0.75f, 1f);
        go.SetActive(false);
        return panel;
    }

    // ---- Panels ----

    private static void BuildMainPanel(CyMain main)
    {
        // The id is the same string GameHost compares with the panel manager's CurrentPanelId when
        // it waits for the main menu.
        CyUiPanelMain panel = Panel<CyUiPanelMain>("Panel-Main");
        GameObject go = panel.gameObject;
        Sprite("Title", go, "title").gameObject.AddComponent<CyScalePulse>();
        Set(main, "_versionLabel", Label("Label-Version", go, ""));
        // The buttons are linked top to bottom in this order, PLAY first and selected on start;
        // the achievements item is kept so its icon sprite can hang on it.
        GameObject window = Window(go);
        CyUiNavItem achievements;
        Nav(true,
            Button("Button-Play", window, "PLAY"),
            Button("Button-Options", window, "OPTIONS"),
            Button("Button-Instructions", window, "HOW TO PLAY"),
            Button("Button-Credits", window, "CREDITS"),
            Button("Button-InApp", window, "SUPPORT US"),
            achievements = Button("Button-Achievements", window, "ACHIEVEMENTS"),
            Button("Button-Rate", window, "RATE"),
            Button("Button-Feedback", window, "FEEDBACK"),
            Button("Button-EveryPlayWatch", window, "WATCH REPLAYS"));
        Set(panel, "_gameCenterIconSprite", Sprite("Icon", achievements.gameObject, ""));
        // The editor and debug options buttons stay out of the nav column, so keys never select
        // them. The editor button goes to the custom model list and the debug one to CyMain.
        _customModelObjects.Add(Button("Button-Editor", window, "EDITOR").gameObject);
        Set(main, "_debugOptionsButton", Button("Button-DebugOptions", window, "DEBUG OPTIONS").gameObject);
        // true gives the quit dialog a no button beside yes; the coming-soon dialog has only yes.
        Set(panel, "_quitDialog", Dialog("Dialog-Quit", go, true));
        Set(panel, "_comingSoonDialog", Dialog("Dialog-ComingSoon", go, false));
    }

    private static void BuildLevelSelectPanel()
    {
        CyUiPanelLevelSelect panel = Panel<CyUiPanelLevelSelect>("Panel-LevelSelect");
        GameObject go = panel.gameObject;
        Label("Label-Title", go, "SELECT LEVEL");
        Set(panel, "_levelLabel", Label("Label-Level", go, ""));
        Label("Label-BestTimeCaption", go, "BEST TIME");
        Set(panel, "_bestTimeLabel", Label("Label-BestTime", go, ""));
        Label("Label-ProgressCaption", go, "PROGRESS");
        Set(panel, "_progressLabel", Label("Label-Progress", go, ""));
        Set(panel, "_rotationIconLeft", Sprite("RotationIcon-Left", go, ""));
        Set(panel, "_rotationIconRight", Sprite("RotationIcon-Right", go, ""));

        GameObject difficulty = Obj("Difficulty", go);
        Label("Label", difficulty, "DIFFICULTY");
        // Five star sprites, Star1 to Star5, sit under the difficulty object and go to the display
        // as one array in that order.
        UISprite[] stars = new UISprite[5];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Sprite("Star" + (i + 1), difficulty, "star");
        }
        CyUiDifficultyDisplay display = difficulty.AddComponent<CyUiDifficultyDisplay>();
        Set(display, "_sprites", stars);
        Set(panel, "_difficultyDisplay", display);

        GameObject locked = Obj("LockedOverlay", go);
        Label("Label", locked, "LOCKED");
        Set(panel, "_lockedLevelOverlayObject", locked);

        // The select key plays the shown level whatever is selected, so Play is the one nav item.
        GameObject window = Window(go);
        Nav(true, Button("Button-Play", window, "PLAY"));
        // Left, Right and Back are widgets but not nav items, so they are reached by pressing
        // their name, not by moving the selection.
        Button("Button-Left", window, "<");
        Button("Button-Right", window, ">");
        Button("Button-Back", window, "BACK");
        CyUiNavItem achievements = Button("Button-Achievements", window, "LEADERBOARD");
        Set(panel, "_gameCenterIconeSprite", Sprite("Icon", achievements.gameObject, ""));
        _socialShareObjects.Add(Button("Button-Facebook", window, "FACEBOOK").gameObject);
        _socialShareObjects.Add(Button("Button-Twitter", window, "TWITTER").gameObject);
        Set(panel, "_comingSoonDialog", Dialog("Dialog-ComingSoon", go, false));
        Set(panel, "_confirmDialog", Dialog("Dialog-Confirm", go, true));
    }

    private static void BuildGamePanel()
    {
        CyUiPanelGame panel = Panel<CyUiPanelGame>("Panel-GameMode");
        GameObject go = panel.gameObject;
        // Built without the Label helper, so no text is set here; its TweenAlpha runs for two
        // seconds.
        GameObject levelName = Obj("Label-LevelName", go);
        UILabel label = levelName.AddComponent<UILabel>();
        levelName.AddComponent<TweenAlpha>().duration = 2f;
        levelName.AddComponent<CyFadingLabel>();
        Set(panel, "_levelNameLabel", label);
        GameObject window = Window(go);
        Nav(true, Button("Button-Back", window, "BACK"));
    }

    private static void BuildResultPanel()
    {
        CyUiPanelResult panel = Panel<CyUiPanelResult>("Panel-Result");
        GameObject go = panel.gameObject;
        // The result labels sit under InfoText, whose transform the panel also receives.
        GameObject info = Obj("InfoText", go);
        Set(panel, "_infoTextXform", info.transform);
        Set(panel, "_levelLabel", Label("Label-Level", info, ""));
        Set(panel, "_scoreLabel", Label("Label-Score", info, ""));
        Set(panel, "_bestTimeStaticLabel", Label("Label-BestTimeCaption", info, "BEST TIME"));
        Set(panel, "_bestTimeLabel", Label("Label-BestTime", info, ""));
        Set(panel, "_newRecordLabel", Label("Label-NewRecord", info, "NEW RECORD!"));
        Set(panel, "_progressLabel", Label("Label-Progress", info, ""));

        // The select key retries whatever is selected, so Retry is the one nav item.
        GameObject window = Window(go);
        Nav(true, Button("Button-Retry", window, "RETRY"));
        Button("Button-Back", window, "BACK");
        CyUiNavItem achievements = Button("Button-Achievements", window, "LEADERBOARD");
        Set(panel, "_gameCenterIconeSprite", Sprite("Icon", achievements.gameObject, ""));
        // The share button holds two icon sprites, a replay icon and a share-and-replay icon, each
        // handed to the panel as a GameObject.
        CyUiNavItem share = Button("Button-EveryPlayShare", window, "REPLAY");
        Set(panel, "_replayIconObject", Sprite("ReplayIcon", share.gameObject, "").gameObject);
        Set(panel, "_shareAndReplayIconObject", Sprite("ShareAndReplayIcon", share.gameObject, "").gameObject);
        _socialShareObjects.Add(Button("Button-Facebook", window, "FACEBOOK").gameObject);
        _socialShareObjects.Add(Button("Button-Twitter", window, "TWITTER").gameObject);
        Set(panel, "_comingSoonDialog", Dialog("Dialog-ComingSoon", go, false));
        Set(panel, "_confirmDialog", Dialog("Dialog-Confirm", go, true));
    }

    // The label variant: each toggle button's caption is its child "Label", which the panel rewrites.
    private static void BuildOptionsPanel()
    {
        CyUiPanelOptions panel = Panel<CyUiPanelOptions>("Panel-Options");
        GameObject go = panel.gameObject;
        Label("Label-Title", go, "OPTIONS");
        Set(panel, "_rotationIconLeft", Sprite("RotationIcon-Left", go, ""));
        Set(panel, "_rotationIconRight", Sprite("RotationIcon-Right", go, ""));
        GameObject window = Window(go);
        Nav(true,
            Button("Button-Controls", window, "CONTROLS"),
            Button("Button-Sound", window, "SOUND"),
            Button("Button-RecordReplays", window, "RECORD REPLAYS"),
            Button("Button-RecordFaceCam", window, "RECORD FACE CAM"),
            Button("Button-Display", window, "DISPLAY"),
            Button("Button-Reset", window, "RESET SCORES"),
            Button("Button-Back", window, "BACK"));
        // The reset dialog has yes and no; the single-button dialog has yes only.
        Set(panel, "_resetScoreDialog", Dialog("Dialog-ResetScore", go, true));
        Set(panel, "_singleButtonDialog", Dialog("Dialog-SingleButton", go, false));
    }

    private static void BuildCreditPanel()
    {
        CyUiPanelCredit panel = Panel<CyUiPanelCredit>("Panel-Credit");
        GameObject go = panel.gameObject;
        GameObject window = Window(go);
        Nav(true, Button("Button-Back", window, "BACK"));

        // The credit lines ride a square path around the tube, turned by the player's angle.
        GameObject credits = Obj("Credits", go);
        // Five nodes at depth 12 trace a square of side 9 from (1.5, 1.5) through (10.5, 10.5) and
        // back; the last node repeats the first to close it.
        credits.AddComponent<iTweenPath>().nodes.AddRange(new[]
        {
            new Vector3(1.5f, 1.5f, 12f), new Vector3(10.5f, 1.5f, 12f), new Vector3(10.5f, 10.5f, 12f),
            new Vector3(1.5f, 10.5f, 12f), new Vector3(1.5f, 1.5f, 12f),
        });
        // Transforms of the credit labels, in CREDIT_LINES order.
        List<Transform> lines = new List<Transform>();
        for (int i = 0; i < CREDIT_LINES.Length; i++)
        {
            lines.Add(Label("Credit" + (i + 1), credits, CREDIT_LINES[i]).transform);
        }
        Set(credits.AddComponent<CyCreditRotator>(), "_creditObjects", lines);
    }

    private static void BuildInstructionsPanel()
    {
        CyUiPanelInstructions panel = Panel<CyUiPanelInstructions>("Panel-Instructions");
        GameObject go = panel.gameObject;
        Label("Label-Title", go, "HOW TO PLAY");
        Label("Label-Steer", go, "STEER LEFT AND RIGHT AROUND THE TUBE");
        Label("Label-Blocks", go, "A HEAD-ON HIT WITH A BLOCK ENDS THE RUN");
        Label("Label-Phases", go, "EVERY 15 SECONDS THE PHASE CHANGES");
        Label("Label-Clear", go, "SURVIVE 60 SECONDS TO CLEAR THE LEVEL");
        GameObject window = Window(go);
        Nav(true, Button("Button-Back", window, "BACK"));
    }

    private static void BuildInAppPanel()
    {
        CyUiPanelInApp panel = Panel<CyUiPanelInApp>("Panel-InApp");
        GameObject go = panel.gameObject;
        Label("Label-Title", go, "SUPPORT US");
        GameObject window = Window(go);
        // Four buttons, InAppLevel1 to InAppLevel4, are linked left to right with the first
        // selected on start; Back sits outside the row.
        CyUiNavItem[] thanks = new CyUiNavItem[4];
        for (int i = 0; i < thanks.Length; i++)
        {
            thanks[i] = Button("Button-InAppLevel" + (i + 1), window, "THANK YOU " + (i + 1));
        }
        Nav(false, thanks);
        CyUiNavItem back = Button("Button-Back", window, "BACK");
        // Down from any thanks button goes to Back, and up from Back always returns to the first
        // one, not the one it was left from.
        foreach (CyUiNavItem item in thanks)
        {
            item.BottomItem = back;
        }
        back.TopItem = thanks[0];
        Set(panel, "_singleButtonDialog", Dialog("Dialog-SingleButton", go, false));
    }

    // ---- Builders ----

    // A panel under the panel manager, inactive until the manager shows it; the menu panels share the
    // one simple camera and player.
    private static T Panel<T>(string id) where T : Uzu.UiPanel
    {
        // Parented to _panelRoot, so Build must create that object before any panel.
        GameObject go = Obj(id, _panelRoot);
        T panel = go.AddComponent<T>();
        // HasField walks the base types, so a panel type that inherits _camera counts. Such a type
        // must also have a _player field, or the second Set throws.
        if (SceneKit.HasField(typeof(T), "_camera"))
        {
            Set(panel, "_camera", _simpleCamera);
            Set(panel, "_player", _simplePlayer);
        }
        go.SetActive(false);
        return panel;
    }

    // The panel's main window: the first nav group in the panel, holding its buttons.
    private static GameObject Window(GameObject panel)
    {
        // Obj adds the CyUiNavGroup component when it creates the Window object.
        return Obj("Window", panel, typeof(CyUiNavGroup));
    }

    // A button: the pressable widget, its nav item, and a child "Label" with the caption, which the nav
    // item highlights when selected.
    private static CyUiNavItem Button(string name, GameObject parent, string caption, bool isWidget = true)
    {
        // isWidget is false only for dialog buttons. That keeps them out of the widget list
        // ScreenText prints and out of the widget search in GameHost.Press, which reaches them
        // through GameObject.Find by name instead.
        GameObject go = Obj(name, parent);
        if (isWidget)
        {
            go.AddComponent<Uzu.UiWidget>();
        }
        CyUiNavItem item = go.AddComponent<CyUiNavItem>();
        UILabel label = Label("Label", go, caption);
        label.gameObject.AddComponent<CyUiNavLabelSelect>();
        label.gameObject.AddComponent<CyUILabelOulineGlowEffect>();
        // The nav item's target is the caption label object, not the button.
        Set(item, "_target", label.gameObject);
        return item;
    }

    // Links the items in a column (top and bottom) or a row (left and right); the first is selected on start.
    private static void Nav(bool isColumn, params CyUiNavItem[] items)
    {
        // items must hold at least one item, or items[0] throws. Example with three in a column:
        // 0's bottom is 1, 1's top is 0 and its bottom is 2, 2's top is 1; the ends stay unlinked,
        // so the selection does not wrap.
        Set(items[0], "_isActiveOnStart", true);
        for (int i = 1; i < items.Length; i++)
        {
            if (isColumn)
            {
                items[i - 1].BottomItem = items[i];
                items[i].TopItem = items[i - 1];
            }
            else
            {
                items[i - 1].RightItem = items[i];
                items[i].LeftItem = items[i - 1];
            }
        }
    }

    // The dialog prefab: an inactive root with a nav group, a backdrop that fades, and a box that scales,
    // holding the body and the yes (and no) buttons. Dialog buttons answer through their press listener.
    private static CyUiDialogBox2 Dialog(string name, GameObject parent, bool hasNoButton)
    {
        GameObject root = Obj(name, parent);
        GameObject backdrop = Obj("Backdrop", root);
        // The backdrop is black at 0.8 alpha.
        backdrop.AddComponent<UITexture>().color = new Color(0f, 0f, 0f, 0.8f);
        backdrop.AddComponent<TweenAlpha>().enabled = false;
        GameObject box = Obj("Box", root);
        // Both tweens start disabled. GameHost.IsChanging treats an enabled TweenScale under an
        // active dialog as a dialog still opening or closing, and the box's TweenScale is the one
        // it finds there.
        box.AddComponent<TweenScale>().enabled = false;
        CyUiDialogBox2 dialog = root.AddComponent<CyUiDialogBox2>();
        Set(dialog, "_bodyLabel", Label("Label-Body", box, ""));
        // ScreenText names dialog buttons by the label's parent, so "Button-Yes" and "Button-No"
        // are what is shown and what a press must name.
        CyUiNavItem yes = Button("Button-Yes", box, "", false);
        Set(dialog, "_yesLabel", yes.gameObject.GetComponentInChildren<UILabel>(true));
        if (hasNoButton)
        {
            CyUiNavItem no = Button("Button-No", box, "", false);
            Set(dialog, "_noLabel", no.gameObject.GetComponentInChildren<UILabel>(true));
            // Yes and no form a row, yes on the left and selected on start.
            Nav(false, yes, no);
        }
        else
        {
            Nav(false, yes);
        }
        root.AddComponent<CyUiNavGroup>();
        // Unity's FindObjectsOfType skips inactive objects, so ScreenText and GameHost count a
        // dialog as open only after it is activated.
        root.SetActive(false);
        return dialog;
    }

    private static UILabel Label(string name, GameObject parent, string text)
    {
        // A label made with empty text is left out of the screen text by ScreenText.IsShown until
        // something gives it text.
        UILabel label = Obj(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    private static UISprite Sprite(string name, GameObject parent, string spriteName)
    {
        UISprite sprite = Obj(name, parent).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    private static Material NewMaterial(string name)
    {
        return new Material { name = name };
    }

    private static GameObject Obj(string name, GameObject parent, params System.Type[] components)
    {
        return SceneKit.Obj(name, parent, components);
    }

    private static void Set(object target, string fieldName, object value)
    {
        // Throws MissingFieldException when neither the target's type nor any base type declares
        // the field.
        SceneKit.Set(target, fieldName, value);
    }
}
