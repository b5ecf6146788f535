/*
 * Places each credit transform on the iTweenPath attached to the same object, driven by the local
 * player's angle, so the credits move around the path as the player turns. Awake caches the path
 * nodes and runs Update once, so every credit is placed before the first frame. After that, each
 * frame recomputes every position from the offsets.
 */
using System.Collections.Generic;

using UnityEngine;

using Uzu;


public class CyCreditRotator : BaseBehaviour
{
    //-----------------------------------------------
    // Protected/Private methods.
    //-----------------------------------------------

    protected override void Awake()
    {
        base.Awake();

        iTweenPath path = GetComponent<iTweenPath>();
        _pathNodes = path.nodes.ToArray();

        // Initialize credit positions.
        Update();
    }


    private void Update()
    {
        // Get player angle.
        CyPlayer player = CyPlayerMgr.LocalPlayer;
        // Subtracting 45 degrees shifts which credit sits at the path start. Dividing by 360 below
        // maps one full turn of the player onto the whole path.
        float playerAngle = player.CurrentAngle - 45;

        for(int i = 0; i < _creditObjects.Count; i++)
        {
            Transform creditTransform = _creditObjects[i];
            float offset = _offsets[i];
            // Repeat wraps the sum into [0,1). For example, angle 135 gives 90/360 = 0.25, and
            // with offset 0.75 the sum 1.0 wraps to 0.
            float position = Mathf.Repeat(offset + (playerAngle / 360), 1);

            iTween.PutOnPath(creditTransform.gameObject, _pathNodes, position);
        }
    }

    //-----------------------------------------------
    // Private 
    //-----------------------------------------------

    private Vector3[] _pathNodes;
    /// <summary>
    /// Quarter-path spacing keeps the credits evenly apart. Each entry in _creditObjects is read
    /// with the offset at the same index.
    /// </summary>
    private float[] _offsets = new float[] { 0.25f, 0, 0.5f, 0.75f };

    //-----------------------------------------------
    // Private Editor Constants
    //-----------------------------------------------

    [SerializeField]
    private List<Transform> _creditObjects = new List<Transform>();
}
