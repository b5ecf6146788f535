/// <summary>
/// The phases of a level. A phase lasts 15 s of game time, so the value times 15 is its start time;
/// PHASE_HYPER starts at 60 s and counts as a clear.
/// </summary>
public enum CyPhaseId
{
	PHASE_1 = 0,
	PHASE_2 = 1,
	PHASE_3 = 2,
	PHASE_4 = 3,
	PHASE_HYPER = 4,
}
