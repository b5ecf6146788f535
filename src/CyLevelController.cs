/*
 * Runs a level's lifecycle. LoadLevel or ReloadLevel pauses the game, resets the player, the block
 * world and the dynamic blocks, then raises OnLevelLoad followed by OnPhaseChange. StartLevel
 * unpauses the game and raises OnLevelStart. Each frame, Update keeps the block world's loaded
 * window ahead of the camera, counts play time while GAME is unpaused, and advances the phase when
 * that time crosses the next boundary. KillPlayer freezes play, ramps the music pitch down while
 * _isPlayerDead is set, and shows the results screen after a delay. Awake builds the block world,
 * its controller, the level block controller and the dynamic spawner, and subscribes this class's
 * own phase and death handlers.
 */
using System;
using UnityEngine;
using Uzu;

public class CyLevelController : BaseBehaviour
{
	private CyLevelDesc      _currentLevelDesc;
	private CyLevelFormat.Header      _currentLevelHeader;
	private CyLevelFormat.CameraParam _currentLevelCameraParam;
	private CyPhaseId                 _currentPhaseId;

	private CyLevelLoader      _levelLoader;
	private CyLevelBlockController     _levelBlockController;
	private BlockWorld         _blockWorld;
	private BlockWorldController _blockWorldController;
	
	private DynamicBlockSpawner _dynamicBlockSpawner;
	
	private CyFollowCamera 		 _playerCamera;

	private ACAudioSourceHandle _bgmHandle;

	/// <summary>
	/// True only after ReloadLevel. GetBgmStartTime uses it to pick a random music start point
	/// instead of 0.
	/// </summary>
	private bool _wasLevelReloaded;

	/// <summary>
	/// Seconds of unpaused play since the last load or start. UpdatePhase compares it against phase
	/// boundaries.
	/// </summary>
	private float _elapsedTime;
	/// <summary>
	/// Set to 1 on every load, and replaced by the header's hyper BPM scale when a hyper phase
	/// change arrives.
	/// </summary>
	private float _bpmScaleFactor;
	
	/// <summary>
	/// Set by KillPlayer and cleared by ShowResultsScreen. While it is set, Update lowers the music
	/// pitch each frame.
	/// </summary>
	private bool  _isPlayerDead;
	private float _elapsedTimeSincePlayerDeath;
	private float _playerDeathStartBgmPitch;

	// ==============================================================================
	// EVENT :
	// ==============================================================================
	public event CyLevelEvent.OnLevelChunkLoad OnLevelChunkLoad;
	public event CyLevelEvent.OnLevelLoad      OnLevelLoad;
	public event CyLevelEvent.OnLevelStart     OnLevelStart;
	public event CyLevelEvent.OnPhaseChange    OnPhaseChange;
	public event CyLevelEvent.OnPlayerDeath    OnPlayerDeath;
	
	// ==============================================================================
	// PROPERTIES :
	// ==============================================================================
	public bool   IsLevelLoaded    { get { return (_currentLevelHeader != null); } }
	public bool   WasLevelReloaded { get { return _wasLevelReloaded; } }
	
	// ==============================================================================
	// INTERFACE :
	// ==============================================================================
	public void LoadLevel(CyLevelDesc levelDesc, CyPhaseId startPhase = CyPhaseId.PHASE_1)
	{
		_wasLevelReloaded = false;
		DoLoadImpl(levelDesc, startPhase);
	}

	public void ReloadLevel()
	{
		_wasLevelReloaded = true;
		// A reload always restarts at PHASE_1, the default value of DoLoadImpl's phase parameter.
		DoLoadImpl(_currentLevelDesc);
	}
	
	private void DoLoadImpl(CyLevelDesc levelDesc, CyPhaseId startPhase = CyPhaseId.PHASE_1)
	{
		// Awake creates the block world controller disabled, so the first load is what turns on
		// chunk streaming.
		_blockWorldController.enabled = true;
		_currentLevelDesc = levelDesc;
		// The loader returns the header and fills in the camera parameters. IsLevelLoaded turns
		// true once this header is non-null.
		_currentLevelHeader = _levelLoader.Initialize(levelDesc, out _currentLevelCameraParam);
		DoLevelLoad(_currentLevelHeader, startPhase);
	}

