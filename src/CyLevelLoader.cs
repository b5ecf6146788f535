/*
 * Streams block layouts into chunks as the block world loads them. Initialize reads a binary level
 * file into a header, camera parameters and a list of parts grouped by phase. Each OnChunkLoad
 * then resets the chunk to a fixed frame of walls and asks the part stream for blocks up to the
 * chunk's far z edge. The stream is a forward-only cursor along z: it picks a part for the current
 * phase, emits that part's blocks shifted to where it starts (optionally rotated and mirrored),
 * and moves on once the part is used up. Initialize must run before the first chunk load.
 */
using System;
using System.IO;
using UnityEngine;
using Uzu;

/// <summary>
/// A simple level loader.
/// 
/// Need cleanup.
/// </summary>
public class CyLevelLoader
{
    /// <summary>
    /// The stream containing all data related to level parts.
    /// </summary>
    private class PartStream
    {
        /// <summary>
        /// One run of consecutive parts that share a phase number: the first part's index into
        /// _parts and how many parts the run holds.
        /// </summary>
        private struct PhaseIndexDesc
        {
            public int startIndex;
            public int count;
        };

        private const int INVALID_INDEX = -1;

        private CyLevelFormat.Header _header;
        private CyLevelFormat.CameraParam _cameraParam;

        /// <summary>
        /// The stream's z cursor in world blocks. It is only moved forward, and it gives the start
        /// z of the next chosen part.
        /// </summary>
        private int _currentWorldIndexZ;

        /// <summary>
        /// Indexed by the order in which phases first appear in the file, not by the phaseNumber
        /// value itself.
        /// </summary>
        private FixedList<PhaseIndexDesc> _phaseIndexLUT;
        private FixedList<CyLevelFormat.Part> _parts;

        private CyLevelFormat.Part _currentPart;
        /// <summary>
        /// The next block to emit from _currentPart; INVALID_INDEX while no part is selected.
        /// </summary>
        private int _currentPartBlockIndex;
        private int _currentPartStartWorldIndex;

        /// <summary>
        /// Absolute index into _parts of the last chosen part. It is used to cycle sequentially or
        /// to avoid an immediate repeat.
        /// </summary>
        private int _previousPartIndex;
        private int _previousPhaseIndex;

        private bool _isLevelStart;

        public CyLevelFormat.Header LevelHeader
        {
            get
            {
                return _header;
            }
        }
        
        public CyLevelFormat.CameraParam CameraParam
        {
            get
            {
                return _cameraParam;
            }
        }

        public PartStream( CyLevelDesc levelDesc )
        {          
            LoadPartData( levelDesc );

            // The first part starts after the opening beats plus a fixed margin. For example, 4
            // blocks per beat and 8 opening beats give 32 blocks plus
            // START_OFFSET_FROM_WORLD_EDGE_IN_BLOCKS.
            int startingDelta = _header.blocksPerBeat * _header.openingBeatCount + CyLevelConstants.START_OFFSET_FROM_WORLD_EDGE_IN_BLOCKS;
            _currentWorldIndexZ = startingDelta;

            _currentPart = null;
            _currentPartBlockIndex = INVALID_INDEX;

            _previousPartIndex = INVALID_INDEX;
            _previousPhaseIndex = INVALID_INDEX;

            // mainly for debugging reasons when jumping to a phase, as the end of the previous level does not
            // conform to level start standards
            _isLevelStart = true;
        }

        public struct ReadQuery
        {
            public int phaseIndex;
            public int maxWorldIndexZ;
        }

        public struct ReadResult
        {
            public VectorI3 blockWorldIndex;
            public BlockType blockType;
        }

        private delegate VectorI3 BlockIndexMapperDelegate( VectorI3 index );
        

        /// <summary>
        /// Index 0 is the identity. The others turn a block a quarter, half or three-quarter turn
        /// within the 12 by 12 cross-section and leave z unchanged.
        /// </summary>
        private static readonly BlockIndexMapperDelegate[] BLOCK_INDEX_ROTATION_MAPPERS = new BlockIndexMapperDelegate[]
        {
            BlockIndexRotationMapperDown,
            BlockIndexRotationMapperRight,
            BlockIndexRotationMapperUp,
            BlockIndexRotationMapperLeft,
        };

