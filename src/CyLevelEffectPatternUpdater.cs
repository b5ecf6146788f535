/*
 * Fades the shared wall material's pattern colour between phase colours. OnChangeParameters takes
 * the level's hyper entry or its phase entry from the data, InitLerpColor takes the material's
 * current colour as the start, and each OnUpdate draws one step until the controller's lerp time
 * has passed. OnReset makes the next OnChangeParameters jump straight to its target.
 */
using UnityEngine;

/// <summary>
/// Fades the pattern colour drawn over the wall grid material toward a target, taking the fade
/// length from the level effect controller. The alpha channel fades too.
/// </summary>
public class CyLevelEffectPatternUpdater : CyILevelEffectUpdater
{
	// =================================================================================
	// MEMBERS :
	// =================================================================================
	private CyLevelEffectPatternData _data;

	private int      _patternId;
	private Material _material;

	private Color _prevPatternColor;
	private Color _targetPatternColor;

	private bool  _wasReset;
	private float _elapsedTime;

	private bool  _isLerpingColor;

	// =================================================================================
	// CONSTRUCTOR :
	// =================================================================================
	public CyLevelEffectPatternUpdater(CyLevelEffectPatternData data)
	{
		_data = data;

		// The property id is looked up once, then used for every read and write.
		_patternId = Shader.PropertyToID("_PatternColor");
		// The grid updater writes to this same material, so both fades show on the same walls.
		_material = CyMain.GridBlockMaterial;
	}

	// =================================================================================
	// INTERFACE :
	// =================================================================================
	public void OnReset()
	{
		_wasReset = true;
		_isLerpingColor = false;
	}

	/// <summary>
	/// Fades to any colour, not only the level data's, and starts the fade over from the colour now
	/// shown.
	/// </summary>
	public void RequestColorChange(Color patternColor)
	{
		InitLerpColor(patternColor);
	}

	public void OnChangeParameters(string levelId, CyPhaseId phaseId)
	{
		if (phaseId == CyPhaseId.PHASE_HYPER)
		{
			CyLevelEffectPatternData.HyperDesc hyperDesc = _data.GetHyperDesc(levelId);
			InitLerpColor(hyperDesc.Pattern);
		}
		else
		{
			CyLevelEffectPatternData.PhaseDesc phaseDesc = _data.GetPhaseDesc(levelId, phaseId);
			InitLerpColor(phaseDesc.Pattern);
		}

		// After a reset the target is applied at once.
		if (_wasReset)
		{
			_isLerpingColor = false;
			_wasReset = false;

			SetColors(1);
		}
	}

	private void InitLerpColor(Color patternColor)
	{
		// The start is read back from the material, so a fade cut short carries on from where it
		// stopped.
		_prevPatternColor = _material.GetColor(_patternId);
		_targetPatternColor = patternColor;

		_isLerpingColor = true;
		_elapsedTime = 0;
	}

	public void OnUpdate()
	{
		if (_isLerpingColor)
		{
			float durationTime = CyMain.LevelEffectController.CurrentColorLerpTime;
			// Example: with a 0.5 s lerp time and 0.25 s elapsed, t is 0.5, halfway. The clamp
			// holds t at 1 once elapsed passes the lerp time.
			float t = Mathf.Clamp01(_elapsedTime / durationTime);
			SetColors(t);

			// The frame that reaches the lerp time still draws t = 1 first, so the fade ends
			// exactly on the target.
			if (_elapsedTime >= durationTime)
			{
				_isLerpingColor = false;
			}
			else
			{
				// Time is added after drawing, so the first frame of a fade draws t = 0.
				_elapsedTime += Time.deltaTime;
			}
		}
	}

	// =================================================================================
	// HELPER :
	// =================================================================================
	private void SetColors(float t)
	{
		_material.SetColor(_patternId, Color.Lerp(_prevPatternColor, _targetPatternColor, t));
	}
}
