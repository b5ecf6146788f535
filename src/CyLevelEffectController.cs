/*
 * Drives the level's color scheme through four updaters, for the blocks, grid, player and pattern.
 * On level load it resets them, and on each phase change it passes the level and phase to all
 * four. The hyper phase is the exception: the nested HyperUpdater handles it by switching, on
 * music beats, between the level's hyper colors and a fixed black-and-white set. On the main menu
 * and credits levels it instead shows a random level and phase, chosen on phase change and again
 * every 7.5 seconds. LateUpdate advances all updaters unless LEVEL_EFFECT is paused, which freezes
 * the colors.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Uzu;

public class CyLevelEffectController : BaseBehaviour
{
	private const int UPDATER_COUNT = 4;

	private float MENU_CHANGE_THEME_INTERVAL = 7.5f;
	
	// =================================================================================
	// MEMBERS :
	// =================================================================================
	[SerializeField]
	private CyLevelEffectBlockData _blockData;
	[SerializeField]
	private CyLevelEffectGridData _gridData;
	[SerializeField]
	private CyLevelEffectPlayerData _playerData;
	[SerializeField]
	private CyLevelEffectPatternData _patternData;
	
	
	private CyLevelEffectBlockUpdater   _blockUpdater;
	private CyLevelEffectGridUpdater    _gridUpdater;
	private CyLevelEffectPlayerUpdater  _playerUpdater;
	private CyLevelEffectPatternUpdater _patternUpdater;
	/// <summary>
	/// Capacity 4 matches the four updaters added in Awake.
	/// </summary>
	private FixedList<CyILevelEffectUpdater>  _updaters = new FixedList<CyILevelEffectUpdater>(UPDATER_COUNT);

	/// <summary>
	/// Seconds since the last automatic theme change on the menu or credits levels.
	/// </summary>
	private float _elapsedTimeSinceLastManualChange;
	/// <summary>
	/// The fade duration the updaters read each frame. Phase changes and hyper toggles each set
	/// their own value here.
	/// </summary>
	private float _currentColorLerpTime;
	
	private HyperUpdater _hyperUpdater;
	
	// =================================================================================
	// INTERFACE :
	// =================================================================================
	public Color PlayerCoreColor
	{
		get { return _playerUpdater.CurrentCoreColor; }
	}
	
	public CyLevelEffectPlayerData DEBUG_PlayerData
	{
		get { return _playerData; }
	}

	public void ActivateGrayscale()
	{
		float blackColor = 0.15f;
		float gridColor = 0.15f;
		float faceColor = 0.3f;
		float cornerColor = 0.4f;

		// In the hyper phase the grid colors can only get darker and the pattern goes to black.
		// Elsewhere every part fades to fixed grays.
		if (CyMain.LevelController.CurrentPhaseId == CyPhaseId.PHASE_HYPER)
		{
			_blockUpdater.RequestColorChange(ToColor(blackColor), ToColor(blackColor));

			_gridUpdater.RequestColorChange
			(
				GetClosestColor(gridColor, _gridUpdater.GridColor), 
				GetClosestColor(cornerColor, _gridUpdater.CornerColor), 
				GetClosestColor(faceColor, _gridUpdater.FaceColor)
			);
			_patternUpdater.RequestColorChange(Color.black);
		}
		else
		{
			float patternColor = blackColor;
			_blockUpdater.RequestColorChange(ToColor(blackColor), ToColor(blackColor));
			_gridUpdater.RequestColorChange(ToColor(gridColor), ToColor(cornerColor), ToColor(faceColor));
			_patternUpdater.RequestColorChange(ToColor(patternColor));
		}
	}
	
	private Color ToColor(float val)
	{
		return new Color(val, val, val, 1f);
	}
	
	private Color GetClosestColor(float val, Color currentColor)
	{
		// Takes the darkest channel of the current color, capped by val. Example: current (0.05,
		// 0.3, 0.2) with val 0.15 gives a gray of 0.05.
		float curVal = Mathf.Min(Mathf.Min(currentColor.r, currentColor.g), currentColor.b);
		curVal = Mathf.Min(curVal, val);
		return ToColor(curVal);
	}
	
	public float CurrentColorLerpTime { get { return _currentColorLerpTime; } }

	public void ForceParameterChange(string levelId, CyPhaseId phaseId)
	{
		// Resetting first makes the block updater apply the new colors at once instead of fading
		// to them.
		for (int i = 0; i < _updaters.Count; ++i)
		{
			_updaters[i].OnReset();
		}
		
		ChangeUpdaterParameters(levelId, phaseId);
	}

	public bool HaltParameterAutoChanges { get; set; }
	
	// =================================================================================
	// HELPER :
	// =================================================================================
	protected override void Awake()
	{
		base.Awake();
		
		_blockUpdater   = new CyLevelEffectBlockUpdater(_blockData);
		_gridUpdater    = new CyLevelEffectGridUpdater(_gridData);
		_playerUpdater  = new CyLevelEffectPlayerUpdater(_playerData);
		_patternUpdater = new CyLevelEffectPatternUpdater(_patternData);
		
		_updaters.Add(_blockUpdater);
		_updaters.Add(_gridUpdater);
		_updaters.Add(_playerUpdater);
		_updaters.Add(_patternUpdater);

		CyLevelController levelController = CyMain.LevelController;
		// Requires CyMain.LevelController to exist before this Awake runs.
		levelController.OnLevelLoad += OnLevelLoad;
		levelController.OnPhaseChange += OnPhaseChange;
	}

	private void OnDestroy()
	{
		// Unsubscribing is skipped when CyMain is already gone.
		if (CyMain.Instance != null)
		{
			CyMain.LevelController.OnLevelLoad -= OnLevelLoad;
			CyMain.LevelController.OnPhaseChange -= OnPhaseChange;
		}
	}
	
	private void OnLevelLoad(CyLevelEvent.LevelLoadContext context)
	{
		_elapsedTimeSinceLastManualChange = 0;
		for (int i = 0; i < _updaters.Count; ++i)
		{
			_updaters[i].OnReset();
		}
		
		// Rereads the hyper beat ratio from the newly loaded header.
		_hyperUpdater.Reset(this);
	}
	
	private void OnPhaseChange(CyLevelEvent.PhaseChangeContext context)
	{
		string levelId = CyMain.LevelController.CurrentLevelDesc.Id;
		CyPhaseId phaseId = context.CurrentPhaseId;

		if (phaseId == CyPhaseId.PHASE_HYPER)
		{
			// Hyper colors are driven beat by beat from LateUpdate instead.
			return;
		}

		if (IsManuallyManagedLevel())
		{
			// The menu and credits levels show a random selectable level's theme in place of their
			// own.
			levelId = GetRandomLevelId();
			phaseId = GetRandomPhaseId();
		}

		_currentColorLerpTime = CyLevelConstants.PHASE_COLOR_CHANGE_LERP_TIME;
		ChangeUpdaterParameters(levelId, phaseId);
	}

	private bool IsManuallyManagedLevel()
	{
		string currentLevelId = CyMain.LevelController.CurrentLevelDesc.Id;
		if (currentLevelId == CyLevels.MAIN_MENU.Id 
			|| currentLevelId == CyLevels.CREDITS.Id)
		{
			return true;
		}

		return false;
	}

	private void ChangeUpdaterParameters(string levelId, CyPhaseId phaseId)
	{
		for (int i = 0; i < _updaters.Count; ++i)
		{
			_updaters[i].OnChangeParameters(levelId, phaseId);
		}
	}

	public static string GetRandomLevelId()
	{
		return CyLevels.SELECTABLE_LEVELS[Random.Range(0, CyLevels.SELECTABLE_LEVELS.Length)].Id;
	}

	public static CyPhaseId GetRandomPhaseId()
	{
		// The int overload of Range excludes 4, giving ordinals 0 to 3. That is the index range of
		// the four phase entries that CyLevelEffectBlockData builds.
		return (CyPhaseId)Random.Range(0, 4);
	}

	private void Update()
	{
		if (IsManuallyManagedLevel())
		{
			if (_elapsedTimeSinceLastManualChange >= MENU_CHANGE_THEME_INTERVAL)
			{
				if (!HaltParameterAutoChanges)
				{
					string levelId = GetRandomLevelId();
					CyPhaseId phaseId = GetRandomPhaseId();
					
					ChangeUpdaterParameters(levelId, phaseId);
				}
				// The timer restarts even when changes are halted, so a halted interval is skipped
				// rather than caught up.
				_elapsedTimeSinceLastManualChange = 0;
			}
			else
			{
				_elapsedTimeSinceLastManualChange += Time.deltaTime;
			}
		}
	}
	
	private void LateUpdate()
	{
		if (CyMain.IsPaused(CyPauseFlag.LEVEL_EFFECT))
		{
			return;
		}
		
		if (CyMain.LevelController.CurrentPhaseId == CyPhaseId.PHASE_HYPER)
		{
			// _hyperUpdater is a non-readonly field, so this call mutates the stored struct in
			// place.
			_hyperUpdater.Update(this);
		}
		
		for (int i = 0; i < _updaters.Count; ++i)
		{
			_updaters[i].OnUpdate();
		}
	}

	// =================================================================================
	// NESTED TYPE :
	// =================================================================================
	private struct HyperUpdater
	{
		private float _prevTime;

		private int _invertedBeatCount;
		private int _coloredBeatCount;
		private int _beatCount;

		private bool _isFirstUpdate;
		private bool _isInverted;
		
		private static readonly Color BLOCK_ONE_COLOR = Color.black;
		private static readonly Color BLOCK_TWO_COLOR = Color.white;
		
		private static readonly Color GRID_COLOR        = new Color(  0.0f,  0.0f,  0.0f,  0.0f);
		private static readonly Color GRID_FACE_COLOR   = new Color(  0.0f,  0.0f,  0.0f,  0.0f);
		private static readonly Color GRID_CORNER_COLOR = new Color(  0.9f,  0.9f,  0.9f,  0.9f);

		private static readonly Color MODEL_COLOR       = new Color(  0.1f,  0.1f,  0.1f,  0.8f);
		
		public void Reset(CyLevelEffectController controller)
		{
			_prevTime = 0;

			var ratio = CyMain.LevelController.CurrentLevelHeader.hyperColorInversionBeatRatio;

			// Index 0 is the number of beats spent in the fixed inverted colors, and index 1 the
			// beats spent in the level's hyper colors. Example: a ratio of {2, 6} gives beats 1-2
			// inverted and beats 3-8 colored, then inverted again from beat 9.
			_invertedBeatCount = ratio[0];
			_coloredBeatCount = ratio[1];
			
			// Starts at the maximum so the first counted beat toggles straight into the inverted
			// colors.
			_beatCount = int.MaxValue;

			_isFirstUpdate = true;
			_isInverted = false;
		}

		public void Update(CyLevelEffectController controller)
		{
			if (CyMain.IsPaused(CyPauseFlag.FRAME))
			{
				return;
			}
			
			var levelController = CyMain.LevelController;

			if (_isFirstUpdate)
			{
				float bpmScaleFactor = levelController.BpmScaleFactor;
				// Sets the music pitch to the BPM scale once after each reset, so beat timing and
				// playback speed agree.
				CyMain.AudioController.SetCurrentBgmPitch(bpmScaleFactor);
				_isFirstUpdate = false;
			}

			float elapsedTime = CyMain.AudioController.BgmElapsedTime;
			// Example: 120 BPM at a scale of 1.25 gives 60 / 150 = 0.4 s per beat.
			float secPerBeat = 60 / (levelController.CurrentLevelHeader.BPM * levelController.BpmScaleFactor);
			// The first beat boundary after the last sampled time. Example: prev 1.9s, 0.4s beats
			// gives index 5, boundary 2.0s. At most one beat is counted per frame.
			int nextBeatIndex = (int)(_prevTime / secPerBeat) + 1;
			float beatTime = nextBeatIndex * secPerBeat;
			
			// A beat counts only when a boundary falls after the previous music time and no later
			// than the current one. A time that moves backwards counts none.
			if (beatTime > _prevTime && beatTime <= elapsedTime)
			{
				if (_isInverted && _beatCount >= _invertedBeatCount)
				{
					ToggleHyperColors(controller);
					_beatCount = 0;
				} 
				else if (!_isInverted && _beatCount >= _coloredBeatCount)
				{
					ToggleHyperColors(controller);
					_beatCount = 0;
				}
				
				++_beatCount;
			}

			_prevTime = elapsedTime;
		}
		
		private void ToggleHyperColors(CyLevelEffectController controller)
		{
			// The block updater reads this duration while it fades.
			controller._currentColorLerpTime = CyLevelConstants.HYPER_COLOR_CHANGE_LERP_TIME;
			
			if (_isInverted)
			{
				CyLevelController levelController = CyMain.LevelController;
				// Leaving the inverted state restores the level's own hyper colors through the
				// normal parameter path.
				controller.ChangeUpdaterParameters(levelController.CurrentLevelDesc.Id, CyPhaseId.PHASE_HYPER);
			}
			else
			{
				controller._blockUpdater.RequestColorChange(BLOCK_ONE_COLOR, BLOCK_TWO_COLOR);
				
				controller._gridUpdater.RequestColorChange(GRID_COLOR, GRID_CORNER_COLOR, GRID_FACE_COLOR);
				
				controller._patternUpdater.RequestColorChange(MODEL_COLOR);
			}

			_isInverted = !_isInverted;
		}
	}
}
