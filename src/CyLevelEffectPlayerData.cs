using System;
using UnityEngine;

/// <summary>
/// Per-level core colour of the player for each phase and for hyper.
/// </summary>
public class CyLevelEffectPlayerData : CyLevelEffectData<CyLevelEffectPlayerData.PhaseDesc, CyLevelEffectPlayerData.HyperDesc>
{
	[Serializable]
	public class PhaseDesc
	{
		public Color Core;
	}

	[Serializable]
	public class HyperDesc
	{
		public Color Core;
	}
}
