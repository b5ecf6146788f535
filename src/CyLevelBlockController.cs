/*
 * Tracks the loaded level's DYNAMIC_HIDE blocks and removes each one, with a shrinking animation,
 * once the local player comes within a trigger distance along z. Initialize must run first so that
 * the owner's level-load event is subscribed. That event clears the tracked list and derives the
 * trigger distance from the level's blocks per beat. AddBlock fills the list, and Update tests
 * every tracked block each frame.
 */
using UnityEngine;

using Uzu;


public struct CyLevelBlockControllerConfig
{
    public CyLevelController OwnerController { get; set; }
}

public class CyLevelBlockController : Uzu.BaseBehaviour
{
    public void Initialize(CyLevelBlockControllerConfig config)
    {
        _controller = config.OwnerController;
        _controller.OnLevelLoad += OnLevelLoad;
    }
    
    public void AddBlock(
        VectorI3 blockWorldIndex,
        BlockType blockType,
        BlockContainer blocks,
        VectorI3 blockLocalIndex)
    {
        // Every other block type is ignored here.
        if(blockType != BlockType.DYNAMIC_HIDE)
        {
            return;
        }

        // The list has a fixed capacity. A hide block that cannot be tracked is turned EMPTY in
        // its container, so no untracked hide block stays in the world that Update would never
        // remove.
        if(_activeHideBlocks.Count == _activeHideBlocks.Capacity)
        {
            Debug.LogWarning("Dynamic hide block capacity reached.");
            blocks[blockLocalIndex.x, blockLocalIndex.y, blockLocalIndex.z].Type = BlockType.EMPTY;
            return;
        }

        _activeHideBlocks.Add(blockWorldIndex);
    }
    
    private void Update()
    {
        BlockWorld blockWorld = CyMain.LevelController.BlockWorld;

        // Find player's block index.
        Vector3 playerPosition = CyPlayerMgr.LocalPlayer.CachedXform.localPosition;
        VectorI3 playerIndex = blockWorld.GetBlockWorldIndex(playerPosition);

        // Remove any active hide block which the player has come close to.
        int i = 0;
        while(i < _activeHideBlocks.Count)
        {
            VectorI3 activeBlockIndex = _activeHideBlocks[i];
            
            // Negative distances, meaning blocks already behind the player, also pass this test,
            // so they are removed too.
            int distanceZ = activeBlockIndex.z - playerIndex.z;

            if (distanceZ <= _movingBlockTriggerDistanceInBlocks)
            {
                DynamicBlockCreationConfig config = new DynamicBlockCreationConfig();

                config.StartPosition =
                    blockWorld.GetBlockCenterPosition(activeBlockIndex);

                // The start and end positions match and the scale shrinks from a full block to
                // zero, so the animation collapses in place.
                config.EndPosition = config.StartPosition;

                config.StartScale = blockWorld.Config.BlockSize;
                config.EndScale = Vector3.zero;

                // Show.
                Color32 color = Color.white;
                config.EndColor = color;
                config.StartColor = color;

                config.Duration = CyLevelConstants.DYNAMIC_BLOCK_ANIMATION_DURATION;

                // The animated block is spawned first and then the world block is cleared, so only
                // the animation remains at that spot.
                _controller.DynamicBlockSpawner.SpawnBlock(config);

                // Remove block.
                blockWorld.SetBlockType(activeBlockIndex, BlockType.EMPTY);

                // Pop block from active list.
                int end = _activeHideBlocks.Count - 1;
                // This is a swap-remove: the last entry moves into slot i, and i is not advanced,
                // so that entry is checked next. For example, [A,B,C] with A triggered becomes
                // [C,B], and C is tested at index 0.
                _activeHideBlocks[i] = _activeHideBlocks[end];
                _activeHideBlocks.RemoveAt(end);
            }
            else // <== This is why the active list is not sorted by distance.
            {
                i++; // Advance iterator.
            }
        }
    }

    private void OnLevelLoad(CyLevelEvent.LevelLoadContext context)
    {
        _activeHideBlocks.Clear();

        CyLevelFormat.Header header = context.CurrentLevelHeader;
        // For example, 4 blocks per beat and a constant of 2 beats give a trigger distance of 8
        // blocks.
        _movingBlockTriggerDistanceInBlocks = header.blocksPerBeat * CyLevelConstants.DYNAMIC_BLOCK_TRIGGER_DISTANCE_IN_BEATS;
    }

    private CyLevelController _controller;

    private int _movingBlockTriggerDistanceInBlocks;

    private FixedList<Uzu.VectorI3> _activeHideBlocks = new FixedList<Uzu.VectorI3>(CyLevelConstants.DYNAMIC_BLOCK_MAX_COUNT);
}
