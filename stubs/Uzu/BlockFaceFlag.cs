// Stand-in for the Uzu framework's BlockFaceFlag: block faces, as bits (Back is the +z face).
using System;

namespace Uzu
{
    [Flags]
    public enum BlockFaceFlag
    {
        Back = 2,
        Up = 4,
        Down = 8,
        Left = 16,
        Right = 32,
    }
}
