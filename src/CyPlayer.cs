/*
 * Drives the runner along the level's square tube. Its position is an angle from 0 to 360, which
 * maps onto the four inner sides of the block world, plus a depth that advances each frame. Reset
 * derives speeds from the level header and returns the player to the start. Each unpaused Update
 * then reads horizontal input, moves angle and depth, sweeps that step against the block world,
 * and rolls the model toward the current side. A head-on hit on a solid block kills the player and
 * scatters two debris bursts, while a side hit only cancels the lateral step; the hyper phase
 * switches depth to velocity-driven movement with a speed ramp.
 */
using UnityEngine;
using Uzu;

public class CyPlayer : BaseBehaviour
{
    /// <summary>
    /// Starting angle; 45 maps to the middle of the bottom side in AngleToXYPosition.
    /// </summary>
    private const float START_ANGLE = 45f;
    private const float ANGLE_0 = 0f;
    private const float ANGLE_90 = 90f;
    private const float ANGLE_180 = 180f;
    private const float ANGLE_270 = 270f;
    private const float ANGLE_360 = 360f;
    /// <summary>
    /// Piece count for each of the two death bursts, and also the block limit of this player's own
    /// spawner.
    /// </summary>
    private const int BLOCK_COUNT_ON_DEATH = 25;
    /// <summary>
    /// Seconds over which forward speed ramps from base to hyper speed once the hyper phase begins.
    /// </summary>
    private const float FORWARD_SPEED_LERP_TIME = 10f;

    /// <summary>
    /// Fraction-per-second rate for the Slerp toward the target roll; public so CySimplePlayer
    /// turns at the same rate.
    /// </summary>
    public const float ROTATION_SMOOTHNESS = 20f;

    /// <summary>
    /// Extra roll while steering with the default model; the custom model uses the smaller value
    /// below.
    /// </summary>
    private const float INPUT_DRIFT_ROTATION_ANGLE = 45f;
    private const float INPUT_DRIFT_ROTATION_ANGLE_CUSTOM = 20f;

    /// <summary>
    /// MOVE_WITH_BPM places depth from the music clock, while MOVE_WITH_VELOCITY adds speed times
    /// deltaTime each frame.
    /// </summary>
    private enum ForwardMoveMode
    {
        MOVE_WITH_BPM,
        MOVE_WITH_VELOCITY
    }

    /// <summary>
    /// Side of the tube for an angle, one per 90 degree quarter starting at 0; see AngleToFace.
    /// </summary>
    public enum Face
    {
        Bottom,
        Right,
        Top,
        Left
    }

    private Transform _customModelRoot;
    private Transform _defaultModelRoot;
    private bool _isDead;
    private float _baseForwardMoveSpeed;
    private float _lateralMoveSpeedInDegrees;
    /// <summary>
    /// Degrees, kept in [0, 360) after each update; _prevAngle holds the value from before this
    /// frame's input so a blocked step can be undone.
    /// </summary>
    private float _currentAngle;
    private float _prevAngle;
    private float _forwardMoveSpeedHyperModifier;
    private bool _isLerpingForwardMoveSpeed;
    private ForwardMoveMode _forwardMoveMode;
    private DynamicBlockSpawner _dynamicBlockSpawner;

    [SerializeField]
    private Material _deathBlockMaterial;

    [SerializeField]
    private GameObject _playerModelRoot;

    [SerializeField]
    private GameObject _trailEffect;

    /// <summary>
    /// Set by Reset so the first movement after it places the player without sweeping for
    /// collisions, then cleared by that same frame.
    /// </summary>
    private bool _skipCollisionNextFrame;

