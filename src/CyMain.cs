/*
 * Holds the single gameplay root and exposes its controllers, services and shared materials
 * through static accessors that read the _instance set in OnMainBegin. OnMainBegin creates the
 * prefs and services and spawns the input, audio, player manager and level controller objects.
 * OnMainBegin2 then applies the saved audio and recording settings, pauses input and opens the
 * main panel. When custom models are enabled, it also builds a one-chunk block world and copies
 * the default model files in a coroutine. The TEMP_ block helpers read and write that chunk.
 * OnMainEnd clears _instance, after which every static accessor except Instance throws.
 */
using UnityEngine;


/// <summary>
/// Single entry point for gameplay. Provides access to all controller objects.
/// </summary>
public class CyMain : Uzu.Main
{
    //------------------------------------------------------------
    // Public static methods.
    //------------------------------------------------------------

    public static new CyMain Instance
    {
        // Null before OnMainBegin and after OnMainEnd, so code that can run outside that window
        // must test it before using the other accessors.
        get { return _instance; }
    }

    /// <summary>
    /// These three wrappers pass the flag to the shared PauseHelper, so each flag, such as
    /// CyPauseFlag.INPUT or FRAME, is queried or changed on its own.
    /// </summary>
    public static bool IsPaused(int flag)
    {
        return Instance._pauseObject.IsPaused(flag);
    }

    public static void Pause(int flag)
    {
        Instance._pauseObject.Pause(flag);
    }

    public static void Unpause(int flag)
    {
        Instance._pauseObject.Unpause(flag);
    }

    public static CyInput GameInput
    {
        get { return _instance._gameInput; }
    }

    public static CyLevelController LevelController
    {
        get { return _instance._levelController; }
    }

    public static CyLevelEffectController LevelEffectController
    {
        get { return _instance._levelEffectController; }
    }

    public static CyScreenFilterControler ScreenFilterController
    {
        get { return _instance._screenFilterController; }
    }

    public static CyAudioController AudioController
    {
        get { return _instance._audioController; }
    }

    public static Uzu.UiPanelMgr PanelManager
    {
        get { return _instance._panelManager; }
    }

    public static CyPrefs Prefs
    {
        get { return CyMain.Instance._prefs; }
    }

    public static CyGameService GameService
    {
        // Set in OnMainBegin together with the other services.
        get { return _instance._gameService; }
    }

    public static CySocialService SocialService
    {
        // Null unless CyApp.UseSocialServices was true when OnMainBegin ran.
        get { return _instance._socialService; }
    }

    public static CyScoreTextureMaker ScoreTextureMaker
    {
        get { return _instance._scoretextureMaker; }
    }

    public static Material GridBlockMaterial
    {
        get { return _instance._gridBlockMaterial; }
    }

    public static Material SolidBlockMaterial
    {
        get { return _instance._solidBlockMaterial; }
    }

    public static Material DynamicBlockMaterial
    {
        get { return _instance._dynamicBlockMaterial; }
    }




    public static BlkEdit.CommandMgr CommandMgr
    {
        get
        {
            return _instance._commandMgr;
        }
    }

    public static BlkEdit.GridController GridController
    {
        get
        {
            return _instance._gridController;
        }
    }




    public static Uzu.BlockWorld PlayerCustomModelBlockWorld
    {
        // Null unless CyApp.UseCustomModels was true in OnMainBegin2. Every TEMP_ block helper
        // below dereferences it.
        get { return _instance._playerCustomModelBlockWorld; }
    }

    /// <summary>
    /// Builds a block world with 16x16x1 chunks and two block descriptors: index 0 keeps a default
    /// descriptor and index 1 uses the custom model material. Only the chunk at the origin is
    /// loaded, and the helpers below take the first active chunk, so they all work on that single
    /// 256-block chunk.
    /// </summary>
    private void TEMP_InitializePlayerBlockWorld()
    {
        Uzu.BlockWorldConfig config = new Uzu.BlockWorldConfig();
        config.BlockSize = Vector3.one;
        config.ChunkSizeInBlocks = new Uzu.VectorI3(16, 16, 1);
        config.MaxBlockTypeCount = 2;
        config.BlockDescs = new Uzu.BlockDesc[2];
        config.BlockDescs[0] = new Uzu.BlockDesc();
        config.BlockDescs[1] = new Uzu.BlockDesc();
        config.BlockDescs[1].Material = _playerCustomModelBlockMaterial;
        
        GameObject gameObject = new GameObject("PlayerBlockWorld", typeof(Uzu.BlockWorld));
        _playerCustomModelBlockWorld = gameObject.GetComponent<Uzu.BlockWorld>();
        _playerCustomModelBlockWorld.Initialize(config);
        _playerCustomModelBlockWorld.LoadChunk(Uzu.VectorI3.zero);
    }

