/*
 * Follows a CySimplePlayer in LateUpdate, after the frame's Updates have moved it. It rolls to
 * match the player's angle, or spins slowly while AutoRotate is on. It eases its XY toward a
 * target built from the level center, while holding a fixed depth behind the player. It also
 * switches an attached field-of-view pulse on and off.
 */
using UnityEngine;
using Uzu;

public class CySimpleCamera : BaseBehaviour
{
    /// <summary>
    /// Per-second rates for the roll Slerp and the XY Lerp.
    /// </summary>
    private const float _rotationSmoothness = 4f;
    private const float _transSmooth = 2f;

    /// <summary>
    /// Depth distance kept behind the player.
    /// </summary>
    private const float _offset = 3f;
    /// <summary>
    /// Blend factors from level center toward the player for the two target terms; at 0 both use
    /// the level center alone.
    /// </summary>
    private const float _latOff = 0;
    private const float _vertOff = 0;

    /// <summary>
    /// Degrees per second while auto-rotating.
    /// </summary>
    private const float _autoRotationSpeed = 5f;

    [SerializeField]
    private CySimplePlayer _player;

    private bool _autoRotate;
    private float _autoRotateDirection;

    private CyFieldOfViewPulse _cachedFovPulse;

    public bool DoImmediatePositionSnap { get; set; }

    /// <summary>
    /// Any set, on or off, resets the roll and picks a fresh random spin direction.
    /// </summary>
    public bool AutoRotate
    {
        get
        {
            return _autoRotate;
        }
        set
        {
            CachedXform.localRotation = Quaternion.identity;
            _autoRotate = value;
            _autoRotateDirection = GetRandomSign();
        }
    }

    public void EnableFOVPulse(float baseFov, float scaleFactor, int timeScale)
    {
        _cachedFovPulse.enabled = true;
        _cachedFovPulse.Initialize(baseFov, scaleFactor, timeScale);
    }

    public void DisableFOVPulse()
    {
        _cachedFovPulse.enabled = false;
        // Restores a fixed field of view of 100 once the pulse stops.
        camera.fieldOfView = 100f;
    }

    private static float GetRandomSign()
    {
        return (Random.Range(0, 2) == 0) ? -1f : 1f;
    }

    private void LateUpdate()
    {
        DoApplyResultUpdate();
    }

    private void DoApplyResultUpdate()
    {
        Vector3 levelCenter = CyMain.LevelController.GetLevelCenterPosition();

        if (AutoRotate)
        {
            float rotateAmount = _autoRotateDirection * _autoRotationSpeed * Time.deltaTime;
            CachedXform.RotateAround(CachedXform.localPosition, Vector3.forward, rotateAmount);
        }
        else
        {
            // Offset by 45 so the start angle 45 gives zero roll.
            float rotation = _player.CurrentAngle - 45.0f;
            CachedXform.localRotation = Quaternion.Slerp(CachedXform.localRotation, Quaternion.Euler(0, 0, rotation),
                _rotationSmoothness * Time.deltaTime);
        }

        Vector3 playerLocalPosition = _player.CachedXform.localPosition;

        // Player-to-center direction in XY, with its perpendicular as the right axis. The target
        // sums the blended points projected on these axes, so with both factors 0 it rebuilds the
        // center's XY. A player on the center normalizes to zero and sends the target to the
        // origin.
        Vector3 viewAxis = levelCenter - playerLocalPosition;
        viewAxis.z = 0;
        viewAxis.Normalize();

        Vector3 vRightAxis = Vector3.Cross(viewAxis, Vector3.forward);

        Vector3 xyTargetCoords = Vector3.zero;
        const float vertScalar = _vertOff;
        Vector3 vTCoords = new Vector3(Mathf.Lerp(levelCenter.x, playerLocalPosition.x, vertScalar),
            Mathf.Lerp(levelCenter.y, playerLocalPosition.y, vertScalar), 0);
        vTCoords = Vector3.Dot(vTCoords, vRightAxis) * vRightAxis;
        xyTargetCoords += vTCoords;

        const float latScalar = _latOff;
        Vector3 lTCoords = new Vector3(Mathf.Lerp(levelCenter.x, playerLocalPosition.x, latScalar),
            Mathf.Lerp(levelCenter.y, playerLocalPosition.y, latScalar), 0);
        lTCoords = Vector3.Dot(lTCoords, viewAxis) * viewAxis;
        xyTargetCoords += lTCoords;

        Vector3 oldPos = CachedXform.localPosition;
        // Moves 2 * deltaTime of the way each frame; a snap request jumps straight there and is
        // cleared after one frame.
        float lerpAmount = Time.deltaTime * _transSmooth;
        if (DoImmediatePositionSnap)
        {
            lerpAmount = 1f;
        }
        CachedXform.localPosition = new Vector3(Mathf.Lerp(oldPos.x, xyTargetCoords.x, lerpAmount),
            Mathf.Lerp(oldPos.y, xyTargetCoords.y, lerpAmount), playerLocalPosition.z - _offset);
        DoImmediatePositionSnap = false;
    }

    protected override void Awake()
    {
        base.Awake();

        // Expects a CyFieldOfViewPulse on the same object; both FOV methods use this cached
        // reference.
        _cachedFovPulse = GetComponent<CyFieldOfViewPulse>();
    }
}