    /// <summary>
    /// Call before each run: it clears death, restores the start angle and music-timed movement,
    /// drops any ramp in progress, recomputes speeds from the header and puts depth back at the
    /// start offset.
    /// </summary>
    public void Reset(CyLevelFormat.Header levelHeader)
    {
        _skipCollisionNextFrame = true;
        _isDead = false;
        _currentAngle = START_ANGLE;
        _forwardMoveMode = ForwardMoveMode.MOVE_WITH_BPM;
        _isLerpingForwardMoveSpeed = false;
        SetSpeed(levelHeader);

        // Back to the start, as CySimplePlayer.Reset does: the camera follows this position, and the
        // chunk window follows the camera, before the next movement update.
        Vector3 localPos = CachedXform.localPosition;
        CachedXform.localPosition = new Vector3(localPos.x, localPos.y, CyLevelConstants.START_OFFSET_FROM_WORLD_EDGE);
    }

    public float CurrentAngle
    {
        get
        {
            return _currentAngle;
        }
    }

    public void DEBUG_ForceVelocityMovement()
    {
        _forwardMoveMode = ForwardMoveMode.MOVE_WITH_VELOCITY;
    }

    public void DEBUG_Kill()
    {
        DoDeath();
    }

    /// <summary>
    /// Inward direction for the current side, by quarter: below 90 up, below 180 left, below 270
    /// down, otherwise right. Angle 45 gives up, angle 200 gives down.
    /// </summary>
    public Vector3 UpVector
    {
        get
        {
            if (_currentAngle < ANGLE_90)
            {
                return Vector3.up;
            }
            else if (_currentAngle < ANGLE_180)
            {
                return Vector3.left;
            }
            else if (_currentAngle < ANGLE_270)
            {
                return Vector3.down;
            }
            else
            {
                return Vector3.right;
            }
        }
    }

    /// <summary>
    /// Uses the same quarter boundaries as UpVector and expects [0, 360): anything at or above 270
    /// counts as Left, and a negative angle counts as Bottom.
    /// </summary>
    public static Face AngleToFace(float angle)
    {
        if (angle < ANGLE_90)
        {
            return Face.Bottom;
        }
        else if (angle < ANGLE_180)
        {
            return Face.Right;
        }
        else if (angle < ANGLE_270)
        {
            return Face.Top;
        }
        else
        {
            return Face.Left;
        }
    }

