using System;
using UnityEngine;
using System.Collections.Generic;
using Uzu;

/// <summary>
/// Per-level colours for each phase and for hyper, filled in through the inspector; the grid, player
/// and pattern data name their colours in their own PhaseDesc and HyperDesc.
/// </summary>
public class CyLevelEffectData<TPhaseDesc, THyperDesc> : BaseBehaviour
{
	// =============================================================================
	// EXPORT :
	// =============================================================================
	[SerializeField]
	private List<LevelDesc> _levelDescs = new List<LevelDesc>();

	// =============================================================================
	// INTERFACE :
	// =============================================================================
	public TPhaseDesc GetPhaseDesc(string levelId, CyPhaseId phaseId)
	{
		for (int i = 0; i < _levelDescs.Count; ++i)
		{
			LevelDesc levelDesc = _levelDescs[i];
			if (levelDesc.LevelId == levelId)
			{
				// PHASE_1 to PHASE_4 only; hyper is read through GetHyperDesc.
				return levelDesc._phaseDescs[(int)phaseId];
			}
		}

		Debug.LogError("Data for levelId [" + levelId + "] not found.");
		return default(TPhaseDesc);
	}

	public THyperDesc GetHyperDesc(string levelId)
	{
		for (int i = 0; i < _levelDescs.Count; ++i)
		{
			LevelDesc levelDesc = _levelDescs[i];
			if (levelDesc.LevelId == levelId)
			{
				return levelDesc.Hyper;
			}
		}

		Debug.LogError("Data for levelId [" + levelId + "] not found.");
		return default(THyperDesc);
	}

	// =============================================================================
	// HELPER :
	// =============================================================================
	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < _levelDescs.Count; ++i)
		{
			// Built in phase order, so each index matches its CyPhaseId.
			LevelDesc levelDesc = _levelDescs[i];
			levelDesc._phaseDescs = new FixedList<TPhaseDesc>(4);
			levelDesc._phaseDescs.Add(levelDesc.Phase1);
			levelDesc._phaseDescs.Add(levelDesc.Phase2);
			levelDesc._phaseDescs.Add(levelDesc.Phase3);
			levelDesc._phaseDescs.Add(levelDesc.Phase4);
		}
	}

	// =============================================================================
	// NESTED TYPE :
	// =============================================================================
	[Serializable]
	private class LevelDesc
	{
		public string     LevelId;
		public TPhaseDesc Phase1;
		public TPhaseDesc Phase2;
		public TPhaseDesc Phase3;
		public TPhaseDesc Phase4;
		public THyperDesc Hyper;

		/// <summary>
		/// Not serialized, so it exists only once Awake has run.
		/// </summary>
		[NonSerialized]
		public FixedList<TPhaseDesc> _phaseDescs;
	}
}
