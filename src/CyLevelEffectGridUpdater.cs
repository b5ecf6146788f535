using UnityEngine;

/// <summary>
/// Fades the grid, corner and face colours of the shared wall grid material toward targets, taking
/// the fade length from the level effect controller.
/// </summary>
public class CyLevelEffectGridUpdater : CyILevelEffectUpdater
{
	// =================================================================================
	// MEMBERS :
	// =================================================================================
	private CyLevelEffectGridData _data;

	private int      _gridId;
	private int      _cornerId;
	private int      _faceId;
	private Material _material;

	private Color _prevGridColor;
	private Color _prevCornerColor;
	private Color _prevFaceColor;
	private Color _targetGridColor;
	private Color _targetCornerColor;
	private Color _targetFaceColor;

	private bool  _wasReset;
	private float _elapsedTime;

	private bool  _isLerpingColor;

	// =================================================================================
	// CONSTRUCTOR :
	// =================================================================================
	public CyLevelEffectGridUpdater(CyLevelEffectGridData data)
	{
		_data = data;

		_gridId = Shader.PropertyToID("_GridColor");
		_cornerId = Shader.PropertyToID("_CornerColor");
		_faceId = Shader.PropertyToID("_FaceColor");
		// Block types 2 to 5 (the four walls) share this material.
		_material = CyMain.GridBlockMaterial;
	}

	// =================================================================================
	// INTERFACE :
	// =================================================================================
	public Color GridColor
	{
		get { return _material.GetColor(_gridId); }
	}

	public Color CornerColor
	{
		get { return _material.GetColor(_cornerId); }
	}

	public Color FaceColor
	{
		get { return _material.GetColor(_faceId); }
	}

	public void OnReset()
	{
		_wasReset = true;
		_isLerpingColor = false;
	}

	public void RequestColorChange(Color gridColor, Color cornerColor, Color faceColor)
	{
		InitLerpColor(gridColor, cornerColor, faceColor);
	}

	public void OnChangeParameters(string levelId, CyPhaseId phaseId)
	{
		if (phaseId == CyPhaseId.PHASE_HYPER)
		{
			CyLevelEffectGridData.HyperDesc hyperDesc = _data.GetHyperDesc(levelId);
			InitLerpColor(hyperDesc.Grid, hyperDesc.Corner, hyperDesc.Face);
		}
		else
		{
			CyLevelEffectGridData.PhaseDesc phaseDesc = _data.GetPhaseDesc(levelId, phaseId);
			InitLerpColor(phaseDesc.Grid, phaseDesc.Corner, phaseDesc.Face);
		}

		// After a reset the target is applied at once, so a new level doesn't fade in from the
		// previous level's colours.
		if (_wasReset)
		{
			_isLerpingColor = false;
			_wasReset = false;

			SetColors(1);
		}
	}

	private void InitLerpColor(Color gridColor, Color cornerColor, Color faceColor)
	{
		// A fade starts from the colours on screen, so a fade cut short carries on from there.
		_prevGridColor = _material.GetColor(_gridId);
		_prevCornerColor = _material.GetColor(_cornerId);
		_prevFaceColor = _material.GetColor(_faceId);

		_targetGridColor = gridColor;
		_targetCornerColor = cornerColor;
		_targetFaceColor = faceColor;

		_isLerpingColor = true;
		_elapsedTime = 0;
	}

	public void OnUpdate()
	{
		if (_isLerpingColor)
		{
			// Read every frame, so a change in lerp time affects fades already running.
			float durationTime = CyMain.LevelEffectController.CurrentColorLerpTime;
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
		_material.SetColor(_gridId, Color.Lerp(_prevGridColor, _targetGridColor, t));
		_material.SetColor(_cornerId, Color.Lerp(_prevCornerColor, _targetCornerColor, t));
		_material.SetColor(_faceId, Color.Lerp(_prevFaceColor, _targetFaceColor, t));
	}
}