    public void ChangeToDefaultModel()
    {
        _defaultModelRoot.gameObject.SetActive(true);
        _customModelRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reparents the given object under the custom root with identity local transform, so it sits
    /// exactly at the model's origin; IsUsingCustomModel then reports true.
    /// </summary>
    public void ChangeToCustomModel(GameObject customGO)
    {
        _defaultModelRoot.gameObject.SetActive(false);
        _customModelRoot.gameObject.SetActive(true);

        Transform goXform = customGO.transform;
        goXform.parent = _customModelRoot;
        goXform.localScale = Vector3.one;
        goXform.localPosition = Vector3.zero;
        goXform.localRotation = Quaternion.identity;
    }

    public bool IsUsingCustomModel
    {
        get
        {
            return _customModelRoot.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Registers with CyPlayerMgr, which needs its instance already set, listens for phase changes,
    /// and builds a private spawner for the player's own death burst with the death material. Both
    /// model roots are found by child name under the model root.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        CyPlayerMgr.RegisterPlayer(this);
        CyMain.LevelController.OnPhaseChange += OnPhaseChange;

        GameObject go = new GameObject("PlayerDynamicBlockSpawner", typeof(DynamicBlockSpawner));
        _dynamicBlockSpawner = go.GetComponent<DynamicBlockSpawner>();
        var config = new DynamicBlockSpawnerConfig();
        config.Material = _deathBlockMaterial;
        config.MaxBlockCount = BLOCK_COUNT_ON_DEATH;
        _dynamicBlockSpawner.Initialize(config);

        Transform modelRootXform = _playerModelRoot.transform;
        _customModelRoot = modelRootXform.FindChild("CustomModel");
        _defaultModelRoot = modelRootXform.FindChild("DefaultModel");
    }

    /// <summary>
    /// The phase-change unsubscribe is skipped when CyMain.Instance is null.
    /// </summary>
    private void OnDestroy()
    {
        CyPlayerMgr.UnregisterPlayer(this);
        if (CyMain.Instance != null)
        {
            CyMain.LevelController.OnPhaseChange -= OnPhaseChange;
        }
    }

    /// <summary>
    /// While the player pause flag is set nothing moves; velocity mode does not catch up
    /// afterwards, since each step uses that frame's deltaTime.
    /// </summary>
    private void Update()
    {
        if (CyMain.IsPaused(CyPauseFlag.PLAYER))
        {
            return;
        }

        DoMovement();
    }

    public void SetModelVisibility(bool isVisible)
    {
        _playerModelRoot.SetActive(isVisible);
    }

    public void SetTrailEffectVisibility(bool isVisible)
    {
        _trailEffect.SetActive(isVisible);
    }

    /// <summary>
    /// Derives forward speed in units per second and lateral speed in degrees per second. With BPM
    /// 120, blocksPerBeat 2 and blocks 1 unit deep, a beat lasts 0.5 s, so forward speed is 2 / 0.5
    /// = 4. The time to cover one beat's depth equals the beat length again, so lateral speed
    /// reduces to 180 / 0.5 * lateralSpeedModifier, which is 360 degrees per second at modifier 1,
    /// whatever the block width or count around.
    /// </summary>
    private void SetSpeed(CyLevelFormat.Header levelHeader)
    {
        BlockWorld blockWorld = CyMain.LevelController.BlockWorld;
        Vector3 blockWorldBlockSize = blockWorld.Config.BlockSize;

        // A BPM of zero makes this infinite, which through the divisions below yields zero forward
        // and zero lateral speed.
        float secondsPerBeat = 60.0f / levelHeader.BPM;
        float linearSpeedInUnitsPerSec = levelHeader.blocksPerBeat * blockWorldBlockSize.z;
        float blocksPerSec = linearSpeedInUnitsPerSec / secondsPerBeat;

        _baseForwardMoveSpeed = blocksPerSec;

        float circleCircumferenceInUnits = CyLevelConstants.BLOCK_COUNT_AROUND * blockWorldBlockSize.x;
        float circleRadiusInUnits = circleCircumferenceInUnits * 0.5f;

        float timeToCoverDepthAtInitialSpeedSeconds =
            levelHeader.blocksPerBeat * blockWorldBlockSize.z / _baseForwardMoveSpeed;

        float circleRadiusSpeedInUnitsPerSec =
            circleRadiusInUnits / timeToCoverDepthAtInitialSpeedSeconds * levelHeader.lateralSpeedModifier;

        _lateralMoveSpeedInDegrees = ANGLE_360 / circleCircumferenceInUnits * circleRadiusSpeedInUnitsPerSec;

        // Multiplier on base speed once the hyper phase is reached.
        _forwardMoveSpeedHyperModifier = levelHeader.forwardSpeedHyperModifier;
    }

    /// <summary>
    /// Per frame: steer the angle, take XY from it and depth from the current mode, then sweep from
    /// the old position to the new one. A rejected sweep restores the previous angle and keeps only
    /// the depth advance.
    /// </summary>
    private void UpdatePlayerPosition()
    {
        _prevAngle = _currentAngle;

        float hAxis = CyMain.GameInput.HAxis;
        // Only the sign of the axis is used, so any nonzero input steers at full lateral speed.
        if (!Mathf.Approximately(hAxis, 0.0f))
        {
            float speedDir = Mathf.Sign(hAxis);
            _currentAngle += speedDir * _lateralMoveSpeedInDegrees * Time.deltaTime;
        }
        
        // Wraps into [0, 360) so the quarter tests elsewhere hold: 358 plus 5 becomes 3, and -2
        // becomes 358.
        _currentAngle = Mathf.Repeat(_currentAngle, ANGLE_360);

        Vector3 oldPos = CachedXform.localPosition;
        Vector3 newPos;

        float newX;
        float newY;
        AngleToXYPosition(_currentAngle, out newX, out newY);

        float newZ;
        // Depth is computed from the music's elapsed time rather than accumulated, so it stays
        // locked to the audio across uneven frames: at 4 units per second, 10 s of music puts the
        // player 40 units past the start offset.
        if (_forwardMoveMode == ForwardMoveMode.MOVE_WITH_BPM)
        {
            float bgmElapsedTimeInSeconds = CyMain.AudioController.BgmElapsedTime;
            newZ = CyLevelConstants.START_OFFSET_FROM_WORLD_EDGE + bgmElapsedTimeInSeconds * _baseForwardMoveSpeed;
        }
        else
        {
            CyLevelController levelController = CyMain.LevelController;
            if (levelController.CurrentPhaseId == CyPhaseId.PHASE_HYPER)
            {
                float targetForwardMoveSpeed = _baseForwardMoveSpeed * _forwardMoveSpeedHyperModifier;
                float forwardSpeed;

                // Ramp time counts from CLEAR_TIME_IN_SECONDS on the level clock, and Clamp01
                // keeps base speed before that. With base 4 and modifier 2, 5 s in gives Lerp(4,
                // 8, 0.5) = 6; at 10 s the flag clears and the full 8 is used from then on.
                if (_isLerpingForwardMoveSpeed)
                {
                    float elapsedTimeSinceHyper = levelController.ElapsedTime.AsFloat - CyLevelConstants.CLEAR_TIME_IN_SECONDS;
                    float normalizedTime = Mathf.Clamp01(elapsedTimeSinceHyper / FORWARD_SPEED_LERP_TIME);
                    forwardSpeed = Mathf.Lerp(_baseForwardMoveSpeed, targetForwardMoveSpeed, normalizedTime);

                    if (elapsedTimeSinceHyper >= FORWARD_SPEED_LERP_TIME)
                    {
                        _isLerpingForwardMoveSpeed = false;
                    }
                }
                else
                {
                    forwardSpeed = targetForwardMoveSpeed;
                }

                newZ = oldPos.z + forwardSpeed * Time.deltaTime;
            }
            else
            {
                // Velocity mode outside the hyper phase moves at plain base speed.
                newZ = oldPos.z + _baseForwardMoveSpeed * Time.deltaTime;
            }
        }

        newPos = new Vector3(newX, newY, newZ);

        //  handle collision

        bool isPositionValid = true;
        if (_skipCollisionNextFrame)
        {
            _skipCollisionNextFrame = false;
        }
        else
        {
            isPositionValid = DoCollision(oldPos, newPos);
        }

        if (isPositionValid)
        {
            CachedXform.position = newPos;
        }
        else
        {
            // Blocked by a side: the angle reverts, XY stays where it was, and only depth
            // advances, so the player slides along the wall.
            _currentAngle = _prevAngle;

            newPos = new Vector3(CachedXform.localPosition.x, CachedXform.localPosition.y, newPos.z);
            CachedXform.position = newPos;
        }
    }

    /// <summary>
    /// Target roll is the side's multiple of 90 (angle 135 gives 90), tilted by the drift while
    /// steering: a negative axis adds it, a positive one subtracts it. The Slerp covers 20 *
    /// deltaTime of the remaining turn each frame, so the roll eases in.
    /// </summary>
    private void UpdatePlayerRotation()
    {
        float rotation = ((int)(CurrentAngle / ANGLE_90)) * ANGLE_90;

        //	change rotation a bit when moving horizontally

        float rotationDrift = _defaultModelRoot.gameObject.activeSelf ? INPUT_DRIFT_ROTATION_ANGLE : INPUT_DRIFT_ROTATION_ANGLE_CUSTOM;

        float hAxis = CyMain.GameInput.HAxis;
        if (!Mathf.Approximately(hAxis, 0.0f))
        {
            if (hAxis < 0.0f)
            {
                rotation += rotationDrift;
            }
            else
            {
                rotation -= rotationDrift;
            }
        }

        CachedXform.localRotation = Quaternion.Slerp(CachedXform.localRotation, Quaternion.Euler(0.0f, 0.0f, rotation),
            ROTATION_SMOOTHNESS * Time.deltaTime);
    }

    /// <summary>
    /// Maps an angle to XY on the inner square, relative to the block world's position. Each
    /// quarter walks one side linearly: 0 to 90 along the bottom left to right, then up the right
    /// side, back along the top, and down the left side.
    /// </summary>
    public static void AngleToXYPosition(float angle, out float x, out float y)
    {
        BlockWorld blockWorld = CyMain.LevelController.BlockWorld;

        //	compute horizontal center and size

        float centerX = blockWorld.CachedXform.position.x;
        float blockWidth = blockWorld.Config.BlockSize.x;
        float blockWidthHalf = blockWidth * 0.5f;
        // The ends of each side lie 1.5 and 10.5 block widths from the world's position; the
        // vertical ends are placed the same way.
        float leftPosX = centerX + blockWidth + blockWidthHalf;
        float rightPosX = centerX + (blockWidth * 11f) - blockWidthHalf;

        //	compute vertical center and size

        float centerY = blockWorld.CachedXform.position.y;
        float blockHeight = blockWorld.Config.BlockSize.y;
        float blockHeightHalf = blockHeight * 0.5f;
        float bottomPosY = centerY + blockHeight + blockHeightHalf;
        float topPosY = centerY + (blockHeight * 11f) - blockHeightHalf;

        //	compute the player position

        if (angle < ANGLE_90)
        {
            // Angle 45 gives x halfway between the ends, 6 block widths from the world's x, on the
            // bottom row.
            x = Mathf.Lerp(leftPosX, rightPosX, angle / ANGLE_90);
            y = bottomPosY;
        }
        else if (angle < ANGLE_180)
        {
            x = rightPosX;
            y = Mathf.Lerp(bottomPosY, topPosY, (angle - ANGLE_90) / ANGLE_90);
        }
        else if (angle < ANGLE_270)
        {
            x = Mathf.Lerp(rightPosX, leftPosX, (angle - ANGLE_180) / ANGLE_90);
            y = topPosY;
        }
        else
        {
            x = leftPosX;
            y = Mathf.Lerp(topPosY, bottomPosY, (angle - ANGLE_270) / ANGLE_90);
        }
    }

    /// <summary>
    /// After death nothing moves until Reset clears the flag; position updates before rotation so
    /// the roll uses this frame's angle.
    /// </summary>
    private void DoMovement()
    {
        if (_isDead)
        {
            return;
        }

        UpdatePlayerPosition();
        UpdatePlayerRotation();
    }

    /// <summary>
    /// Returns false only for a solid hit whose normal is off the depth axis, that is, a side hit.
    /// A front or back hit kills the player yet returns true, so the position still advances;
    /// non-solid hits and no hit also return true.
    /// </summary>
    private bool DoCollision(Vector3 fromPos, Vector3 toPos)
    {
        BlockWorld blockWorld = CyMain.LevelController.BlockWorld;

        BlockWorld.CollisionResult result;
        if (blockWorld.CheckCollision(fromPos, toPos, out result))
        {
            BlockType blockType = blockWorld.GetBlockType(result.BlockWorldIndex);
            if (blockType == BlockType.SOLID) // player collided with a wall
            {
                if (result.Normal != Vector3.back && result.Normal != Vector3.forward)
                {
                    return false; // collided with the side
                }

                DoDeath();

                Vector3 collisionPos = result.Position;

                // Debris lasts 80% of the restart delay, e.g. 1.6 s for a 2 s delay.
                float deathBlockDuration = CyMain.LevelController.GetLevelRestartTimeOnDeath() * 0.8f;

                //	spawn death blocks

                const float MIN_RANDOM = 0.25f;
                const float MAX_RANDOM = 1.25f;

                Vector3 deathBlockSize = blockWorld.Config.BlockSize * 0.3f;

                // The struck block is emptied so its debris appears in its place.
                blockWorld.SetBlockType(result.BlockWorldIndex, BlockType.EMPTY);
                DynamicBlockSpawner dynamicBlockSpawner = CyMain.LevelController.DynamicBlockSpawner;

                for (int i = 0; i < BLOCK_COUNT_ON_DEATH; ++i)
                {
                    var config = new DynamicBlockCreationConfig();

                    // Random unit direction with z forced non-negative, so this burst flies
                    // forward from the block's center, each piece travelling from 0.25 to 1.25
                    // units out along its direction.
                    Vector3 potentialPos = Random.onUnitSphere;
                    potentialPos.z = Mathf.Abs(potentialPos.z);

                    Vector3 blockWorldPos = blockWorld.GetBlockCenterPosition(result.BlockWorldIndex);

                    config.StartPosition = blockWorldPos + (potentialPos * MIN_RANDOM);
                    config.EndPosition = blockWorldPos + (potentialPos * MAX_RANDOM);
                    config.StartScale = deathBlockSize;
                    config.EndScale = Vector3.zero;

					Color32 white = Color.white;
                    config.EndColor = white;
                    config.StartColor = white;

                    config.Duration = deathBlockDuration;

                    dynamicBlockSpawner.SpawnBlock(config);
                }

                //  player

                {
                    // The player burst uses this object's own spawner, whose material takes the
                    // current player core color on both mask channels before spawning.
                    DynamicBlockSpawner spawner = _dynamicBlockSpawner;

                    Material material = spawner.renderer.material;
                    Color playerCoreColor = CyMain.LevelEffectController.PlayerCoreColor;
                    material.SetColor("_MaskOneColor", playerCoreColor);
                    material.SetColor("_MaskTwoColor", playerCoreColor);

                    for (int i = 0; i < BLOCK_COUNT_ON_DEATH; ++i)
                    {
                        var config = new DynamicBlockCreationConfig();

                        Vector3 potentialPos = Random.onUnitSphere;
                        // Mirror of the wall burst: z is forced non-positive, so the player's
                        // pieces fly backward from the collision point.
                        potentialPos.z = -Mathf.Abs(potentialPos.z);

                        config.StartPosition = collisionPos + (potentialPos * MIN_RANDOM);
                        config.EndPosition = collisionPos + (potentialPos * MAX_RANDOM);

						Color32 white = Color.white;
                        config.StartColor = white;
                        config.EndColor = white;

                        config.StartScale = new Vector3(0.075f, 0.075f, 0.075f);
                        config.EndScale = Vector3.zero;

                        config.Duration = deathBlockDuration;

                        spawner.SpawnBlock(config);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// DoMovement stops from the next frame on; the model and trail stay hidden until something
    /// makes them visible again.
    /// </summary>
    private void DoDeath()
    {
        _isDead = true;

        SetModelVisibility(false);
        SetTrailEffectVisibility(false);

        CyMain.LevelController.KillPlayer();
    }

    /// <summary>
    /// Only the hyper phase has an effect: it switches to velocity movement and starts the ramp,
    /// and the mode then holds until Reset.
    /// </summary>
    private void OnPhaseChange(CyLevelEvent.PhaseChangeContext context)
    {
        if (context.CurrentPhaseId == CyPhaseId.PHASE_HYPER)
        {
            _forwardMoveMode = ForwardMoveMode.MOVE_WITH_VELOCITY;
            _isLerpingForwardMoveSpeed = true;
        }
    }
}
