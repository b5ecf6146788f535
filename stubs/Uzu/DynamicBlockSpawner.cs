// Stand-in for the Uzu framework's DynamicBlockSpawner: short-lived blocks that last their duration, then go.
using System.Collections.Generic;
using UnityEngine;

namespace Uzu
{
    public class DynamicBlockSpawner : MonoBehaviour
    {
        // A live block and its age; nothing is drawn.
        public class SpawnedBlock
        {
            public DynamicBlockCreationConfig Config;
            public float ElapsedTime;
        }

        private DynamicBlockSpawnerConfig _config;
        private List<SpawnedBlock> _blocks = new List<SpawnedBlock>();

        // The object gets a Renderer holding the material; every block would be drawn through it.
        public void Initialize(DynamicBlockSpawnerConfig config)
        {
            _config = config;
            Renderer blockRenderer = gameObject.GetComponent<Renderer>();
            if (blockRenderer == null)
            {
                blockRenderer = gameObject.AddComponent<Renderer>();
            }
            blockRenderer.material = config.Material;
        }

        // Dropped when MaxBlockCount blocks are alive.
        public void SpawnBlock(DynamicBlockCreationConfig config)
        {
            if (_blocks.Count >= _config.MaxBlockCount)
            {
                return;
            }
            SpawnedBlock block = new SpawnedBlock();
            block.Config = config;
            _blocks.Add(block);
        }

        public void ClearBlocks()
        {
            _blocks.Clear();
        }

        private void Update()
        {
            for (int i = _blocks.Count - 1; i >= 0; --i)
            {
                SpawnedBlock block = _blocks[i];
                block.ElapsedTime += Time.deltaTime;
                if (block.ElapsedTime >= block.Config.Duration)
                {
                    _blocks.RemoveAt(i);
                }
            }
        }
    }
}
