/*
 * Moves and turns the level camera after the other updates. Each LateUpdate runs the rotator, then
 * either spins the camera by the rotator's clamped step or eases its roll toward the player's
 * angle. It eases x and y toward a point blended between the level center and the target, keeps a
 * fixed z distance behind the target, and eases the field of view over half a second. Level events
 * hand parameters to the rotator, force a snap on start and switch per-phase presets.
 */
using UnityEngine;

using Uzu;

public class CyFollowCamera : BaseBehaviour
{
	#region Private Fields
	const float FOV_CHANGE_TIME = 0.5f;

	[SerializeField]
	private Transform _target;
	
	[SerializeField]
	private float _followOffset = 4.0f;

	[SerializeField]
	private float _verticalOffsetBlend = 0.4f;
	
	[SerializeField]
	private float _lateralOffsetBlend = 0.2f;
	
	[SerializeField]
	private float _rotationSmoothness = 0.75f;

	[SerializeField]
	private float _translateSmoothness = 8.0f;
	
	/// <summary>
	/// When true, the next interpolation update jumps to its position and field of view at once;
	/// that update clears the flag at its end.
	/// </summary>
	private bool _doImmediateSnap;

	private RotationMode _currentRotationMode;
	
	private float _rotationDegreesPerSecond;
	
	private float _prevFieldOfView;
	private float _desiredFieldOfView;
	private float _fieldOfViewElapsedTime;
	private bool _isLerpingFoV;

	private Camera _cachedCamera;
	
	private CyCameraRotator _cameraRotator;
	
	#endregion
	
	#region Public Members
	
	public float VerticalOffsetBlend
	{
		get { return _verticalOffsetBlend; }
		set { _verticalOffsetBlend = value; }
	}
	
	public float LateralOffsetBlend
	{
		get { return _lateralOffsetBlend; }
		set { _lateralOffsetBlend = value; }
	}
	
	public float FollowOffset
	{
		get { return _followOffset; }
		set { _followOffset = value; }
	}

	public float RotationDegreesPerSecond
	{
		get { return _rotationDegreesPerSecond; }
		set { _rotationDegreesPerSecond = value; }
	}
	
	public RotationMode CurrentRotationMode
	{
		get { return _currentRotationMode; }
		set { _currentRotationMode = value; }
	}
	
	#endregion
	
	#region Unity callbacks
	
	protected override void Awake()
	{
		base.Awake();

		_cachedCamera = camera;

		_cameraRotator = new CyCameraRotator(this);
	
		CyMain.LevelController.OnLevelLoad += OnLevelLoad;
		CyMain.LevelController.OnLevelStart += OnLevelStart;
		CyMain.LevelController.OnPhaseChange += OnPhaseChange;
	}

	private void OnDestroy()
	{
		// Unsubscribes only while CyMain.Instance exists.
		if (CyMain.Instance != null)
		{
			CyMain.LevelController.OnLevelLoad -= OnLevelLoad;
			CyMain.LevelController.OnLevelStart -= OnLevelStart;
			CyMain.LevelController.OnPhaseChange -= OnPhaseChange;
		}
	}
	
	private void OnLevelLoad(CyLevelEvent.LevelLoadContext context)
	{
		_cameraRotator.CurrentCameraParam = CyMain.LevelController.CurrentLevelCameraParam;

		// Behind the player's start at once: the level controller places the chunk window from here
		// before the next LateUpdate.
		Vector3 pos = CachedXform.localPosition;
		CachedXform.localPosition = new Vector3(pos.x, pos.y, _target.localPosition.z - _followOffset);
	}
	
