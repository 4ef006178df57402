// Stand-in for Vlc.DotNet's audio settings of a player, which are not served here; only muting,
// handed on to LibVLCSharp's MediaPlayer.Mute.
using System;
using LibVLCSharp.Shared;

namespace Vlc.DotNet.Core
{
    public sealed class VlcAudio
    {
        private readonly Func<MediaPlayer> _player;

        internal VlcAudio(Func<MediaPlayer> player)
        {
            _player = player;
        }

        /// <summary>LibVLC reports false when it cannot tell, e.g. while no audio stream is playing.</summary>
        public bool IsMute
        {
            get { return _player().Mute; }
            set { _player().Mute = value; }
        }
    }
}
