// Stand-in for the Uzu framework's BlockWorldChunkLoadContext: what the chunk load hook is given.
namespace Uzu
{
    public struct BlockWorldChunkLoadContext
    {
        public BlockWorld BlockWorld;
        public VectorI3 ChunkIndex;
        public BlockContainer Blocks;
    }
}
