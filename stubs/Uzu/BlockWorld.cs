// Stand-in for the Uzu framework's BlockWorld: chunks of typed, coloured blocks, block lookup and segment collision.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Uzu
{
    public class BlockWorld : BaseBehaviour
    {
        public struct CollisionResult
        {
            public VectorI3 BlockWorldIndex;
            // The outward normal of the face the segment entered, an exact axis vector.
            public Vector3 Normal;
            public Vector3 Position;
        }

        private BlockWorldConfig _config;
        private List<Chunk> _chunks = new List<Chunk>();

        public BlockWorldConfig Config
        {
            get { return _config; }
        }

        public void Initialize(BlockWorldConfig config)
        {
            _config = config;
        }

        // Blocks start EMPTY; the config's OnChunkLoad then fills them. A loaded chunk is left as it is.
        public void LoadChunk(VectorI3 chunkIndex)
        {
            if (FindChunk(chunkIndex) != null)
            {
                return;
            }
            Chunk chunk = new Chunk(chunkIndex, _config.ChunkSizeInBlocks);
            _chunks.Add(chunk);
            if (_config.OnChunkLoad != null)
            {
                BlockWorldChunkLoadContext context = new BlockWorldChunkLoadContext();
                context.BlockWorld = this;
                context.ChunkIndex = chunkIndex;
                context.Blocks = chunk.Blocks;
                _config.OnChunkLoad(context);
            }
            chunk.Rebuild();
        }

        public void UnloadChunk(VectorI3 chunkIndex)
        {
            Chunk chunk = FindChunk(chunkIndex);
            if (chunk != null)
            {
                _chunks.Remove(chunk);
            }
        }

        public ChunkIterator GetActiveChunksIterator()
        {
            return new ChunkIterator(_chunks.ToArray());
        }

        // The world's origin (its position) is the min corner of block (0, 0, 0).
        public VectorI3 GetBlockWorldIndex(Vector3 pos)
        {
            Vector3 origin = CachedXform.position;
            Vector3 size = _config.BlockSize;
            return new VectorI3(
                (int)MathF.Floor((pos.x - origin.x) / size.x),
                (int)MathF.Floor((pos.y - origin.y) / size.y),
                (int)MathF.Floor((pos.z - origin.z) / size.z));
        }

        public Vector3 GetBlockCenterPosition(VectorI3 blockWorldIndex)
        {
            Vector3 origin = CachedXform.position;
            Vector3 size = _config.BlockSize;
            return new Vector3(
                origin.x + (blockWorldIndex.x + 0.5f) * size.x,
                origin.y + (blockWorldIndex.y + 0.5f) * size.y,
                origin.z + (blockWorldIndex.z + 0.5f) * size.z);
        }

        // EMPTY where no chunk is loaded.
        public BlockType GetBlockType(VectorI3 blockWorldIndex)
        {
            Block block = FindBlock(blockWorldIndex);
            return block != null ? block.Type : BlockType.EMPTY;
        }

        // Ignored where no chunk is loaded.
        public void SetBlockType(VectorI3 blockWorldIndex, BlockType type)
        {
            Chunk chunk = FindChunk(ChunkIndexOf(blockWorldIndex));
            if (chunk == null)
            {
                return;
            }
            LocalBlock(chunk, blockWorldIndex).Type = type;
            chunk.RequestRebuild();
        }

        // Walks the segment block by block (voxel traversal) and answers the first non-empty block it enters.
        // The block holding 'from' is not tested.
        public bool CheckCollision(Vector3 from, Vector3 to, out CollisionResult result)
        {
            result = new CollisionResult();
            Vector3 origin = CachedXform.position;
            Vector3 size = _config.BlockSize;
            float[] start = { (from.x - origin.x) / size.x, (from.y - origin.y) / size.y, (from.z - origin.z) / size.z };
            float[] end = { (to.x - origin.x) / size.x, (to.y - origin.y) / size.y, (to.z - origin.z) / size.z };
            int[] cell = new int[3];
            int[] step = new int[3];
            float[] tMax = new float[3];
            float[] tDelta = new float[3];
            for (int axis = 0; axis < 3; ++axis)
            {
                cell[axis] = (int)MathF.Floor(start[axis]);
                float d = end[axis] - start[axis];
                if (d > 0)
                {
                    step[axis] = 1;
                    tMax[axis] = (cell[axis] + 1 - start[axis]) / d;
                    tDelta[axis] = 1 / d;
                }
                else if (d < 0)
                {
                    step[axis] = -1;
                    tMax[axis] = (cell[axis] - start[axis]) / d;
                    tDelta[axis] = -1 / d;
                }
                else
                {
                    tMax[axis] = float.PositiveInfinity;
                    tDelta[axis] = float.PositiveInfinity;
                }
            }

            while (true)
            {
                int axis = 0;
                if (tMax[1] < tMax[axis])
                {
                    axis = 1;
                }
                if (tMax[2] < tMax[axis])
                {
                    axis = 2;
                }
                float t = tMax[axis];
                if (t > 1)
                {
                    return false;
                }
                cell[axis] += step[axis];
                tMax[axis] += tDelta[axis];

                VectorI3 index = new VectorI3(cell[0], cell[1], cell[2]);
                if (GetBlockType(index) != BlockType.EMPTY)
                {
                    Vector3 normal = Vector3.zero;
                    if (axis == 0)
                    {
                        normal = step[0] > 0 ? Vector3.left : Vector3.right;
                    }
                    else if (axis == 1)
                    {
                        normal = step[1] > 0 ? Vector3.down : Vector3.up;
                    }
                    else
                    {
                        normal = step[2] > 0 ? Vector3.back : Vector3.forward;
                    }
                    result.BlockWorldIndex = index;
                    result.Normal = normal;
                    result.Position = from + (to - from) * t;
                    return true;
                }
            }
        }

        private Chunk FindChunk(VectorI3 chunkIndex)
        {
            foreach (Chunk chunk in _chunks)
            {
                VectorI3 other = chunk.ChunkIndex;
                if (other.x == chunkIndex.x && other.y == chunkIndex.y && other.z == chunkIndex.z)
                {
                    return chunk;
                }
            }
            return null;
        }

        private Block FindBlock(VectorI3 blockWorldIndex)
        {
            Chunk chunk = FindChunk(ChunkIndexOf(blockWorldIndex));
            return chunk != null ? LocalBlock(chunk, blockWorldIndex) : null;
        }

        internal VectorI3 ChunkIndexOf(VectorI3 blockWorldIndex)
        {
            VectorI3 size = _config.ChunkSizeInBlocks;
            return new VectorI3(
                FloorDiv(blockWorldIndex.x, size.x),
                FloorDiv(blockWorldIndex.y, size.y),
                FloorDiv(blockWorldIndex.z, size.z));
        }

        private Block LocalBlock(Chunk chunk, VectorI3 blockWorldIndex)
        {
            VectorI3 local = blockWorldIndex - _config.ChunkSizeInBlocks * chunk.ChunkIndex;
            return chunk.Blocks[local.x, local.y, local.z];
        }

        private static int FloorDiv(int a, int b)
        {
            int q = a / b;
            return (a % b != 0 && (a < 0) != (b < 0)) ? q - 1 : q;
        }
    }
}
