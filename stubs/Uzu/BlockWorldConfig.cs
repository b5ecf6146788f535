// Stand-in for the Uzu framework's BlockWorldConfig: block size, chunk size, block types and the chunk load hook.
using System;
using UnityEngine;

namespace Uzu
{
    public struct BlockWorldConfig
    {
        public Vector3 BlockSize;
        public VectorI3 ChunkSizeInBlocks;
        // 0 means no limit.
        public int MaxChunkRebuildCountPerFrame;
        public int MaxBlockTypeCount;
        public BlockDesc[] BlockDescs;
        public Action<BlockWorldChunkLoadContext> OnChunkLoad;
    }
}
