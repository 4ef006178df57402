/*
 * Clock states, each a distinct bit flag so they can combine.
 */
namespace ExtremeTimer.Models
{
    [System.Flags]
    public enum ClockState
    {
        Stopped        = 0x01,
        Paused         = 0x02,
        Hit            = 0x04,
        TimeOver       = 0x08,
        Running        = 0x10,
    }
}
