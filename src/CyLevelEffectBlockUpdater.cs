/*
 * Fades the two mask colors of the shared solid-block material toward a target pair. Targets come
 * from CyLevelEffectBlockData for a level and phase, or directly from RequestColorChange. Each
 * request starts from the colors the material holds at that moment, so a change that interrupts a
 * fade continues from the midway color. OnUpdate advances the fade over the controller's current
 * lerp time. After OnReset, the next parameter change applies at once instead of fading.
 */
using UnityEngine;

public class CyLevelEffectBlockUpdater : CyILevelEffectUpdater
{
	// =================================================================================
	// MEMBERS :
	// =================================================================================
	private CyLevelEffectBlockData _data;
	
	private int      _maskOneId;
	private int      _maskTwoId;
	private Material _material;

	private Color _prevMaskOneColor;
	private Color _prevMaskTwoColor;
	private Color _targetMaskOneColor;
	private Color _targetMaskTwoColor;
	
	private bool  _wasReset;
	private float _elapsedTime;

	private bool  _isLerpingColor;

	// =================================================================================
	// CONSTRUCTOR :
	// =================================================================================
	public CyLevelEffectBlockUpdater(CyLevelEffectBlockData data)
	{
		_data = data;
		
		// Property ids are looked up once, so each frame's GetColor and SetColor calls avoid
		// string lookups.
		_maskOneId = Shader.PropertyToID("_MaskOneColor");
		_maskTwoId = Shader.PropertyToID("_MaskTwoColor");
		// This is a shared material: every renderer that uses it changes color together.
		_material = CyMain.SolidBlockMaterial;
	}

	// =================================================================================
	// INTERFACE :
	// =================================================================================
	public Color MaskOneColor
	{
		get { return _material.GetColor(_maskOneId); }
	}

	public void OnReset()
	{
		_wasReset = true;
		_isLerpingColor = false;
	}
	
	public void RequestColorChange(Color maskOneColor, Color maskTwoColor)
	{
		InitLerpColor(maskOneColor, maskTwoColor);
	}

	public void OnChangeParameters(string levelId, CyPhaseId phaseId)
	{
		if (phaseId == CyPhaseId.PHASE_HYPER)
		{
			CyLevelEffectBlockData.HyperDesc hyperDesc = _data.GetHyperDesc(levelId);	
			InitLerpColor(hyperDesc.MaskOne, hyperDesc.MaskTwo);
		}
		else
		{
			CyLevelEffectBlockData.PhaseDesc phaseDesc = _data.GetPhaseDesc(levelId, phaseId);
			InitLerpColor(phaseDesc.MaskOne, phaseDesc.MaskTwo);
		}

		if (_wasReset)
		{
			_isLerpingColor = false;
			_wasReset = false;

			// t = 1 writes the targets directly, so a freshly loaded level shows its colors
			// without a fade.
			SetColors(1);
		}
	}

	private void InitLerpColor(Color maskOneColor, Color maskTwoColor)
	{
		_prevMaskOneColor = _material.GetColor(_maskOneId);
		_prevMaskTwoColor = _material.GetColor(_maskTwoId);
		
		_targetMaskOneColor = maskOneColor;
		_targetMaskTwoColor = maskTwoColor;
		
		_isLerpingColor = true;
		_elapsedTime = 0;
	}

	public void OnUpdate()
	{
		if (_isLerpingColor)
		{
			float durationTime = CyMain.LevelEffectController.CurrentColorLerpTime;
			// The duration is reread every frame, so a lerp time changed mid-fade takes effect at
			// once. Example: a 0.5 s duration with 0.2 s frames gives t = 0, 0.4, 0.8 and then 1,
			// after which the fade stops.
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
		Color maskOne = Color.Lerp(_prevMaskOneColor, _targetMaskOneColor, t);
		Color maskTwo = Color.Lerp(_prevMaskTwoColor, _targetMaskTwoColor, t);
		_material.SetColor(_maskOneId, maskOne);
		_material.SetColor(_maskTwoId, maskTwo);
	}
}
