using System;
using UnityEngine;

/// <summary>
/// Per-level wall grid colours (grid lines, corners and faces) for each phase and for hyper.
/// </summary>
public class CyLevelEffectGridData : CyLevelEffectData<CyLevelEffectGridData.PhaseDesc, CyLevelEffectGridData.HyperDesc>
{
	[Serializable]
	public class PhaseDesc
	{
		public Color Grid;
		public Color Corner;
		public Color Face;
	}

	[Serializable]
	public class HyperDesc
	{
		public Color Grid;
		public Color Corner;
		public Color Face;
	}
}