        private static readonly BlockIndexMapperDelegate[] BLOCK_INDEX_MIRROR_MAPPERS = new BlockIndexMapperDelegate[]
        {
            BlockIndexMirrorMapperNone,
            BlockIndexMirrorMapperReflect,
        };

        /// <summary>
        /// Together these two constants reflect x as 11 - x; see BlockIndexMirrorMapperReflect.
        /// </summary>
        private const int MIRROR_AXIS_INDEX = 5;
        private const int MIRROR_INDEX_OFFSET = -1;

        private BlockIndexMapperDelegate _currentPartBlockIndexRotationMapper;
        private BlockIndexMapperDelegate _currentPartBlockIndexMirrorMapper;

        /// <summary>
        /// Emits the next block whose world z is below query.maxWorldIndexZ and returns true, or
        /// returns false once the stream reaches that limit. A block past the limit is not
        /// consumed, so the next call with a larger limit emits it first. This is how one part can
        /// span several chunks.
        /// </summary>
        public bool Read( ReadQuery query, out ReadResult result )
        {
            result = new ReadResult();

            while (true)
            {
                if (_currentWorldIndexZ >= query.maxWorldIndexZ)
                {
                    return false;
                }

                // A fresh part starts at the current z cursor; the query's phase decides which
                // group the part comes from.
                if (_currentPart == null)
                {
                    SelectActivePart( query );
                }

                // Once the part is used up, the cursor jumps to the part's full length, so any
                // trailing empty space in a part is kept. For example, a part starting at z 40
                // with length 16 puts the next part at z 56.
                if (_currentPartBlockIndex >= _currentPart.indices.Length)
                {
                    _currentWorldIndexZ = _currentPartStartWorldIndex + _currentPart.length;

                    _currentPart = null;
                    _currentPartBlockIndex = INVALID_INDEX;

                    continue;
                }

                // Part indices are relative to the part's start, and only z is shifted. The early
                // stop below relies on a part's indices being ordered by z, because the first
                // block past the limit ends the read.
                VectorI3 worldIndex = _currentPart.indices[_currentPartBlockIndex] + new VectorI3( 0, 0, _currentPartStartWorldIndex );
                if (worldIndex.z >= query.maxWorldIndexZ)
                {
                    _currentWorldIndexZ = worldIndex.z;

                    return false;
                }

                // Rotation and mirroring change only x and y, so the z test above still holds for
                // the mapped index.
                worldIndex = _currentPartBlockIndexRotationMapper( worldIndex );
                worldIndex = _currentPartBlockIndexMirrorMapper( worldIndex );

                result.blockWorldIndex = worldIndex;
                result.blockType = _currentPart.blockTypes[_currentPartBlockIndex];

                _currentPartBlockIndex++;
                _currentWorldIndexZ = worldIndex.z;

                return true;
            }
        }
        
