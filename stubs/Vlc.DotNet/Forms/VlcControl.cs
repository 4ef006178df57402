// Stand-in for Vlc.DotNet's Windows Forms player control, which is not served here; it hands the
// work on to LibVLCSharp, whose MediaPlayer draws into this control's window handle.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LibVLCSharp.Shared;
using Vlc.DotNet.Core;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Forms
{
    public sealed class VlcLibDirectoryNeededEventArgs : EventArgs
    {
        public DirectoryInfo VlcLibDirectory { get; set; }
    }

    public class VlcControl : Control
    {
        private LibVLC _libVlc;
        private MediaPlayer _player;
        private VlcMedia _media;

        public VlcControl()
        {
            BackColor = Color.Black;
            Audio = new VlcAudio(() => Player);
        }

        #region Events
        public event EventHandler<VlcLibDirectoryNeededEventArgs> VlcLibDirectoryNeeded;

        // Raised on the thread LibVLC raises them on: its event thread, or SetMedia's caller for MediaChanged.
        public event EventHandler Playing;
        public event EventHandler Paused;
        public event EventHandler Stopped;
        public event EventHandler EndReached;
        public event EventHandler MediaChanged;
        public event EventHandler TimeChanged;
        #endregion

        #region Properties
        public VlcAudio Audio { get; }

        public bool IsPlaying => _player?.IsPlaying ?? false;

        public MediaStates State => (MediaStates)(_player?.State ?? VLCState.NothingSpecial);

        public float Position
        {
            get { return Player.Position; }
            set { Player.Position = value; }
        }

        public float Rate
        {
            get { return Player.Rate; }
            set { Player.SetRate(value); }
        }

        private MediaPlayer Player => _player ?? throw new InvalidOperationException("EndInit has not been called on this VlcControl.");
        #endregion

        #region Methods
        /// <summary>
        /// Asks for VLC's folder through VlcLibDirectoryNeeded, loads LibVLC from it (no folder given:
        /// LibVLCSharp's own search) and creates the player.
        /// </summary>
        public void EndInit()
        {
            var args = new VlcLibDirectoryNeededEventArgs();
            VlcLibDirectoryNeeded?.Invoke(this, args);
            LibVLCSharp.Shared.Core.Initialize(args.VlcLibDirectory?.FullName);

            _libVlc = new LibVLC();
            _player = new MediaPlayer(_libVlc) { Hwnd = Handle };
            _player.Playing += (s, e) => Playing?.Invoke(this, EventArgs.Empty);
            _player.Paused += (s, e) => Paused?.Invoke(this, EventArgs.Empty);
            _player.Stopped += (s, e) => Stopped?.Invoke(this, EventArgs.Empty);
            _player.EndReached += (s, e) => EndReached?.Invoke(this, EventArgs.Empty);
            _player.MediaChanged += (s, e) => MediaChanged?.Invoke(this, EventArgs.Empty);
            _player.TimeChanged += (s, e) => TimeChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Play() => Player.Play();

        /// <summary>Toggles pause, as LibVLC does.</summary>
        public void Pause() => Player.Pause();

        /// <summary>Blocks until VLC's threads are joined, so it must not run inside a player event on VLC's thread.</summary>
        public void Stop() => Player.Stop();

        public void SetMedia(FileInfo file)
        {
            MediaPlayer player = Player;
            VlcMedia previous = _media;
            // Stored before the player takes it: MediaChanged handlers ask for it straight away.
            _media = new VlcMedia(new Media(_libVlc, file.FullName, FromType.FromPath));
            player.Media = _media.Media;
            previous?.Release();
        }

        public VlcMedia GetCurrentMedia() => _media;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The host may recreate the window; the player must draw into the current one.
            if (_player != null)
            {
                _player.Hwnd = Handle;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _player?.Dispose();
                _media?.Release();
                _libVlc?.Dispose();
                _player = null;
                _media = null;
                _libVlc = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