    public static Uzu.BlockWorld TEMP_GetBlockWorld()
    {
        return _instance._playerCustomModelBlockWorld;
    }

    public static Uzu.BlockWorld TEMP_LoadBlockData(Uzu.BlockFormat.Data blockData)
    {
        if (blockData == null)
        {
            Debug.LogError("Null block data.");
            return null;
        }

        // The result of MoveNext is not checked. This relies on the origin chunk loaded at setup
        // being active.
        Uzu.ChunkIterator iter = _instance._playerCustomModelBlockWorld.GetActiveChunksIterator();
        iter.MoveNext();
        Uzu.Chunk chunk = iter.CurrentChunk;
        int count = blockData._states.Length;

        // The data must describe exactly one chunk: 256 states for a 16x16x1 chunk. Any other
        // length is rejected before any block changes.
        if(count != chunk.Blocks.Count)
        {
            Debug.LogError("Invalid BlockFormat.Data! Size does not match chunk size.");
            return null;
        }

        for(int i = 0; i < count; i++)
        {
            // A set state makes the block SOLID with its stored colour, and a cleared state
            // empties it, so the chunk is overwritten entirely rather than merged.
            if(blockData._states[i])
            {
                chunk.Blocks[i].Type = Uzu.BlockType.SOLID;
                chunk.Blocks[i].Color = blockData._colors[i].ToColor32();
            }
            else
            {
                chunk.Blocks[i].Type = Uzu.BlockType.EMPTY;
            }
        }

        // The chunk is marked for rebuild so its mesh reflects the new block types.
        chunk.RequestRebuild();
        return _instance._playerCustomModelBlockWorld;
    }

    public static void TEMP_ClearBlockData()
    {
        Uzu.ChunkIterator iter = _instance._playerCustomModelBlockWorld.GetActiveChunksIterator();
        iter.MoveNext();
        Uzu.Chunk chunk = iter.CurrentChunk;
        int count = chunk.Blocks.Count;

        for(int i = 0; i < count; i++)
        {
            chunk.Blocks[i].Type = Uzu.BlockType.EMPTY;
        }

        chunk.Rebuild();
    }

    // Inefficient! Never use in Update() etc.
    public static bool TEMP_IsBlockDataEmpty()
    {
        Uzu.ChunkIterator iter = _instance._playerCustomModelBlockWorld.GetActiveChunksIterator();
        iter.MoveNext();
        Uzu.Chunk chunk = iter.CurrentChunk;
        int count = chunk.Blocks.Count;

        for (int i = 0; i < count; i++)
        {
            // Returns at the first non-empty block, so only a fully empty chunk costs a scan of
            // all its blocks.
            if(chunk.Blocks[i].Type != Uzu.BlockType.EMPTY)
            {
                return false;
            }
        }

        return true;
    }

    //------------------------------------------------------------
    // Protected overrides.
    //------------------------------------------------------------

