// Stand-in for the Uzu framework's Chunk: a loaded box of blocks; nothing is drawn, so a rebuild does nothing.
namespace Uzu
{
    public class Chunk
    {
        private VectorI3 _chunkIndex;
        private BlockContainer _blocks;

        public Chunk(VectorI3 chunkIndex, VectorI3 sizeInBlocks)
        {
            _chunkIndex = chunkIndex;
            _blocks = new BlockContainer(sizeInBlocks);
        }

        public VectorI3 ChunkIndex
        {
            get { return _chunkIndex; }
        }

        public BlockContainer Blocks
        {
            get { return _blocks; }
        }

        public void RequestRebuild()
        {
        }

        public void Rebuild()
        {
        }
    }
}