	public void StartLevel()
	{
		DoLevelStart(_currentLevelHeader);
	}
	
	public void CreateBlock
	(VectorI3 blockWorldIndex, BlockType blockType, BlockContainer blocks, VectorI3 blockLocalIndex)
	{
		// The type is written into the chunk's container first, and only then is the level block
		// controller told about the new block.
		blocks[blockLocalIndex.x, blockLocalIndex.y, blockLocalIndex.z].Type = blockType;
		_levelBlockController.AddBlock(blockWorldIndex, blockType, blocks, blockLocalIndex);
	}

	public void DestroyBlock(VectorI3 blockWorldIndex)
	{
		// Removal goes straight to the block world and does not pass through the level block
		// controller.
		_blockWorld.SetBlockType(blockWorldIndex, BlockType.EMPTY);
	}
	
	public void LoadGameBlockConfig()
	{
		// Each of the two config loaders copies the current config, changes only the loaded chunk
		// count, and reinitializes. Update derives its forward offset from that count, so
		// switching configs also moves the streaming window.
		BlockWorldControllerConfig config = _blockWorldController.Config;
		config.LoadedChunkCount = CyLevelConstants.LOADED_CHUNK_COUNT;
		_blockWorldController.Initialize(config);
	}

	public void LoadMenuBlockConfig()
	{
		BlockWorldControllerConfig config = _blockWorldController.Config;
		config.LoadedChunkCount = CyLevelConstants.LOADED_CHUNK_COUNT_MENU;
		_blockWorldController.Initialize(config);
	}

	public void DEBUG_SetPhase(CyPhaseId phaseId)
	{
		float offsetElapsedTime = 0;
		if (phaseId == CyPhaseId.PHASE_HYPER)
		{
			phaseId = CyPhaseId.PHASE_4;
			offsetElapsedTime = (CyLevelConstants.PHASE_INTERVAL_IN_SECONDS * 0.85f);
		}

		CyMain.AudioController.SetCurrentBgmPitch(1);
		
		// LoadLevel and StartLevel both zero _elapsedTime, so the skip-ahead time can only be set
		// after both calls.
		LoadLevel(CurrentLevelDesc, phaseId);		
		StartLevel();
		
		_elapsedTime = (int)phaseId * CyLevelConstants.PHASE_INTERVAL_IN_SECONDS + offsetElapsedTime;
		
		var player = CyPlayerMgr.LocalPlayer;
		player.DEBUG_ForceVelocityMovement();

		float x, y;
		CyPlayer.AngleToXYPosition(player.CurrentAngle, out x, out y);
		// Moves the local player to its current angle's XY position, at the level's start depth.
		player.CachedXform.localPosition = new Vector3(x, y, CyLevelConstants.START_OFFSET_FROM_WORLD_EDGE);
	}
	
	public void KillPlayer()
	{
		// Pausing GAME stops _elapsedTime from growing in Update, and pausing LEVEL_EFFECT freezes
		// the effect colors. Pausing FRAME also stops the periodic collection in Update.
		CyMain.Pause(CyPauseFlag.FRAME);
		CyMain.Pause(CyPauseFlag.GAME);
		CyMain.Pause(CyPauseFlag.INPUT);
		CyMain.Pause(CyPauseFlag.MATRIX_RAIN);
		CyMain.Pause(CyPauseFlag.LEVEL_EFFECT);

		CyUiPanelGame gamePanel = CyMain.PanelManager.CurrentPanel as CyUiPanelGame;
		if (gamePanel != null)
		{
			gamePanel.DisableBackButton();
		}
		
		// Unity's Invoke finds the method by its name, so renaming ShowResultsScreen breaks this
		// call. The same delay also sets the length of the pitch ramp in Update.
		Invoke("ShowResultsScreen", GetLevelRestartTimeOnDeath());
		
		// The flag is set before the event is raised, so the ramp starts on the next Update. By
		// then OnPlayerDeathImpl has zeroed the timer and captured the current pitch.
		_isPlayerDead = true;

		if (OnPlayerDeath != null)
		{
			OnPlayerDeath(new CyLevelEvent.PlayerDeathContext());
		}
	}

