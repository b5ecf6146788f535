/*
 * Each delegate takes one context class. The load and start contexts both carry the level's
 * description and header, the chunk context names a chunk of the block world and its blocks, and
 * the death context carries nothing.
 */
using Uzu;

/// <summary>
/// The events CyLevelController raises, with the data passed to their listeners.
/// </summary>
public static class CyLevelEvent
{
	public delegate void OnLevelChunkLoad(LevelChunkLoadContext context);
	public delegate void OnLevelLoad(LevelLoadContext context);
	public delegate void OnLevelStart(LevelStartContext context);
	public delegate void OnPhaseChange(PhaseChangeContext context);
	public delegate void OnPlayerDeath(PlayerDeathContext context);

	public class LevelChunkLoadContext
	{
		public BlockWorld     BlockWorld;
		public VectorI3       ChunkIndex;
		public BlockContainer Blocks;
	}

	public class LevelLoadContext
	{
		public CyLevelDesc          CurrentLevelDesc;
		public CyLevelFormat.Header CurrentLevelHeader;
	}

	public class LevelStartContext
	{
		public CyLevelDesc          CurrentLevelDesc;
		public CyLevelFormat.Header CurrentLevelHeader;
	}

	public class PhaseChangeContext
	{
		/// <summary>
		/// The phase just entered, which may be PHASE_HYPER.
		/// </summary>
		public CyPhaseId CurrentPhaseId;
	}

	public class PlayerDeathContext
	{
	}
}
