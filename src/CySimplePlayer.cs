/*
 * Moves a marker around the tube in whole quarter turns. Left or right requests are buffered, and
 * one at a time becomes a 90 degree target. Update turns toward it at 360 degrees per second and
 * snaps once the next step would pass it. Position comes from CyPlayer.AngleToXYPosition, and
 * depth changes only in Reset.
 */
using UnityEngine;
using Uzu;

public class CySimplePlayer : BaseBehaviour
{
    private enum MoveDir
    {
        NONE,
        LEFT,
        RIGHT
    }

    private const float MOVE_ANGLES_PER_SECOND = 360.0f;
    /// <summary>
    /// One pending request; a new one while full replaces it, so the latest press wins.
    /// </summary>
    private const int REQUESTED_MOVE_BUFFER = 1;

    private float _currentAngle;
    private float _desiredAngle;

    private MoveDir _currentMoveDir;
    private FixedList<MoveDir> _requestedMoves = new FixedList<MoveDir>(REQUESTED_MOVE_BUFFER);

    public float CurrentAngle
    {
        get
        {
            return _currentAngle;
        }
    }

    public void Reset()
    {
        Vector3 localPos = CachedXform.localPosition;
        CachedXform.localPosition = new Vector3(localPos.x, localPos.y, CyLevelConstants.START_OFFSET_FROM_WORLD_EDGE);

        // 45 is the middle of the bottom side, matching CyPlayer's start.
        _currentAngle = _desiredAngle = 45f;

        _requestedMoves.Clear();

        _currentMoveDir = MoveDir.NONE;
    }

    public void RequestMoveLeft()
    {
        MoveDir requestedMove = MoveDir.LEFT;
        if (_requestedMoves.Count == _requestedMoves.Capacity)
        {
            int lastMoveIndex = _requestedMoves.Count - 1;
            _requestedMoves[lastMoveIndex] = requestedMove;
        }
        else
        {
            _requestedMoves.Add(requestedMove);
        }
    }

    public void RequestMoveRight()
    {
        MoveDir requestedMove = MoveDir.RIGHT;
        if (_requestedMoves.Count == _requestedMoves.Capacity)
        {
            int lastMoveIndex = _requestedMoves.Count - 1;
            _requestedMoves[lastMoveIndex] = requestedMove;
        }
        else
        {
            _requestedMoves.Add(requestedMove);
        }
    }

    public void Update()
    {
        // A new target is taken only when idle, so a move in progress always completes first.
        if (_currentMoveDir == MoveDir.NONE && _requestedMoves.Count > 0)
        {
            _currentMoveDir = _requestedMoves[0];
            _requestedMoves.RemoveAt(0);

            if (_currentMoveDir == MoveDir.LEFT)
            {
                _desiredAngle -= 90.0f;
            }
            else if (_currentMoveDir == MoveDir.RIGHT)
            {
                _desiredAngle += 90.0f;
            }
        }

        // Wraps at that constant's value, 360, keeping the target in [0, 360).
        _desiredAngle = Mathf.Repeat(_desiredAngle, MOVE_ANGLES_PER_SECOND);
        // Overshoot test: with current 130, target 135 and deltaTime 0.02, the step is 7.2
        // degrees, more than the 5 remaining, so the angle snaps to 135 and the move ends. When
        // idle the target equals the angle, so each frame snaps back onto it.
        float oldAngleDiff = Mathf.Abs(Mathf.DeltaAngle(_currentAngle, _desiredAngle));

        float dir = (_currentMoveDir == MoveDir.LEFT) ? -1.0f : 1.0f;
        float newAngle = _currentAngle + dir * MOVE_ANGLES_PER_SECOND * Time.deltaTime;
        newAngle = Mathf.Repeat(newAngle, MOVE_ANGLES_PER_SECOND);
        float newAngleDiff = Mathf.Abs(Mathf.DeltaAngle(_currentAngle, newAngle));

        if (newAngleDiff > oldAngleDiff)
        {
            _currentMoveDir = MoveDir.NONE;
            _currentAngle = _desiredAngle;
        }
        else
        {
            _currentAngle = newAngle;
        }

        float newX;
        float newY;
        CyPlayer.AngleToXYPosition(_currentAngle, out newX, out newY);
        float newZ = CachedXform.localPosition.z;
        CachedXform.localPosition = new Vector3(newX, newY, newZ);

        // Roll snaps to the side's multiple of 90 and eases in at CyPlayer's rate.
        float rotation = ((int)(_currentAngle / 90.0f)) * 90.0f;
        CachedXform.localRotation = Quaternion.Slerp(CachedXform.localRotation, Quaternion.Euler(0.0f, 0.0f, rotation),
            CyPlayer.ROTATION_SMOOTHNESS * Time.deltaTime);
    }
}
