// Stand-in for the Uzu framework's BlockWorldControllerConfig: which world to stream and how many chunks to keep.
namespace Uzu
{
    public struct BlockWorldControllerConfig
    {
        public BlockWorld TargetBlockWorld;
        public VectorI3 LoadedChunkCount;
    }
}
