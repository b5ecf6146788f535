// Stand-in for the Uzu framework's BlockFormat: the block model file's extension and contents.
using UnityEngine;

namespace Uzu
{
    public static class BlockFormat
    {
        // Without the dot.
        public const string Extension = "blk";

        // A model: per block (in BlockContainer order) whether it is solid, and its colour.
        public class Data
        {
            public bool[] _states;
            public BlockColor[] _colors;
        }

        public struct BlockColor
        {
            public byte r;
            public byte g;
            public byte b;
            public byte a;

            public Color32 ToColor32()
            {
                return new Color32(r, g, b, a);
            }
        }
    }
}
