// Stand-in for the Uzu framework's BlockWorldController: keeps a window of chunks around a position loaded.
using System.Collections.Generic;
using UnityEngine;

namespace Uzu
{
    public class BlockWorldController : MonoBehaviour
    {
        private BlockWorldControllerConfig _config;
        private Vector3 _currentPosition;
        // Chunks loaded since the last ForceReload; the chunk load hook reads a forward-only stream.
        private HashSet<(int, int, int)> _loadedChunks = new HashSet<(int, int, int)>();

        public BlockWorldControllerConfig Config
        {
            get { return _config; }
        }

        public Vector3 CurrentPosition
        {
            set { _currentPosition = value; }
        }

        // Only changes the window: chunks already loaded stay as they are.
        public void Initialize(BlockWorldControllerConfig config)
        {
            _config = config;
        }

        // Unloads every chunk; the window is loaded again, chunk by chunk, in the next Update.
        public void ForceReload()
        {
            _loadedChunks.Clear();
            BlockWorld world = _config.TargetBlockWorld;
            if (world == null)
            {
                return;
            }
            ChunkIterator iter = world.GetActiveChunksIterator();
            while (iter.MoveNext())
            {
                world.UnloadChunk(iter.CurrentChunk.ChunkIndex);
            }
        }

        // The window is LoadedChunkCount chunks, from (centre - count / 2) on each axis. Chunks behind it are
        // unloaded; missing ones are loaded in increasing z, each once per ForceReload.
        private void Update()
        {
            BlockWorld world = _config.TargetBlockWorld;
            if (world == null)
            {
                return;
            }
            VectorI3 count = _config.LoadedChunkCount;
            VectorI3 centre = world.ChunkIndexOf(world.GetBlockWorldIndex(_currentPosition));
            VectorI3 min = centre - new VectorI3(count.x / 2, count.y / 2, count.z / 2);

            ChunkIterator iter = world.GetActiveChunksIterator();
            while (iter.MoveNext())
            {
                VectorI3 index = iter.CurrentChunk.ChunkIndex;
                if (index.z < min.z)
                {
                    world.UnloadChunk(index);
                }
            }

            for (int z = min.z; z < min.z + count.z; ++z)
            {
                for (int y = min.y; y < min.y + count.y; ++y)
                {
                    for (int x = min.x; x < min.x + count.x; ++x)
                    {
                        if (_loadedChunks.Add((x, y, z)))
                        {
                            world.LoadChunk(new VectorI3(x, y, z));
                        }
                    }
                }
            }
        }
    }
}
