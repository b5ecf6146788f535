// Stand-in for the Uzu framework's BlockType: the kind of a block, also the index of its BlockDesc.
namespace Uzu
{
    public enum BlockType
    {
        EMPTY = 0,
        SOLID = 1,
        // The grid types follow from here: SYSTEM_DEFAULT_COUNT to SYSTEM_DEFAULT_COUNT + 3.
        SYSTEM_DEFAULT_COUNT = 2,
        DYNAMIC_HIDE = 6,
    }
}