	private void OnLevelStart(CyLevelEvent.LevelStartContext context)
	{
		_doImmediateSnap = true;
		_cameraRotator.Reset();
		
		CachedXform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// While INPUT pause is set, nothing moves, including the rotator's beat clock.
	/// </summary>
	private void LateUpdate()
	{
		// クリア中の表現を変更
		if (CyMain.IsPaused(CyPauseFlag.INPUT))
			return;

		_cameraRotator.Update();
		DoInterpolationUpdate();
	}
	#endregion

	#region Update functions
	
	private void DoInterpolationUpdate()
	{
		Vector3 levelCenterPos = CyMain.LevelController.GetLevelCenterPosition();
	
		if (_currentRotationMode == RotationMode.AUTO)
		{
			float angle = _rotationDegreesPerSecond * Time.deltaTime;
			angle = _cameraRotator.ClampRotationAmount(angle);
			
			// Rotates around the camera's own position, so only the roll about the view axis
			// changes.
			CachedXform.RotateAround(CachedXform.localPosition, Vector3.forward, angle);
		}
		else if (_currentRotationMode == RotationMode.FOLLOW)
		{
			float playerAngle = CyPlayerMgr.LocalPlayer.CurrentAngle;
			
			// The target roll is the player angle minus 45 degrees; Slerp with t =
			// smoothness*deltaTime closes a fraction of the gap each frame.
			float angle = playerAngle - 45.0f;
			CachedXform.localRotation =
				Quaternion.Slerp(CachedXform.localRotation,
				                 Quaternion.Euler(0.0f, 0.0f, angle),
				                 _rotationSmoothness * Time.deltaTime);
		}
	
		Vector3 currentPosition = _target.localPosition;
		Vector3 toCenter = levelCenterPos - currentPosition;
		toCenter.z = 0.0f;
		// If the target sits exactly on the center, Normalize yields a zero vector and the
		// destination becomes the origin.
		toCenter.Normalize();
			
		// Example: with the center at the origin and the target at (4,0), toCenter is (-1,0) and
		// lateralDir is (0,1). Vertical blend 0.4 gives a vertical part of (1.6,0) and the lateral
		// part is 0, so the destination is (1.6,0). A blend of 0 pins that axis to the center and
		// 1 follows the target.
		Vector3 lateralDir = Vector3.Cross(toCenter, Vector3.forward);
		
		// calc dest position.
		Vector3 destPosition = Vector3.zero;

		// horizontal movement
		Vector3 horizontalPos = new Vector3(
				Mathf.Lerp(levelCenterPos.x, currentPosition.x, _lateralOffsetBlend),
				Mathf.Lerp(levelCenterPos.y, currentPosition.y, _lateralOffsetBlend),
				0.0f);
		
		horizontalPos = Vector3.Dot(horizontalPos, lateralDir) * lateralDir;
		destPosition += horizontalPos;
		
		// vertical movement
		Vector3 verticalPos = new Vector3(
				Mathf.Lerp(levelCenterPos.x, currentPosition.x, _verticalOffsetBlend),
				Mathf.Lerp(levelCenterPos.y, currentPosition.y, _verticalOffsetBlend),
				0.0f);
		
		verticalPos = Vector3.Dot(verticalPos, toCenter) * toCenter;
		destPosition += verticalPos;
		
		Vector3 original = CachedXform.localPosition;
		float interpolation;
		// With smoothness 8 at 60 frames per second, the camera closes about 13% of the gap each
		// frame.
		if (_doImmediateSnap)
			interpolation = 1.0f;
		else
			interpolation = Time.deltaTime * _translateSmoothness;
		
		// Only x and y are eased; z is set directly.
		CachedXform.localPosition =
				new Vector3(
						Mathf.Lerp(original.x, destPosition.x, interpolation),
						Mathf.Lerp(original.y, destPosition.y, interpolation),	
						currentPosition.z - _followOffset);
		
		if (_isLerpingFoV)
		{
			if (_doImmediateSnap)
			{
				_cachedCamera.fieldOfView = _desiredFieldOfView;
				_isLerpingFoV = false;
			}
			else
			{
				// Elapsed time is advanced after sampling, so the first frame uses t=0 and the
				// lerp ends on the frame after 0.5 s is reached.
				float t = Mathf.Clamp01(_fieldOfViewElapsedTime / FOV_CHANGE_TIME);
				float fov = Mathf.Lerp(_prevFieldOfView, _desiredFieldOfView, t);
				_cachedCamera.fieldOfView = fov;
				
				if (_fieldOfViewElapsedTime >= FOV_CHANGE_TIME)
					_isLerpingFoV = false;
				else
					_fieldOfViewElapsedTime += Time.deltaTime;
			}
		}

		_doImmediateSnap = false;
	}
	
	/// <summary>
	/// The credits level reuses the phase 1 preset. Later phases pull the camera back and widen the
	/// view while lowering both blends, so PHASE_HYPER sits on the center. An unmatched phase keeps
	/// the old values but still restarts the lerp.
	/// </summary>
	private void OnPhaseChange(CyLevelEvent.PhaseChangeContext context)
	{
		if (context.CurrentPhaseId == CyPhaseId.PHASE_1 ||
				CyMain.LevelController.CurrentLevelDesc.Id == CyLevels.CREDITS.Id)
		{
			_followOffset = 2.0f;
			_desiredFieldOfView = 120.0f;
			_verticalOffsetBlend = 0.55f;
			_lateralOffsetBlend = 0.80f;
		}
		else if (context.CurrentPhaseId == CyPhaseId.PHASE_2)
		{
			_followOffset = 2.1f;
			_desiredFieldOfView = 122.0f;
			_verticalOffsetBlend = 0.45f;
			_lateralOffsetBlend = 0.70f;
		}
		else if (context.CurrentPhaseId == CyPhaseId.PHASE_3)
		{
			_followOffset = 2.2f;
			_desiredFieldOfView = 124.0f;
			_verticalOffsetBlend = 0.30f;
			_lateralOffsetBlend = 0.50f;
		}
		else if (context.CurrentPhaseId == CyPhaseId.PHASE_4)
		{
			_followOffset = 2.3f;
			_desiredFieldOfView = 126.0f;
			_verticalOffsetBlend = 0.15f;
			_lateralOffsetBlend = 0.25f;
		}
		else if (context.CurrentPhaseId == CyPhaseId.PHASE_HYPER)
		{
			_followOffset = 2.3f;
			_desiredFieldOfView = 128.0f;
			_verticalOffsetBlend = 0.0f;
			_lateralOffsetBlend = 0.0f;
		}
		
		// Starting from the current field of view keeps a change made mid-lerp continuous.
		_isLerpingFoV = true;
		_fieldOfViewElapsedTime = 0.0f;
		_prevFieldOfView = _cachedCamera.fieldOfView;
	}
	
	#endregion
	
	public enum RotationMode
	{
			AUTO,		// 自動回転
			FOLLOW,		// 自機の位置に合わせる
			NONE		// 回転しない
	}
}
