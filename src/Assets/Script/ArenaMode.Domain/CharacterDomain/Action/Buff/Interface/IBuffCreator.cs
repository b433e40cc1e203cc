/*
 * Factory that builds an IArenaBuff from a buff controller name string.
 */
namespace ArenaMode
{
    public interface IBuffCreator
    {
        IArenaBuff CreateBuff(string buffController);
    }
}
