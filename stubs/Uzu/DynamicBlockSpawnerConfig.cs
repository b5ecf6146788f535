// Stand-in for the Uzu framework's DynamicBlockSpawnerConfig: the spawner's material and block limit.
using UnityEngine;

namespace Uzu
{
    public struct DynamicBlockSpawnerConfig
    {
        public Material Material;
        public int MaxBlockCount;
    }
}
