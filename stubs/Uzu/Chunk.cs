// Stand-in for the Uzu framework's Chunk: a loaded box of blocks; nothing is drawn, so a rebuild only clears a flag.
namespace Uzu
{
    public class Chunk
    {
        private VectorI3 _chunkIndex;
        private BlockContainer _blocks;
        private bool _isRebuildRequested;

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

        public bool IsRebuildRequested
        {
            get { return _isRebuildRequested; }
        }

        public void RequestRebuild()
        {
            _isRebuildRequested = true;
        }

        public void Rebuild()
        {
            _isRebuildRequested = false;
        }
    }
}
