/*
 * Two states, Demo and Unlocked, numbered 0 and 1 by their order.
 */
namespace TorroNix
{
    public enum Status
    {
        Demo,
        Unlocked
    }
}
