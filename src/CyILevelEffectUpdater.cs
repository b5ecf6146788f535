/// <summary>
/// One part of the level's look that CyLevelEffectController fades between phases.
/// </summary>
public interface CyILevelEffectUpdater
{
	/// <summary>
	/// Makes the next OnChangeParameters apply its colours at once instead of fading.
	/// </summary>
	void OnReset();

	void OnChangeParameters(string levelId, CyPhaseId phaseId);

	/// <summary>
	/// Called every frame that LEVEL_EFFECT is not paused.
	/// </summary>
	void OnUpdate();
}