    protected override void OnMainBegin()
    {
        // Initialize static vars.
        _instance = Uzu.Main.Instance as CyMain;

        InitGraphicsSettings();
        InitInputSettings();

        _commandMgr = new BlkEdit.CommandMgr();
 
        _prefs = new CyPrefs();
        // The launch count is stored in CyPrefs and grows by one on each start.
        _prefs.IncrementAppStartupCount();

        _gameService = new CyGameService();

        if(CyApp.UseSocialServices)
        {
            _socialService = new CySocialService();
        }

        // The recording service is initialized here because OnMainBegin2 reads its support flags.
        CyRecordingService.Initialize();

        // Create dynamic object.
        {
            GameObject gameObject = new GameObject("CyInput", typeof(CyInput));
            _gameInput = gameObject.GetComponent<CyInput>();
        }

        // Create dynamic object.
        {
            GameObject gameObject = new GameObject("CyAudioController", typeof(CyAudioController));
            _audioController = gameObject.GetComponent<CyAudioController>();
        }

        // Create dynamic object.
        {
            // No reference is kept; other code reaches the player through CyPlayerMgr.LocalPlayer.
            new GameObject("CyPlayerMgr", typeof(CyPlayerMgr));
        }

        // Create dynamic object.
        {
            GameObject gameObject = new GameObject("CyLevelController", typeof(CyLevelController));
            _levelController = gameObject.GetComponent<CyLevelController>();
        }

        // Initialize screen filter controller.
        _screenFilterController = Camera.main.GetComponent<CyScreenFilterControler>();

        // Subscribe to UI panel manager panel change.
        _panelManager.OnPanelChange += OnPanelChange;

        // Load external scenes.
        InitExternalScenes();

        // On every start, the debug options button is hidden and the debug preferences are
        // deleted.
        _debugOptionsButton.SetActive(false);
        _prefs.DeleteDebugPrefs();
    }

    /// <summary>
    /// Relies on _prefs, the panel manager and the recording service set up in OnMainBegin.
    /// </summary>
    protected override void OnMainBegin2()
    {
        // Update audio settings.
        ACSoundMgr.IsMute = !Prefs.IsSoundEnabled();
        ACSoundMgr.SetSoundCategoryVolume(0, 1);
        ACSoundMgr.SetSoundCategoryVolume(1, 0.6f);

        // Without social services, both recording options are forced off. With them, each option
        // is forced off only when the recording service reports it unsupported. Prefs are saved
        // after each change.
        if(!CyApp.UseSocialServices)
        {
            // Turn off unsupported features.
            Prefs.SetRecordReplayEnabled(false);
            Prefs.SetRecordFaceCamEnabled(false);
            Prefs.Save();
        }
        else
        {
            // Turn off unsupported features.
            if(CyRecordingService.IsRecordingSupported == false)
            {
                Prefs.SetRecordReplayEnabled(false);
                Prefs.Save();
            }

            if(CyRecordingService.IsFaceCamSupported == false)
            {
                Prefs.SetRecordFaceCamEnabled(false);
                Prefs.Save();
            }
        }

        _versionLabel.text = CyApp.VERSION;

        // Input stays paused under the INPUT flag until an Unpause call with the same flag
        // releases it.
        Pause(CyPauseFlag.INPUT);

        // Initialize starting UI screen.
        _panelManager.ChangeCurrentPanel("Panel-Main");

        // Initialize player block world.
        if(CyApp.UseCustomModels)
        {
            TEMP_InitializePlayerBlockWorld();
            // A coroutine is used because reading a URL-style streaming path must wait for WWW to
            // finish.
            StartCoroutine(InitializePlayerModel_Delayed());
        }
    }

    /// <summary>
    /// Copies each default model file from StreamingAssets/DefaultCustomModels into the user file
    /// folder, adding the block format extension to each name. A file that already exists at the
    /// destination is skipped, so user copies are never overwritten. One frame after the loop, the
    /// editor selection's loaded model is refreshed.
    /// </summary>
    private System.Collections.IEnumerator InitializePlayerModel_Delayed()
    {
        // Ensure default user models exist.
        string[] fileNames = new string[]
        {
            "_00_smiley",
            "_01_viper",
            "_02_captaina",
            "_04_flappybird",
            "_06_minion",
            "_07_steve",
        };

        for(int i = 0; i < fileNames.Length; i++)
        {
            fileNames[i] += "." + Uzu.BlockFormat.Extension;
        }

        string rootFromPath = System.IO.Path.Combine(Application.streamingAssetsPath, "DefaultCustomModels");
        string rootToPath = BlkEdit.BlockUtil.UserFileRootPath;
        bool useWWW = rootFromPath.Contains("://");

        for (int i = 0; i < fileNames.Length; i++)
        {
            string toFilePath = System.IO.Path.Combine(rootToPath, fileNames[i]);
            string fromFilePath = System.IO.Path.Combine(rootFromPath, fileNames[i]);
            if(System.IO.File.Exists(toFilePath))
            {
                continue;
            }

            if(useWWW)
            {
                WWW www = new WWW(fromFilePath);
                // Yielding the WWW suspends the coroutine until the download completes. Its bytes
                // are then written to disk and the request is disposed.
                yield return www;
                System.IO.File.WriteAllBytes(toFilePath, www.bytes);
                www.Dispose();
            }
            else
            {
                System.IO.File.Copy(fromFilePath, toFilePath);
            }
        }

        // One extra frame passes before the refresh, after all the files are in place.
        yield return null;
        CyUiPanelEditorSelect.RefreshLoadedPlayerModel();
    }