        private void LoadPartData( CyLevelDesc levelDesc )
        {
            // The path is a Resources path such as "Levels/Level0" from CyLevels; the asset's raw
            // bytes are the level file.
            TextAsset asset = Resources.Load( levelDesc.Path, typeof( TextAsset ) ) as TextAsset;
            if (asset == null)
            {
                Debug.LogError( "Unable to load level data: " + levelDesc.Path );
                return;
            }

            Stream stream = new MemoryStream( asset.bytes );
            BinaryReader reader = new BinaryReader( stream );

            _header = new CyLevelFormat.Header();
            // The field order below is the file layout and must match the writer exactly:
            // BinaryReader reads little-endian ints and floats and length-prefixed strings.
            _header.version = reader.ReadInt32();
            // Only format version 13 is read. Any other value stops loading after the version
            // field, so the rest of the header stays unread.
            if ( _header.version != 13 )
            {
                Debug.LogError( "Attempting to load version [" + _header.version + "] level data. " +
                                "Current version is [" + 13 + "]. " +
                                "Please re-import: " + levelDesc.Path );

                return;
            }
            _header.phaseCount = reader.ReadInt32();
            _header.partCount = reader.ReadInt32();
            _header.BPM = reader.ReadInt32();
            _header.blocksPerBeat = reader.ReadInt32();
            _header.openingBeatCount = reader.ReadInt32();
            _header.lateralSpeedModifier = reader.ReadSingle();
            _header.forwardSpeedHyperModifier = reader.ReadSingle();
            _header.hyperColorInversionBeatRatio = new int[2];
            _header.hyperColorInversionBeatRatio[0] = reader.ReadInt32();
            _header.hyperColorInversionBeatRatio[1] = reader.ReadInt32();
            _header.hyperBPMScaleFactor = reader.ReadSingle();
            _header.bgmClipId = reader.ReadString();
            _header.displayName = reader.ReadString();
            _header.difficulty = reader.ReadInt32();
            _header.flags = reader.ReadUInt32();
            _header.bgmStartTimeCount = reader.ReadInt32();
            // Each variable-length array in the file is preceded by its element count.
            _header.bgmStartTimes = new float[_header.bgmStartTimeCount];
            for ( int i = 0; i < _header.bgmStartTimeCount; ++i )
            {
                _header.bgmStartTimes[i] = reader.ReadSingle();
            }

            _cameraParam = new CyLevelFormat.CameraParam();
            _cameraParam.rotationCount = reader.ReadInt32();

            int rotationCount = _cameraParam.rotationCount;
            _cameraParam.rotations = new CyLevelFormat.CameraParam.RotationDesc[rotationCount];
            for ( int i = 0; i < rotationCount; ++i )
            {
                CyLevelFormat.CameraParam.RotationDesc desc = new CyLevelFormat.CameraParam.RotationDesc();
                desc.startTime = reader.ReadSingle();
                desc.rotationSpeed = reader.ReadSingle();
                desc.rotationIntervalInBeats = reader.ReadInt32();

                int largeRotationChancesCount = reader.ReadInt32();
                desc.largeRotationChances = new float[largeRotationChancesCount];
                for ( int j = 0; j < largeRotationChancesCount; ++j )
                {
                    desc.largeRotationChances[j] = reader.ReadSingle();
                }

                _cameraParam.rotations[i] = desc;
            }

            _parts = new FixedList<CyLevelFormat.Part>( _header.partCount );
            _phaseIndexLUT = new FixedList<PhaseIndexDesc>( _header.phaseCount );

            int prevPhase = -1;

            for (int i = 0; i < _header.partCount; ++i)
            {
                CyLevelFormat.Part part = new CyLevelFormat.Part();
                part.phaseNumber = reader.ReadInt32();
                part.length = reader.ReadInt32();
                part.fileName = reader.ReadString();
                part.indexCount = reader.ReadInt32();
                part.flags = reader.ReadUInt32();

                // For each part, all coordinates come first as three Int32 values each, then one
                // byte per block type in the same order. As a result, indices[j] and blockTypes[j]
                // describe the same block.
                part.indices = new VectorI3[part.indexCount];
                for (int j = 0; j < part.indexCount; ++j)
                {
                    int x = reader.ReadInt32();
                    int y = reader.ReadInt32();
                    int z = reader.ReadInt32();
                    part.indices[j] = new VectorI3( x, y, z );
                }

                part.blockTypes = new BlockType[part.indexCount];
                for (int j = 0; j < part.indexCount; ++j)
                {
                    part.blockTypes[j] = (BlockType) reader.ReadByte();
                }

                _parts.Add( part );

                // Consecutive parts with the same phase number form one group. For example, phases
                // 0,0,1,1,1 give groups {start 0, count 2} and {start 2, count 3}. Parts of one
                // phase must be contiguous in the file; otherwise a second group is made for the
                // same phase.
                if (part.phaseNumber != prevPhase)
                {
                    PhaseIndexDesc desc;
                    desc.startIndex = i;
                    desc.count = 1;

                    _phaseIndexLUT.Add( desc );

                    prevPhase = part.phaseNumber;
                }
                else
                {
                    int lastIndex = _phaseIndexLUT.Count - 1;

                    PhaseIndexDesc desc = _phaseIndexLUT[lastIndex];
                    desc.count++;
                    _phaseIndexLUT[lastIndex] = desc;
                }
            }
        }

