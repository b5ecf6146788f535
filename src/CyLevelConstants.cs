/// <summary>
/// Holds the level's fixed sizes, counts and timings as compile-time constants, plus two read-only
/// chunk-count vectors and a property that builds the chunk size from its three axis constants.
/// </summary>
public static class CyLevelConstants
{
	public const float BLOCK_SIZE_IN_METERS_XY = 0.35f;
	public const float BLOCK_SIZE_IN_METERS_Z = 0.5f;
	public const int BLOCK_INDEX_COUNT_AROUND = 44; // 36 + 8 for cooridor expansion
	public const int BLOCK_INDEX_COUNT_PER_FACE = 11;
	public const int BLOCK_COUNT_AROUND = 36;
	public const int BLOCK_COUNT_PER_FACE = 10;
	
	public const int CHUNK_SIZE_IN_BLOCKS_X = 12;
	public const int CHUNK_SIZE_IN_BLOCKS_Y = 12;
	public const int CHUNK_SIZE_IN_BLOCKS_Z = 3;
    /// <summary>
    /// Ten chunks are kept along Z and one along X and Y; the menu variant below keeps six.
    /// </summary>
    public readonly static Uzu.VectorI3 LOADED_CHUNK_COUNT = new Uzu.VectorI3(1, 1, 10);
    public readonly static Uzu.VectorI3 LOADED_CHUNK_COUNT_MENU = new Uzu.VectorI3(1, 1, 6);
    /// <summary>
    /// Builds a new 12 by 12 by 3 vector on every read from the three int constants above.
    /// </summary>
    public static Uzu.VectorI3 CHUNK_SIZE_IN_BLOCKS { get { return new Uzu.VectorI3(CHUNK_SIZE_IN_BLOCKS_X, CHUNK_SIZE_IN_BLOCKS_Y, CHUNK_SIZE_IN_BLOCKS_Z); } }
	public const int MAX_CHUNK_REBUILD_COUNT_PER_FRAME = 0;
	
	public const int DYNAMIC_BLOCK_MAX_COUNT = 100;

	public const int DYNAMIC_BLOCK_TRIGGER_DISTANCE_IN_BEATS = 1;
	public const float DYNAMIC_BLOCK_ANIMATION_DURATION = 0.20f;
	public const float LEVEL_RESTART_TIME_ON_PLAYER_DEATH = .5f;
	public const float LEVEL_RESTART_TIME_ON_PLAYER_DEATH_WITH_FACECAM = 1.5f;
	
	public const float CLEAR_TIME_IN_SECONDS = 60.0f;
	/// <summary>
	/// 60 seconds times 100 gives 6000.
	/// </summary>
	public const int CLEAR_TIME_IN_CENTI_SECONDS = (int)(CLEAR_TIME_IN_SECONDS * 100.0f);
	public const float PHASE_INTERVAL_IN_SECONDS = 15.0f;
	
	public const int START_OFFSET_FROM_WORLD_EDGE_IN_BLOCKS = 10;
	/// <summary>
	/// The 2.0 divisor forces float division, so 10 blocks give 5.0.
	/// </summary>
	public const float START_OFFSET_FROM_WORLD_EDGE = START_OFFSET_FROM_WORLD_EDGE_IN_BLOCKS / 2.0f;
	
	public const float PHASE_COLOR_CHANGE_LERP_TIME = 0.5f;
	/// <summary>
	/// Half the phase lerp time: 0.5 gives 0.25 seconds.
	/// </summary>
	public const float HYPER_COLOR_CHANGE_LERP_TIME = PHASE_COLOR_CHANGE_LERP_TIME / 2;
}
