// Stand-in for the Uzu framework's Block: one cell of a chunk, with its type and colour.
using UnityEngine;

namespace Uzu
{
    public class Block
    {
        public BlockType Type { get; set; }
        public Color32 Color { get; set; }
    }
}