        private void SelectActivePart( ReadQuery query )
        {
            // A phase index beyond the last group reuses the last group, so the level keeps
            // drawing parts from its final phase.
            int phaseIndex = Mathf.Min( query.phaseIndex, _phaseIndexLUT.Count - 1 );

            PhaseIndexDesc desc = _phaseIndexLUT[phaseIndex];

            CyLevelFormat.Part activePart = null;

            // Only the very first selection, and only while the controller is in PHASE_1, tries a
            // part flagged as a level start.
            if (_isLevelStart &&
                CyMain.LevelController.CurrentPhaseId == CyPhaseId.PHASE_1)
            {
                activePart = SelectLevelStartPart(desc, query);
            }

            if (activePart == null)
            {
                // Fixed sequential order - required for easier reproduction when testing levels.
                if ((_header.flags & 1u) != 0)
                {
                    activePart = SelectActivePartSequentially( desc, query );
                }
                else
                {
                    activePart = SelectActivePartRandomly( desc, query );
                }
            }

            _currentPart = activePart;
            _currentPartBlockIndex = 0;
            // The chosen part's blocks are placed relative to where the cursor stands now.
            _currentPartStartWorldIndex = _currentWorldIndexZ;

            if ((_header.flags & 2u) != 0)
            {
                // Random.Range with int arguments excludes the upper bound, so each of the four
                // mappers can be picked.
                _currentPartBlockIndexRotationMapper = BLOCK_INDEX_ROTATION_MAPPERS[UnityEngine.Random.Range( 0, BLOCK_INDEX_ROTATION_MAPPERS.Length )];
            }
            else
            {
                _currentPartBlockIndexRotationMapper = BLOCK_INDEX_ROTATION_MAPPERS[0];
            }

            if ((_header.flags & 4u) != 0)
            {
                _currentPartBlockIndexMirrorMapper = BLOCK_INDEX_MIRROR_MAPPERS[UnityEngine.Random.Range( 0, BLOCK_INDEX_MIRROR_MAPPERS.Length )];

            }
            else
            {
                _currentPartBlockIndexMirrorMapper = BLOCK_INDEX_MIRROR_MAPPERS[0];
            }

            // Cleared after the first selection, so later parts in PHASE_1 go through the normal
            // selection.
            _isLevelStart = false;
        }

        /// <summary>
        /// Picks uniformly among the group's parts that have part flag bit 1 set: the first loop
        /// counts them and the second returns the n-th one. It returns null when the group has
        /// none, and the caller then falls back to normal selection.
        /// </summary>
        private CyLevelFormat.Part SelectLevelStartPart( PhaseIndexDesc desc, ReadQuery query )
        {
            int partCount = 0;

            int highEnd = desc.startIndex + desc.count;

            for (int i = desc.startIndex; i < highEnd; ++i)
            {
                CyLevelFormat.Part part = _parts[i];
                if ((part.flags & 1u) != 0u)
                {
                    ++partCount;
                }
            }

            if (partCount > 0)
            {
                int levelStartPartIndex = UnityEngine.Random.Range( 0, partCount );

                for (int i = desc.startIndex; i < highEnd; ++i)
                {
                    CyLevelFormat.Part part = _parts[i];
                    if ((part.flags & 1u) != 0u)
                    {
                        if (levelStartPartIndex == 0)
                        {
                            return part;
                        }
                        --levelStartPartIndex;
                    }
                }
            }

            return null;
        }

        private CyLevelFormat.Part SelectActivePartSequentially( PhaseIndexDesc desc, ReadQuery query )
        {
            int activePartIndex;
            // Restarts at the group's first part whenever the phase changes; otherwise it steps to
            // the next part and wraps. For example, with start 4, count 3 and previous part 6: (6
            // - 4 + 1) % 3 + 4 = 4.
            if (_previousPhaseIndex == INVALID_INDEX ||
                query.phaseIndex != _previousPhaseIndex)
            {
                activePartIndex = desc.startIndex;
            }
            else
            {
                activePartIndex = _previousPartIndex - desc.startIndex;
                activePartIndex = ( activePartIndex + 1 ) % desc.count + desc.startIndex;
            }

            _previousPartIndex = activePartIndex;
            _previousPhaseIndex = query.phaseIndex;

            return _parts[activePartIndex];
        }

