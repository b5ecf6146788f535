// Stand-in for the Uzu framework's BlockContainer: a chunk's blocks, indexed x-major with z fastest.
namespace Uzu
{
    public class BlockContainer
    {
        private Block[] _blocks;
        private VectorI3 _size;

        public BlockContainer(VectorI3 size)
        {
            _size = size;
            _blocks = new Block[size.x * size.y * size.z];
            for (int i = 0; i < _blocks.Length; ++i)
            {
                _blocks[i] = new Block();
            }
        }

        public int Count
        {
            get { return _blocks.Length; }
        }

        public Block this[int index]
        {
            get { return _blocks[index]; }
        }

        public Block this[int x, int y, int z]
        {
            get { return _blocks[(x * _size.y + y) * _size.z + z]; }
        }
    }
}
