// Stand-in for the Uzu framework's BlockReader: decodes a block model (int32 count, count state bytes, count RGBA).
using System;

namespace Uzu
{
    public static class BlockReader
    {
        // Null when the data is missing or malformed.
        public static BlockFormat.Data Read(byte[] data)
        {
            if (data == null || data.Length < 4)
            {
                return null;
            }
            int count = BitConverter.ToInt32(data, 0);
            if (count < 0 || data.Length != 4 + count * 5)
            {
                return null;
            }
            BlockFormat.Data result = new BlockFormat.Data();
            result._states = new bool[count];
            result._colors = new BlockFormat.BlockColor[count];
            int colorStart = 4 + count;
            for (int i = 0; i < count; ++i)
            {
                result._states[i] = data[4 + i] != 0;
                result._colors[i].r = data[colorStart + i * 4];
                result._colors[i].g = data[colorStart + i * 4 + 1];
                result._colors[i].b = data[colorStart + i * 4 + 2];
                result._colors[i].a = data[colorStart + i * 4 + 3];
            }
            return result;
        }
    }
}
