/*
 * Byte-backed enum that says how a stat is calculated, with Undefined as the zero default.
 */
namespace ArenaMode
{
    public enum StatCalculatingType : byte
    {
        Undefined = 0,
        Normal = 1,
        TimeReduce = 2,
        Rate = 3,
    }
}