        private CyLevelFormat.Part SelectActivePartRandomly( PhaseIndexDesc desc, ReadQuery query )
        {
            int lowEnd = desc.startIndex;
            int highEnd = desc.startIndex + desc.count;
            int parts = desc.count;

            // The upper bound is excluded, so the result is any index in [startIndex, startIndex +
            // count).
            int activePartIndex = UnityEngine.Random.Range( lowEnd, highEnd );
            CyLevelFormat.Part activePart = _parts[activePartIndex];

            // Try once to avoid showing the same one next time.
            if (activePartIndex == _previousPartIndex &&
                parts > 1)
            {
                // Steps to the neighbouring part with wrap-around. For example, with low 2, count
                // 3 and a repeat of 4: (4 - 2 + 1) % 3 + 2 = 2. The neighbour is used without a
                // second check.
                activePartIndex = ( activePartIndex - lowEnd + 1 ) % parts + lowEnd;
                activePart = _parts[activePartIndex];
            }

            _previousPartIndex = activePartIndex;
            _previousPhaseIndex = query.phaseIndex;

            return activePart;
        }

        private static VectorI3 BlockIndexRotationMapperDown( VectorI3 index )
        {
            return index;
        }

        /// <summary>
        /// Quarter turn: (x, y) becomes (11 - y, x), so (2, 0) becomes (11, 2).
        /// </summary>
        private static VectorI3 BlockIndexRotationMapperRight( VectorI3 index )
        {
            return new VectorI3( 
                    11 - index.y, 
                    index.x, 
                    index.z );
        }

        /// <summary>
        /// Half turn: both axes are flipped, so (2, 0) becomes (9, 11).
        /// </summary>
        private static VectorI3 BlockIndexRotationMapperUp( VectorI3 index )
        {
            return new VectorI3( 
                    11 - index.x, 
                    11 - index.y, 
                    index.z );
        }

        /// <summary>
        /// Three-quarter turn: (x, y) becomes (y, 11 - x), so (2, 0) becomes (0, 9).
        /// </summary>
        private static VectorI3 BlockIndexRotationMapperLeft( VectorI3 index )
        {
            return new VectorI3( 
                    index.y, 
                    11 - index.x, 
                    index.z );
        }
        
        private static VectorI3 BlockIndexMirrorMapperNone( VectorI3 index )
        {
            return index;
        }

        /// <summary>
        /// offsetFromCenter is 5 - x + 1 = 6 - x, so the new x is 11 - x. For example, x 0 becomes
        /// 11 and x 3 becomes 8. Only x changes.
        /// </summary>
        private static VectorI3 BlockIndexMirrorMapperReflect( VectorI3 index )
        {
            int offsetFromCenter = MIRROR_AXIS_INDEX - index.x - MIRROR_INDEX_OFFSET;

            index.x = MIRROR_AXIS_INDEX + offsetFromCenter;
            return index;
        }
    }

    private PartStream _partStream;

    /// <summary>
    /// 432 = 12 x 12 x 3 blocks, filled by CreateDefaultBlockConfiguration. OnChunkLoad indexes
    /// these arrays by block position, so a chunk may hold at most 432 blocks.
    /// </summary>
    private Uzu.BlockType[] _defaultBlockTypes = new Uzu.BlockType[432];
    private Color32       [] _defaultBlockColors = new Color32       [432];


    public CyLevelLoader()
    {
        CreateDefaultBlockConfiguration();
    }
    