	public CyPlayer.Face GetPlayerFace()
	{
		CyPlayer player = CyPlayerMgr.LocalPlayer;
		// When CyPlayer is disabled, the angle is read from the CySimplePlayer on the same object
		// instead.
		if (player.enabled)
		{
			return CyPlayer.AngleToFace(player.CurrentAngle);
		}
		
		CySimplePlayer simplePlayer = player.GetComponent<CySimplePlayer>();
		return CyPlayer.AngleToFace(simplePlayer.CurrentAngle);
	}

	public CyFollowCamera PlayerCamera
	{
		get { return _playerCamera; }
	}
	
	public BlockWorld BlockWorld
	{
		get { return _blockWorld; }
	}

	public DynamicBlockSpawner DynamicBlockSpawner
	{
		get { return _dynamicBlockSpawner; }
	}
	
	public CyLevelDesc CurrentLevelDesc
	{
		get { return _currentLevelDesc; }
	}
	
	public CyLevelFormat.Header CurrentLevelHeader
	{
		get { return _currentLevelHeader; }
	}

	public CyLevelFormat.CameraParam CurrentLevelCameraParam
	{
		get { return _currentLevelCameraParam; }
	}
	
	public CyPhaseId CurrentPhaseId
	{
		get { return _currentPhaseId; }
	}
	
	public CyTimeScore ElapsedTime
	{
		get { return new CyTimeScore(_elapsedTime); }
	}

	public Vector3 GetLevelCenterPosition()
	{
		Vector3 min = _blockWorld.CachedXform.position;
		// max is min offset by one chunk's X and Y extent in blocks times the block size, with no
		// Z offset. The result is the middle of one chunk's face at the block world's depth.
		Vector3 max = min + _blockWorld.Config.BlockSize * new VectorI3(CyLevelConstants.CHUNK_SIZE_IN_BLOCKS_X, CyLevelConstants.CHUNK_SIZE_IN_BLOCKS_Y, 0);
		return (min + max) * 0.5f;
	}
	
	public float BpmScaleFactor
	{
		get { return _bpmScaleFactor; }
	}

	public float GetBgmStartTime()
	{
		if (_currentLevelHeader == null)
		{
			Debug.LogError("No stage currently loaded.");
			return 0;
		}
		
		// Random.Range with int arguments excludes its upper bound, so a count of 3 gives index 0,
		// 1 or 2. A first load always starts the music at 0.
		if (_wasLevelReloaded)
		{
			int count = _currentLevelHeader.bgmStartTimeCount;
			return _currentLevelHeader.bgmStartTimes[UnityEngine.Random.Range(0, count)];
		}
		return 0;
	}
	
	public float GetLevelRestartTimeOnDeath()
	{
		// This one value sets both the results-screen delay and the length of the death pitch
		// ramp.
		if (CyRecordingService.IsFaceCamEnabled())
		{
			return CyLevelConstants.LEVEL_RESTART_TIME_ON_PLAYER_DEATH_WITH_FACECAM;
		}
		return CyLevelConstants.LEVEL_RESTART_TIME_ON_PLAYER_DEATH;
	}
	
