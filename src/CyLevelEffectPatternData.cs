using System;
using UnityEngine;

/// <summary>
/// Per-level colour of the wall pattern for each phase and for hyper.
/// </summary>
public class CyLevelEffectPatternData : CyLevelEffectData<CyLevelEffectPatternData.PhaseDesc, CyLevelEffectPatternData.HyperDesc>
{
	[Serializable]
	public class PhaseDesc
	{
		public Color Pattern;
	}

	[Serializable]
	public class HyperDesc
	{
		public Color Pattern;
	}
}
