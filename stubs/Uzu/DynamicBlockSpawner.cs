// Stand-in for the Uzu framework's DynamicBlockSpawner: short-lived blocks that move, scale and fade, then go.
using System.Collections.Generic;
using UnityEngine;

namespace Uzu
{
    public class DynamicBlockSpawner : MonoBehaviour
    {
        // A live block's current values; nothing is drawn.
        public class SpawnedBlock
        {
            public DynamicBlockCreationConfig Config;
            public float ElapsedTime;
            public Vector3 Position;
            public Vector3 Scale;
            public Color32 Color;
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
            SetValues(block, 0);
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
                else
                {
                    SetValues(block, block.ElapsedTime / block.Config.Duration);
                }
            }
        }

        private static void SetValues(SpawnedBlock block, float t)
        {
            DynamicBlockCreationConfig c = block.Config;
            block.Position = c.StartPosition + (c.EndPosition - c.StartPosition) * t;
            block.Scale = c.StartScale + (c.EndScale - c.StartScale) * t;
            block.Color = new Color32(
                LerpByte(c.StartColor.r, c.EndColor.r, t),
                LerpByte(c.StartColor.g, c.EndColor.g, t),
                LerpByte(c.StartColor.b, c.EndColor.b, t),
                LerpByte(c.StartColor.a, c.EndColor.a, t));
        }

        private static byte LerpByte(byte a, byte b, float t)
        {
            return (byte)(a + (b - a) * t + 0.5f);
        }
    }
}
