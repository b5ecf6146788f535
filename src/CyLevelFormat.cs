using Uzu;

/// <summary>
/// The data of a level file (version 13), as CyLevelLoader reads it.
/// </summary>
public static class CyLevelFormat
{
	public class Header
	{
		public int version;
		/// <summary>
		/// Capacity of the loader's phase lookup table.
		/// </summary>
		public int phaseCount;
		public int partCount;
		public int BPM;
		public int blocksPerBeat;
		/// <summary>
		/// Beats before the first part begins.
		/// </summary>
		public int openingBeatCount;
		public float lateralSpeedModifier;
		public float forwardSpeedHyperModifier;
		/// <summary>
		/// [0] beats inverted, [1] beats coloured, in hyper.
		/// </summary>
		public int[] hyperColorInversionBeatRatio;
		public float hyperBPMScaleFactor;
		public string bgmClipId;
		public string displayName;
		public int difficulty;
		/// <summary>
		/// Bit 0: parts in fixed order. Bit 1: random 90 degree part rotation. Bit 2: random mirror.
		/// </summary>
		public uint flags;
		public int bgmStartTimeCount;
		public float[] bgmStartTimes;
	}

	public class CameraParam
	{
		public int rotationCount;
		public RotationDesc[] rotations;

		public struct RotationDesc
		{
			public float startTime;
			/// <summary>
			/// Degrees per second.
			/// </summary>
			public float rotationSpeed;
			public int rotationIntervalInBeats;
			/// <summary>
			/// Entry i is the chance of a 90 * (i + 2) degree turn.
			/// </summary>
			public float[] largeRotationChances;
		}
	}

	public class Part
	{
		public int phaseNumber;
		/// <summary>
		/// Length along z, in blocks.
		/// </summary>
		public int length;
		public string fileName;
		public int indexCount;
		/// <summary>
		/// Bit 0: a candidate opening part.
		/// </summary>
		public uint flags;
		/// <summary>
		/// Block positions relative to the part start, sorted by z.
		/// </summary>
		public VectorI3[] indices;
		public BlockType[] blockTypes;
	}
}