	private void Update()
	{
		BlockWorldConfig config = _blockWorld.Config;
		
		// Integer half of the loaded chunk depth. Example: 5 chunks deep, 16 blocks per chunk and
		// 1 unit per block give z = 2 and a target 32 units ahead of the camera, so the window
		// extends mostly in front of it.
		int z = (_blockWorldController.Config.LoadedChunkCount.z / 2);
		float deltaZ = z * config.ChunkSizeInBlocks.z * config.BlockSize.z;
 		Vector3 offset = new Vector3(0, 0, deltaZ);

		_blockWorldController.CurrentPosition = _playerCamera.CachedXform.position + offset;

		// Phase advancing runs even while GAME is paused, but _elapsedTime does not grow then, so
		// no boundary is crossed.
		UpdatePhase();

		bool isGamePuased = CyMain.IsPaused(CyPauseFlag.GAME);
		if (!isGamePuased)
		{
			_elapsedTime += Time.deltaTime;
		}

		if (_isPlayerDead)
		{
			// The ramp completes at 90% of the restart delay, and the 0.2 subtraction drops the
			// pitch at once. Example: with start pitch 1 and a 2 s delay, the first frame gives
			// 0.8, and at 0.9 s t = 0.5 gives 0.3. The pitch reaches 0 at t = 0.8, which is 1.44
			// s, and Mathf.Lerp's clamping keeps it there.
			float t = _elapsedTimeSincePlayerDeath / (GetLevelRestartTimeOnDeath() * 0.9f);
			float pitch = Mathf.Clamp01(Mathf.Lerp(_playerDeathStartBgmPitch, 0, t) - 0.2f);
			CyMain.AudioController.SetCurrentBgmPitch(pitch);
			_elapsedTimeSincePlayerDeath += Time.deltaTime;
		}

		// Forces a garbage collection every 30th frame while FRAME is not paused.
		if (!CyMain.IsPaused(CyPauseFlag.FRAME) && Time.frameCount % 30 == 0)
		{
			GC.Collect();
		}
	}
	
	// ==============================================================================
	// Event Handling Functions :
	// ==============================================================================
	public void DoChunkLoadedImpl(BlockWorldChunkLoadContext context)
	{
		// The level's own context is built from the block world's chunk context only when a
		// listener exists.
		if (OnLevelChunkLoad != null)
		{
			CyLevelEvent.LevelChunkLoadContext levelContext = new CyLevelEvent.LevelChunkLoadContext();
			levelContext.BlockWorld = context.BlockWorld;
			levelContext.ChunkIndex = context.ChunkIndex;
			levelContext.Blocks = context.Blocks;
			OnLevelChunkLoad.Invoke(levelContext);
		}
	}
	
	private void DoLevelLoad(CyLevelFormat.Header levelHeader, CyPhaseId startPhase)
	{
		// Loading leaves the game paused; only StartLevel unpauses it.
		CyMain.Pause(CyPauseFlag.GAME);
		_elapsedTime = 0;

		_currentPhaseId = startPhase;
		
		// Reset to 1 before the phase event is raised, so only a start in the hyper phase replaces
		// it, through OnPhaseChangeImpl.
		_bpmScaleFactor = 1;

		CyPlayerMgr.LocalPlayer.Reset(levelHeader);
		
		// The world reloads its chunks and streaming restarts from the origin. Update moves the
		// position back to the camera on the next frame.
		_blockWorldController.ForceReload();
		_blockWorldController.CurrentPosition = Vector3.zero;

		_dynamicBlockSpawner.ClearBlocks();

		if (OnLevelLoad != null)
		{
			CyLevelEvent.LevelLoadContext context;
			context = new CyLevelEvent.LevelLoadContext();
			context.CurrentLevelDesc = _currentLevelDesc;
			context.CurrentLevelHeader = levelHeader;
			OnLevelLoad(context);
		}
		
		// Raised after OnLevelLoad, so listeners have reset before they receive the starting
		// phase.
		DoPhaseChangeEvent();
		
		// Runs after all load listeners have returned, while the game is still paused.
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}
	
	private void DoLevelStart(CyLevelFormat.Header levelHeader)
	{
		CyMain.Unpause(CyPauseFlag.GAME);
		
		// Zeroed again so that time spent between load and start never counts toward phases.
		_elapsedTime = 0;

		if (OnLevelStart != null)
		{
			CyLevelEvent.LevelStartContext context;
			context = new CyLevelEvent.LevelStartContext();
			context.CurrentLevelDesc = _currentLevelDesc;
			context.CurrentLevelHeader = levelHeader;
			OnLevelStart(context);
		}
	}
	
