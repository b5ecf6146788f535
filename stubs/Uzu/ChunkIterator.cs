// Stand-in for the Uzu framework's ChunkIterator: walks the chunks loaded when it was made.
namespace Uzu
{
    public class ChunkIterator
    {
        private Chunk[] _chunks;
        private int _index = -1;

        public ChunkIterator(Chunk[] chunks)
        {
            _chunks = chunks;
        }

        public Chunk CurrentChunk
        {
            get { return _index >= 0 && _index < _chunks.Length ? _chunks[_index] : null; }
        }

        public bool MoveNext()
        {
            ++_index;
            return _index < _chunks.Length;
        }
    }
}
