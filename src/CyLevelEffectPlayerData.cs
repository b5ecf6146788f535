/*
 * Keeps, for each level id, the player's core colour for the four phases and for hyper, as entered
 * in the inspector. Awake turns each level's four phase fields into a list indexed like CyPhaseId.
 * GetPhaseDesc reads that list, and GetHyperDesc reads the hyper field. A level id that matches
 * nothing is logged as an error and answered with null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Uzu;

/// <summary>
/// Per-level core colour of the player for each phase and for hyper, filled in through the
/// inspector.
/// </summary>
public class CyLevelEffectPlayerData : BaseBehaviour
{
	// =============================================================================
	// EXPORT :
	// =============================================================================
	[SerializeField]
	private List<LevelDesc> _levelDescs = new List<LevelDesc>();

	// =============================================================================
	// INTERFACE :
	// =============================================================================
	public PhaseDesc GetPhaseDesc(string levelId, CyPhaseId phaseId)
	{
		// Ordinal string comparison; the earliest matching entry is returned, so a later entry
		// with the same id is ignored.
		for (int i = 0; i < _levelDescs.Count; ++i)
		{
			LevelDesc levelDesc = _levelDescs[i];
			if (levelDesc.LevelId == levelId)
			{
				// Indexing works only after Awake and only for PHASE_1 to PHASE_4; PHASE_4 (3),
				// for example, gives Phase4.
				return levelDesc._phaseDescs[(int)phaseId];
			}
		}

		Debug.LogError("Data for levelId [" + levelId + "] not found.");
		return null;
	}
	
	public HyperDesc GetHyperDesc(string levelId)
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
		return null;
	}
	
	// =============================================================================
	// HELPER :
	// =============================================================================
	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < _levelDescs.Count; ++i)
		{
			LevelDesc levelDesc = _levelDescs[i];
			// Add order maps Phase1 to Phase4 onto indices 0 to 3, so they line up with the
			// CyPhaseId values.
			levelDesc._phaseDescs = new FixedList<PhaseDesc>(4);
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
	public class PhaseDesc
	{
		public Color Core;
	}

	[Serializable]
	public class HyperDesc
	{
		public Color Core;
	}

	[Serializable]
	private class LevelDesc
	{
		public string    LevelId;
		public PhaseDesc Phase1;
		public PhaseDesc Phase2;
		public PhaseDesc Phase3;
		public PhaseDesc Phase4;
		public HyperDesc Hyper;
		
		/// <summary>
		/// Runtime-only; the serializer skips it, and each Awake fills it anew.
		/// </summary>
		[NonSerialized]
		public FixedList<PhaseDesc> _phaseDescs;
	}
}