	private void DoPhaseChangeEvent()
	{
		if (OnPhaseChange != null)
		{
			var context = new CyLevelEvent.PhaseChangeContext();
			context.CurrentPhaseId = this.CurrentPhaseId;
			OnPhaseChange(context);
		}
	}

	private void OnPhaseChangeImpl(CyLevelEvent.PhaseChangeContext context)
	{
		// Sounds play only in the game-mode panel and never for PHASE_1. The BPM change below
		// applies in every panel.
		if (CyMain.PanelManager.CurrentPanelId == "Panel-GameMode")
		{
			if (context.CurrentPhaseId == CyPhaseId.PHASE_HYPER)
			{
				ACSoundMgr.PlaySoundClip("LevelClear", false);
			}
			else if (context.CurrentPhaseId > CyPhaseId.PHASE_1)
			{
				ACSoundMgr.PlaySoundClip("PhaseChange", false);
			}
		}

		if (context.CurrentPhaseId == CyPhaseId.PHASE_HYPER)
		{
			// CyLevelEffectController's hyper beat tracker reads this value to set the music pitch
			// and the beat length.
			_bpmScaleFactor = _currentLevelHeader.hyperBPMScaleFactor; 
		}
	}

	private void OnPlayerDeathImpl(CyLevelEvent.PlayerDeathContext context)
	{
		_elapsedTimeSincePlayerDeath = 0;
		// Captured here so the pitch ramp in Update starts from whatever pitch the music had at
		// the moment of death.
		_playerDeathStartBgmPitch = CyMain.AudioController.GetCurrentBgmPitch();
	}

	private void ShowResultsScreen()
	{
		// Clearing the flag stops the pitch ramp. The pitch stays wherever the ramp left it.
		_isPlayerDead = false;
		
		CyUiPanelGame gamePanel = CyMain.PanelManager.CurrentPanel as CyUiPanelGame;
		if (gamePanel != null)
		{
			gamePanel.ShowResultsScreen();	
		}
	}

