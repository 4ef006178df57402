// Stand-in for Vlc.DotNet's media state enumeration, which is not served here: LibVLCSharp's
// VLCState under the names Vlc.DotNet callers use, with the same values so a cast maps one onto the other.
using LibVLCSharp.Shared;

namespace Vlc.DotNet.Core.Interops.Signatures
{
    public enum MediaStates
    {
        NothingSpecial = (int)VLCState.NothingSpecial,
        Opening = (int)VLCState.Opening,
        Buffering = (int)VLCState.Buffering,
        Playing = (int)VLCState.Playing,
        Paused = (int)VLCState.Paused,
        Stopped = (int)VLCState.Stopped,
        Ended = (int)VLCState.Ended,
        Error = (int)VLCState.Error
    }
}