    /// <summary>
    /// Resets the chunk to the default frame, then reads the part stream up to the chunk's far z
    /// edge. The stream only moves forward, so a chunk receives blocks only if its z range has not
    /// already been passed.
    /// </summary>
    public void OnChunkLoad( BlockWorldChunkLoadContext context )
    {
        BlockContainer blocks = context.Blocks;

        int blockCount = blocks.Count;
        for (int i = 0; i < blockCount; ++i)
        {
            Uzu.Block block = blocks[i];
            block.Type = _defaultBlockTypes[i];
            block.Color = _defaultBlockColors[i];
        }
        
        CyLevelController levelController = CyMain.LevelController;
        BlockWorldConfig blockWorldConfig = context.BlockWorld.Config;

        // The chunk's origin in world blocks: the chunk size scaled by the chunk index.
        VectorI3 chunkWorldOriginIndex = blockWorldConfig.ChunkSizeInBlocks * context.ChunkIndex;

        PartStream.ReadQuery query;
        query.phaseIndex = (int) levelController.CurrentPhaseId;
        // Stops before the next chunk's first z. For example, with a chunk depth of 12, chunk z
        // index 2 covers z 24 to 35 and reading stops at 36.
        query.maxWorldIndexZ = chunkWorldOriginIndex.z + blockWorldConfig.ChunkSizeInBlocks.z;
        
        PartStream.ReadResult result;
        while (_partStream.Read( query, out result ))
        {
            VectorI3 localBlockIndex = result.blockWorldIndex - chunkWorldOriginIndex;

            // The block world origin block is located 1 block behind the world center.
            if (localBlockIndex.z < 0)
            {
                // The stream has already consumed this block, so it is dropped rather than kept
                // for another chunk.
                continue;
            }

            levelController.CreateBlock( result.blockWorldIndex, result.blockType, blocks, localBlockIndex );
        }
        
        // Runs after all blocks are placed, so the controller sees the finished chunk.
        CyMain.LevelController.DoChunkLoadedImpl( context );
    }

    public CyLevelFormat.Header Initialize( CyLevelDesc levelDesc, out CyLevelFormat.CameraParam cameraParam )
    {
        // Loads the level file immediately; the returned header and camera parameters come from
        // that load.
        _partStream = new PartStream( levelDesc );

        cameraParam = _partStream.CameraParam;
        return _partStream.LevelHeader;
    }

    private void CreateDefaultBlockConfiguration()
    {
        // idx = i * 36 + j * 3 + k, matching the flat order of the block arrays; for example, i 0,
        // j 5, k 2 gives 17.
        int idx = 0;
        for (int i = 0; i < 12; ++i)
        {
            for (int j = 0; j < 12; ++j)
            {
                for (int k = 0; k < 3; ++k)
                {
                    // Setup a C downwards.
                    BlockType blockType = BlockType.EMPTY;
                    Color32 blockColor = new Color32( 255, 255, 255, 255 );

                    // Rows 1 to 10 get a block at j 0 and at j 11, and columns 1 to 10 get one at
                    // i 0 and at i 11. The four corners, where both i and j are 0 or 11, stay
                    // EMPTY.
                    if (i > 0 && i < 11)
                    {
                        //      +|
                        //      -|
                        //
                        if (j == 0)
                        {
                            // Each of the four sides gets its own type, counted up from
                            // SYSTEM_DEFAULT_COUNT, and its own colour.
                            blockType = BlockType.SYSTEM_DEFAULT_COUNT;
                            blockColor = new Color32( 255, 0, 0, 0 );
                        }
                        //
                        //      -|
                        //      +|
                        else if (j == 11)
                        {
                            blockType = BlockType.SYSTEM_DEFAULT_COUNT + 1;
                            blockColor = new Color32( 0, 0, 255, 0 );
                        }
                    }
                    else if (j > 0 && j < 11)
                    {
                        //      +--+
                        //      |
                        //
                        if (i == 0)
                        {
                            blockType = BlockType.SYSTEM_DEFAULT_COUNT + 2;
                            blockColor = new Color32( 0, 0, 0, 255 );
                        }
                        //
                        //       |
                        //      +--+
                        else if (i == 11)
                        {
                            blockType = BlockType.SYSTEM_DEFAULT_COUNT + 3;
                            blockColor = new Color32( 0, 255, 0, 0 );
                        }                        
                    }

                    _defaultBlockTypes[idx] = blockType;
                    _defaultBlockColors[idx] = blockColor;

                    idx++;
                }
            }
        }
    }
}