	// ==============================================================================
	// Other Protected
	// ==============================================================================
	protected override void Awake()
	{
		base.Awake();

		// The game stays paused from creation until the first StartLevel.
		CyMain.Pause(CyPauseFlag.GAME);
		
		// Needs a main camera that carries a CyFollowCamera, because Update reads its position
		// every frame.
		_playerCamera = Camera.main.GetComponent<CyFollowCamera>();
		
		_levelLoader = new CyLevelLoader();

		BlockWorldConfig config = new BlockWorldConfig();
		config.BlockSize = new Vector3(CyLevelConstants.BLOCK_SIZE_IN_METERS_XY, CyLevelConstants.BLOCK_SIZE_IN_METERS_XY, CyLevelConstants.BLOCK_SIZE_IN_METERS_Z);
		config.ChunkSizeInBlocks = CyLevelConstants.CHUNK_SIZE_IN_BLOCKS;
		config.MaxChunkRebuildCountPerFrame = CyLevelConstants.MAX_CHUNK_REBUILD_COUNT_PER_FRAME;
		// This must match the seven entries that CreateDescs returns.
		config.MaxBlockTypeCount = 7;
		config.BlockDescs = this.CreateDescs();
		// The loader is created above because chunk loading is routed to it through this callback.
		config.OnChunkLoad = _levelLoader.OnChunkLoad;
		
		GameObject levelObj = new GameObject("BlockWorld", typeof(BlockWorld));
		_blockWorld = levelObj.GetComponent<BlockWorld>();
		_blockWorld.Initialize(config);
		
		BlockWorldControllerConfig rebuilderConfig = new BlockWorldControllerConfig();
		rebuilderConfig.TargetBlockWorld = _blockWorld;
		// The controller starts with the menu chunk count and disabled; DoLoadImpl enables it.
		rebuilderConfig.LoadedChunkCount = CyLevelConstants.LOADED_CHUNK_COUNT_MENU;
		
		GameObject rebuilderObj = new GameObject("BlockWorldController", typeof(BlockWorldController));
		_blockWorldController = rebuilderObj.GetComponent<BlockWorldController>();
		_blockWorldController.Initialize(rebuilderConfig);
		_blockWorldController.enabled = false;

		CyLevelBlockControllerConfig controllerConfig;
		controllerConfig = new CyLevelBlockControllerConfig();
		controllerConfig.OwnerController = this;
		
		GameObject controllerObj = new GameObject("LevelBlockController", typeof(CyLevelBlockController));
		_levelBlockController = controllerObj.GetComponent<CyLevelBlockController>();
		_levelBlockController.Initialize(controllerConfig);

		GameObject dynamicSpawnerObj = new GameObject("DynamicBlockSpawner", typeof(DynamicBlockSpawner));
		_dynamicBlockSpawner = dynamicSpawnerObj.GetComponent<DynamicBlockSpawner>();
		DynamicBlockSpawnerConfig dynamicSpawnerConfig = new DynamicBlockSpawnerConfig();
		dynamicSpawnerConfig.Material = CyMain.DynamicBlockMaterial;
		dynamicSpawnerConfig.MaxBlockCount = CyLevelConstants.DYNAMIC_BLOCK_MAX_COUNT;
		_dynamicBlockSpawner.Initialize(dynamicSpawnerConfig);

		// The class's own handlers are attached through the public events. OnPhaseChangeImpl
		// therefore runs for phase changes from loads and from UpdatePhase alike.
		OnPhaseChange += OnPhaseChangeImpl;
		OnPlayerDeath += OnPlayerDeathImpl;
	}
	
	private BlockDesc[] CreateDescs()
	{
		BlockDesc[] descs = new BlockDesc[7];
		for (int i = 0; i < descs.Length; ++i)
		{
			descs[i] = new BlockDesc();
		}

		// Entry 0 keeps a default desc with no material. Entry 1 is solid, entries 2 to 5 are
		// grid, and entry 6 is dynamic.
		descs[1].Material = CyMain.SolidBlockMaterial;
		descs[2].Material = CyMain.GridBlockMaterial;
		descs[3].Material = CyMain.GridBlockMaterial;
		descs[4].Material = CyMain.GridBlockMaterial;
		descs[5].Material = CyMain.GridBlockMaterial;
		descs[6].Material = CyMain.DynamicBlockMaterial;

		for (int i = 0; i < descs.Length; ++i)
		{
			descs[i].IgnoreFaces = BlockFaceFlag.Back;
		}
		
		// Entries 2 to 5 each ignore every face but one (Up, Right, Down and Left in turn),
		// replacing the Back-only rule set above.
		descs[2].IgnoreFaces = ~BlockFaceFlag.Up;
		descs[3].IgnoreFaces = ~BlockFaceFlag.Right;
		descs[4].IgnoreFaces = ~BlockFaceFlag.Down;
		descs[5].IgnoreFaces = ~BlockFaceFlag.Left;
		
		return descs;
	}	
	
	// ==============================================================================
	// Update Functions :
	// ==============================================================================
	private void UpdatePhase()
	{
		// With PHASE_INTERVAL_IN_SECONDS equal to I, id n begins once elapsed time reaches n * I.
		// The highest id reached here is 4, and the phase advances at most one step per frame.
		int nextphaseId = (int)_currentPhaseId + 1;
		if (nextphaseId < 5)
		{
			float startTime = nextphaseId * CyLevelConstants.PHASE_INTERVAL_IN_SECONDS;
			if (_elapsedTime >= startTime)
			{
				_currentPhaseId = (CyPhaseId)nextphaseId;
				DoPhaseChangeEvent();
			}
		}
	}
}
