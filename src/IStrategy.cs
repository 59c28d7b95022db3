/*
 * Public interface declaring one parameterless MakeMove method that returns nothing.
 */
namespace Tungrorum
{
    public interface IStrategy
    {
        void MakeMove();
    }
}
