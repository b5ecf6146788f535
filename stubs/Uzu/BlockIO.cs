// Stand-in for the Uzu framework's BlockIO: reads a block model file.
using System.IO;

namespace Uzu
{
    public static class BlockIO
    {
        public static byte[] ReadFile(string path)
        {
            return File.ReadAllBytes(path);
        }
    }
}
