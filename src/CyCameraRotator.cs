/*
 * Times automatic camera rolls to the beat. Each frame Update picks a clock and, while no roll
 * runs, checks whether a beat boundary was crossed. If enough beats have passed, it picks a
 * rotation entry and starts a roll of a multiple of 90 degrees in a random direction. The follow
 * camera spins and calls ClampRotationAmount, which ends the roll once its degrees are used up.
 */
using UnityEngine;

public class CyCameraRotator
{
	CyFollowCamera _camera;
	bool _isRotationActive = false;
	float _remainingRotationAmount = 0.0f;
	float _previousTime = 0.0f;
	/// <summary>
	/// Starts at -1 before any roll, so on beat n the gap counts as n+1 beats.
	/// </summary>
	int _lastBeat = -1;
	float _timeAtLastReset = 0.0f;
	
	public CyLevelFormat.CameraParam CurrentCameraParam
	{
		get;
		set;
	}

	public CyCameraRotator(CyFollowCamera camera)
	{
		_camera = camera;
	}

	
	public void Reset()
	{
		_camera.RotationDegreesPerSecond = 0.0f;
		_isRotationActive = false;
		_previousTime = 0.0f;
		_lastBeat = -1;
		
		// While GAME is paused, time is measured from this BGM time.
		_timeAtLastReset = CyMain.AudioController.BgmElapsedTime;
	}
		
	
	public void Update()
	{
		CyLevelController controller = CyMain.LevelController;
		CyLevelDesc currentLevelDesc = controller.CurrentLevelDesc;
		CyPhaseId currentPhaseId = controller.CurrentPhaseId;
		
		float currentTime;
		// DoPauseUpdate() で使用されているBgmElapsedTimeを使うように修正
		if (CyMain.IsPaused(CyPauseFlag.GAME))
			currentTime = CyMain.AudioController.BgmElapsedTime - _timeAtLastReset;
		else
			currentTime = CyMain.LevelController.ElapsedTime.AsFloat;
				
		DoParameterAdjustmentUpdate(currentLevelDesc, currentPhaseId, _previousTime, currentTime);
		_previousTime = currentTime;
	}
	
	/// <summary>
	/// If this step would reach or pass the degrees left, returns only the remainder with the
	/// step's sign and ends the roll. Example: with 90 left, steps of 40 leave 50, then 10, and the
	/// third step returns 10.
	/// </summary>
	public float ClampRotationAmount(float inRotation)
	{
		float rotationAbs = Mathf.Abs(inRotation);
		if ( _remainingRotationAmount <= rotationAbs  )
		{
			inRotation = _remainingRotationAmount * Mathf.Sign(inRotation);
			_isRotationActive = false;
			_remainingRotationAmount = 0.0f;
			_camera.CurrentRotationMode = CyFollowCamera.RotationMode.NONE;
		}
		else
		{
				_remainingRotationAmount -= rotationAbs;
		}
		
		return inRotation;
	}
	
	private void DoParameterAdjustmentUpdate(
			CyLevelDesc currentLevelDesc, CyPhaseId currentPhaseId,
			float prevTime, float currentTime)
	{
			if (_isRotationActive) return;
			
			CyLevelController levelCtrl = CyMain.LevelController;
			// Example: 120 BPM at scale 1 gives 0.5 s per beat; prevTime 1.2 gives index 3 and
			// nextBeatTime 1.5, so a frame ending at 1.5 or later crosses beat 3.
			float secPerBeat = 60.0f / (levelCtrl.CurrentLevelHeader.BPM * levelCtrl.BpmScaleFactor);
			int currentBeatIntervalIndex = (int)(prevTime / secPerBeat) + 1;
			float nextBeatTime = currentBeatIntervalIndex * secPerBeat;
			
			if (prevTime < nextBeatTime && nextBeatTime <= currentTime)
			{
					int beatInterval = currentBeatIntervalIndex - _lastBeat;
				
					CyLevelFormat.CameraParam.RotationDesc rotDesc
						 = new CyLevelFormat.CameraParam.RotationDesc();
					
					bool hasRotDesc = GetBestRotationDesc(currentTime, ref rotDesc);
					if (hasRotDesc && beatInterval >= rotDesc.rotationIntervalInBeats)
					{
							float rotationInterval = GetRotationInterval(rotDesc);
							StartRotation(currentBeatIntervalIndex, rotDesc.rotationSpeed, rotationInterval);
					}
			}
	}
	
	/// <summary>
	/// Returns the last array entry whose startTime has passed; it returns false if none has passed
	/// or the array is empty.
	/// </summary>
	private bool GetBestRotationDesc(float currentTime, ref CyLevelFormat.CameraParam.RotationDesc bestRotDesc)
	{
		CyLevelFormat.CameraParam camParam = CurrentCameraParam;
		CyLevelFormat.CameraParam.RotationDesc[] rotations = camParam.rotations;
			
		int numRotations = rotations.Length;
		if (numRotations == 0) return false;
			
		bool ret = false;
		for (int i = 0; i < numRotations; i++)
		{
			CyLevelFormat.CameraParam.RotationDesc rotDesc = rotations[i];
			if (currentTime >= rotDesc.startTime)
			{
				ret = true;
				bestRotDesc = rotDesc;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Tries the chances from last to first, each with a new draw. Entry i wins with 90*(i+2)
	/// degrees, for example 180 for entry 0, and the roll is 90 if every draw fails.
	/// </summary>
	private static float GetRotationInterval(CyLevelFormat.CameraParam.RotationDesc rotDesc)
	{
		int numLargeRotationTries = rotDesc.largeRotationChances.Length;
		if (numLargeRotationTries != 0)
		{
			for (int largeRotationTryIndex = numLargeRotationTries - 1; largeRotationTryIndex >= 0; largeRotationTryIndex--)
			{
				float chance = rotDesc.largeRotationChances[largeRotationTryIndex];
				if (Random.value <= chance)
					return 90.0f * (largeRotationTryIndex + 2);
			}
		}
	
		return 90.0f;	// default: 90 deg
	}
		
	private void StartRotation(int beatIndex, float rotationSpeed, float rotationInterval)
	{
			// 回転方向はランダムに
			_camera.RotationDegreesPerSecond = GetRandomSign() * rotationSpeed;
			
			_remainingRotationAmount = rotationInterval;
			_camera.CurrentRotationMode = CyFollowCamera.RotationMode.AUTO;
			_lastBeat = beatIndex;
			
			_isRotationActive = true;
	}

	/// <summary>
	/// Range with int bounds excludes 2, so each sign is equally likely.
	/// </summary>
	private static float GetRandomSign()
	{
		return Random.Range(0, 2) == 0 ? -1.0f : 1.0f;
	}
}
