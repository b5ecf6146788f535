/// <summary>
/// Bits for CyMain.Pause, Unpause and IsPaused. Each names one part of the game that holds still
/// while its bit is set.
/// </summary>
public static class CyPauseFlag
{
	/// <summary>
	/// The game clock.
	/// </summary>
	public const int GAME = 1;
	/// <summary>
	/// Steering and the follow camera.
	/// </summary>
	public const int INPUT = 2;
	/// <summary>
	/// The player's movement.
	/// </summary>
	public const int PLAYER = 4;
	/// <summary>
	/// Beat-driven work done each frame: the scale pulse, hyper colour toggles and the periodic GC.
	/// </summary>
	public const int FRAME = 8;
	public const int MATRIX_RAIN = 16;
	/// <summary>
	/// Colour fades of the level effects.
	/// </summary>
	public const int LEVEL_EFFECT = 32;
}
