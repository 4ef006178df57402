// Stand-in for Vlc.DotNet's media object, which is not served here; it wraps a LibVLCSharp Media
// and forwards its duration and state changes.
using System;
using LibVLCSharp.Shared;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core
{
    public sealed class VlcMediaStateChangedEventArgs : EventArgs
    {
        public VlcMediaStateChangedEventArgs(MediaStates state)
        {
            State = state;
        }

        public MediaStates State { get; }
    }

    public sealed class VlcMedia
    {
        private readonly Media _media;
        private TimeSpan? _releasedDuration;

        internal VlcMedia(Media media)
        {
            _media = media;
            _media.StateChanged += OnStateChanged;
        }

        public event EventHandler<VlcMediaStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Zero while LibVLC does not know the length yet (it reports -1 until the media is parsed or played);
        /// once the player has moved on to other media, the last length known.
        /// </summary>
        public TimeSpan Duration => _releasedDuration ?? TimeSpan.FromMilliseconds(Math.Max(0, _media.Duration));

        internal Media Media => _media;

        internal void Release()
        {
            _releasedDuration = Duration;
            _media.StateChanged -= OnStateChanged;
            _media.Dispose();
        }

        private void OnStateChanged(object sender, MediaStateChangedEventArgs e) =>
            StateChanged?.Invoke(this, new VlcMediaStateChangedEventArgs((MediaStates)e.State));
    }
}
