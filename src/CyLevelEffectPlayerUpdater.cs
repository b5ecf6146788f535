/*
 * Fades a core colour kept in a field, not in a material, and other code reads it through
 * CurrentCoreColor. OnChangeParameters picks the hyper or phase colour from the data, and OnUpdate
 * steps the blend each frame using the controller's lerp time. After OnReset, the next change
 * jumps straight to its target.
 */
using UnityEngine;

/// <summary>
/// Fades the player's core colour toward the level's colour for the phase, taking the fade length
/// from the level effect controller. The player's death fragments are drawn in this colour.
/// </summary>
public class CyLevelEffectPlayerUpdater : CyILevelEffectUpdater
{
	// =================================================================================
	// MEMBERS :
	// =================================================================================
	private CyLevelEffectPlayerData _data;

	private Color _currentCoreColor;
	private Color _prevCoreColor;
	private Color _targetCoreColor;

	private bool  _wasReset;
	private float _elapsedTime;

	private bool  _isLerpingColor;

	// =================================================================================
	// CONSTRUCTOR :
	// =================================================================================
	public CyLevelEffectPlayerUpdater(CyLevelEffectPlayerData data)
	{
		_data = data;
		// The colour stays white until the first OnChangeParameters.
		_currentCoreColor = Color.white;
	}

	// =================================================================================
	// INTERFACE :
	// =================================================================================
	public Color CurrentCoreColor
	{
		get { return _currentCoreColor; }
	}

	public void OnReset()
	{
		_wasReset = true;
		_isLerpingColor = false;
	}

	public void OnChangeParameters(string levelId, CyPhaseId phaseId)
	{
		if (phaseId == CyPhaseId.PHASE_HYPER)
		{
			CyLevelEffectPlayerData.HyperDesc hyperDesc = _data.GetHyperDesc(levelId);
			InitLerpColor(hyperDesc.Core);
		}
		else
		{
			CyLevelEffectPlayerData.PhaseDesc phaseDesc = _data.GetPhaseDesc(levelId, phaseId);
			InitLerpColor(phaseDesc.Core);
		}

		// After a reset the target is applied at once.
		if (_wasReset)
		{
			_isLerpingColor = false;
			_wasReset = false;

			SetColors(1);
		}
	}

	private void InitLerpColor(Color coreColor)
	{
		// The start is the blended value, so a new fade begins from whatever colour is shown
		// mid-fade.
		_prevCoreColor = _currentCoreColor;
		_targetCoreColor = coreColor;

		_isLerpingColor = true;
		_elapsedTime = 0;
	}

	public void OnUpdate()
	{
		if (_isLerpingColor)
		{
			float durationTime = CyMain.LevelEffectController.CurrentColorLerpTime;
			// Example: with a 1 s lerp time and 0.75 s elapsed, the colour is three quarters of
			// the way to the target.
			float t = Mathf.Clamp01(_elapsedTime / durationTime);
			SetColors(t);

			if (_elapsedTime >= durationTime)
			{
				_isLerpingColor = false;
			}
			else
			{
				_elapsedTime += Time.deltaTime;
			}
		}
	}

	// =================================================================================
	// HELPER :
	// =================================================================================
	private void SetColors(float t)
	{
		// Only the field changes here. Nothing is drawn until a reader of CurrentCoreColor uses
		// it.
		_currentCoreColor = Color.Lerp(_prevCoreColor, _targetCoreColor, t);
	}
}