    protected override void OnMainEnd()
    {
        _instance = null;
    }

    //------------------------------------------------------------
    // Private methods.
    //------------------------------------------------------------

    private void InitGraphicsSettings()
    {
        TARGET_FPS = 60;
        RefreshVSyncCount();
        Application.targetFrameRate = TARGET_FPS;
    }

    private void RefreshVSyncCount()
    {
        // Only 60 and 30 have a vSync mapping. On a 60 Hz display, vSyncCount 1 gives 60 fps and 2
        // gives 30. Any other value leaves vSync unchanged and logs a warning.
        if(TARGET_FPS == 60)
        {
            QualitySettings.vSyncCount = 1;
        }
        else if(TARGET_FPS == 30)
        {
            QualitySettings.vSyncCount = 2;
        }
        else
        {
            Debug.LogWarning("Unhandled FPS (VSync): " + TARGET_FPS);
        }
    }

    private void InitInputSettings()
    {
        // Left and Right each have a joystick button plus a second arrow-key action with the _2
        // suffix. Up, Down, Back, Cancel and select use keyboard keys only.
        cInput.SetKey("Left", "Joystick1Button0");
        cInput.SetKey("Left_2", "LeftArrow");
        cInput.SetKey("Right", "Joystick1Button1");
        cInput.SetKey("Right_2", "RightArrow");
        cInput.SetKey("Up", "UpArrow");
        cInput.SetKey("Down", "DownArrow");
        cInput.SetKey("Back", "Escape");
        cInput.SetKey("Cancel", "Backspace");
        cInput.SetKey(CyUiUtil.SELECT_ACTION, "Return");
    }

    private void InitExternalScenes()
    {
    }

    private void OnPanelChange(Uzu.PanelChangeContext context)
    {
        // Buffered input impulses are dropped on every panel change, so one panel's presses cannot
        // act on the next.
        _gameInput.ClearAllImpulses();
    }


    //------------------------------------------------------------
    // Private variables.
    //------------------------------------------------------------

    private int TARGET_FPS = 60;

    // NOTE: Not public so that a accidental unpause does not occur.
    private Uzu.PauseHelper _pauseObject = new Uzu.PauseHelper();

    [SerializeField]
    private GUIStyle _guiStyle;

    [SerializeField]
    private bool _enablePlayerDbgDisplay = false;

    [SerializeField]
    private bool _enableLevelDbgDisplay = false;

    [SerializeField]
    private FPSGraphC _debugFpsGraph;

    [SerializeField]
    private Material _playerCustomModelBlockMaterial;

    [SerializeField]
    private BlkEdit.GridController _gridController;

    private BlkEdit.CommandMgr _commandMgr;

    private Uzu.BlockWorld _playerCustomModelBlockWorld;

    [SerializeField]
    private CyScoreTextureMaker _scoretextureMaker;

    [SerializeField]
    private CyLevelEffectController _levelEffectController;

    [SerializeField]
    private Uzu.UiPanelMgr _panelManager;

    [SerializeField]
    private UILabel _versionLabel;

    [SerializeField]
    private UITexture _fadeTexture;

    [SerializeField]
    private Material _gridBlockMaterial;

    [SerializeField]
    private Material _solidBlockMaterial;

    [SerializeField]
    private Material _dynamicBlockMaterial;

    [SerializeField]
    private GameObject _debugOptionsButton;

    private CyAudioController _audioController;
    private CyLevelController _levelController;
    private CyScreenFilterControler _screenFilterController;
    private CyInput _gameInput;
    private CyPrefs _prefs;
    private CyGameService _gameService;
    private CySocialService _socialService;

    private static CyMain _instance;
}
