// Stand-in for the Uzu framework's BlockDesc: how one block type would be drawn (kept, not drawn).
using UnityEngine;

namespace Uzu
{
    public class BlockDesc
    {
        public Material Material;
        public BlockFaceFlag IgnoreFaces;
    }
}
