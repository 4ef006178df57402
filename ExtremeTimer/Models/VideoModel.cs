/*
 * Keeps a Videos folder of clips and plays a chosen clip on two VLC-backed WPF controls at once,
 * with sound from the main one only. The static constructor builds both controls, the commands and
 * the file dialog, and wires the player events. Media changes prime the players, and play, pause
 * and stop events show or hide each control. When a clip ends, playback loops, moves to the next
 * queued file or stops. Commands reach Play, Stop and the add and remove handlers, which share
 * static state through Binder, so NewBinder must run before any command or player event fires.
 */
using TorroNix;
using ExtremeTimer.Settings;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using TriviaEngine;
using TriviaEngine.Abstract;
using TriviaEngine.Models;
using TriviaEngine.UI;
using Vlc.DotNet.Core;
using Vlc.DotNet.Forms;
using Vlc.DotNet.Wpf;

namespace ExtremeTimer.Models
{
    internal static class VideoModel
    {
        #region Object Variable(s)
        private static readonly XDocument _xdDefault;
        private static readonly DirectoryInfo _diVideoFileDirectory;
        private static FileInfo _fiSelectedVideoFile;
        private static readonly ObservableCollection<FileInfo> _ocfiVideoFiles;
        private static readonly InvokableCommand _icAddVideoFile, _icRemoveVideoFile;
        private static readonly OpenFileDialog _ofdVideoBrowser;
        private static Task<FileInfo[]> _videoTask;
        /// <summary>
        /// Attached to the main player's current media and detached before its media is replaced,
        /// so only one media item at a time raises IsPlaying changes.
        /// </summary>
        private static readonly EventHandler<VlcMediaStateChangedEventArgs> _stateChanged;
        /// <summary>
        /// Add and remove are disabled while a clip plays; Play is disabled while the clock is
        /// running.
        /// </summary>
        private static readonly CanExecuteRoutedEventHandler _notIfPlaying, _notIfRunning;
        /// <summary>
        /// Null means a single clip is playing; otherwise it holds the files still to play, in list
        /// order.
        /// </summary>
        private static Queue<FileInfo> _qfiPlaybackQueue;
        private static readonly InvokableCommand _icPlayCommand, _icStopCommand;
        /// <summary>
        /// Set by the MediaChanged handlers so that Play and _loopOrNext can wait for both players
        /// to finish preparing before starting them.
        /// </summary>
        private static Task _mainChangingTask, _secondaryChangingTask;
        private static readonly Vlc.DotNet.Wpf.VlcControl _vlcMain, _vlcSecondary;
        #endregion
        #region Constructor(s)
        static VideoModel()
        {
            // The IsPlaying setter ignores the value it is given; assigning it only raises the
            // property change and re-queries command state.
            _stateChanged = (S, E) => { Binder.IsPlaying = MainPlayer.IsPlaying; };
            _notIfPlaying = (S, E) => { E.CanExecute = !Binder.IsPlaying; };
            _notIfRunning = (S, E) => { E.CanExecute = ClockConfig.Instance.State != ClockState.Running; };

            // Outside runtime (for example in a designer) none of the folder, command or player
            // fields are created; only _xdDefault is built.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                _diVideoFileDirectory = DranoLia.MyDocumentsDirectory.CreateSubdirectory("Videos");
                // Sorted by name only here; files copied in later are appended to the end.
                _ocfiVideoFiles = new ObservableCollection<FileInfo>(_diVideoFileDirectory.GetFiles().OrderBy((FI) => { return FI.Name; }));
                _icAddVideoFile = new InvokableCommand(_addVideoFile); _icAddVideoFile.CanRun += _notIfPlaying;
                _icRemoveVideoFile = new InvokableCommand(_removeVideoFile); _icRemoveVideoFile.CanRun += _notIfPlaying;
                _ofdVideoBrowser = new OpenFileDialog() { Filter = $"Video Files|{MediaModel.VideoFilterString}", Multiselect = true, Title = "Select Video File" };
                // The dialog raises FileOk before ShowDialog returns, so _videoTask already holds
                // the running copy when _addVideoFile awaits it.
                _ofdVideoBrowser.FileOk += (S, E) => { _videoTask = _videoFilesAdded(); };
                _icPlayCommand = new InvokableCommand(Play); _icPlayCommand.CanRun += _notIfRunning;
                _icStopCommand = new InvokableCommand(Stop);
                _vlcMain = new Vlc.DotNet.Wpf.VlcControl() { Visibility = Visibility.Hidden };
                _vlcSecondary = new Vlc.DotNet.Wpf.VlcControl() { Visibility = Visibility.Hidden };
                // Both players ask for the native library folder when they initialise, which is
                // why this handler must be attached before EndInit.
                MainPlayer.VlcLibDirectoryNeeded += _directoryNeeded;
                SecondaryPlayer.VlcLibDirectoryNeeded += _directoryNeeded;
                MainPlayer.Playing += async (S, E) => { await MainParent.InvokeIfNeeded(() => { return MainParent.Visibility = Visibility.Visible; }); };
                MainPlayer.Paused += async (S, E) => { await MainParent.InvokeIfNeeded(() => { return MainParent.Visibility = Visibility.Hidden; }); };
                MainPlayer.Stopped += async (S, E) => { await MainParent.InvokeIfNeeded(() => { return MainParent.Visibility = Visibility.Hidden; }); };
                SecondaryPlayer.Playing += async (S, E) => { await SecondaryParent.InvokeIfNeeded(() => { return SecondaryParent.Visibility = Visibility.Visible; }); };
                SecondaryPlayer.Paused += async (S, E) => { await SecondaryParent.InvokeIfNeeded(() => { return SecondaryParent.Visibility = Visibility.Hidden; }); };
                SecondaryPlayer.Stopped += async (S, E) => { await SecondaryParent.InvokeIfNeeded(() => { return SecondaryParent.Visibility = Visibility.Hidden; }); };
                // The loop-or-next logic runs through MainParent's InvokeIfNeeded, so it is
                // dispatched through the WPF control rather than from the player callback
                // directly.
                MainPlayer.EndReached += async (S, E) => { await MainParent.InvokeIfNeeded(_loopOrNext); };
                MainPlayer.MediaChanged += (S, E) => { _mainChangingTask = _mainMediaChangedAsync(); };
                SecondaryPlayer.MediaChanged += (S, E) => { _secondaryChangingTask = _secondaryMediaChangedAsync(); };
                // EndInit is called only after every handler is attached, so no early event is
                // missed.
                MainPlayer.EndInit();
                SecondaryPlayer.EndInit();
                // Both controls are placed in row 1 spanning two columns of whatever Grid hosts
                // them, so they overlay the same area.
                Grid.SetRow(MainParent, 1);
                Grid.SetColumnSpan(MainParent, 2);
                Grid.SetRow(SecondaryParent, 1);
                Grid.SetColumnSpan(SecondaryParent, 2);
            }
            _xdDefault = new XDocument(XmlModel._XDocumentHeader,
                newElement()
                );
        }
        #endregion
        #region Method(s)
        /// <summary>
        /// The stored value NONE marks that no clip is chosen; IsLooping and IsHostRemoteVideo
        /// compare file names against it.
        /// </summary>
        public static XElement newElement() => new XElement("VideoSettings", new XElement("LoopingVideo", "NONE"), new XElement("CompletionVideo", "NONE"));

        /// <summary>
        /// Replaces the shared Binder that every command and player event reads.
        /// </summary>
        public static ViewModelBinder NewBinder() { return Binder = new ViewModelBinder(); }

        public static ViewModelBinder NewBinder(XElement source) { return Binder = new ViewModelBinder(source); }

        private static async void _addVideoFile()
        {
            if (_ofdVideoBrowser.ShowDialog().GetValueOrDefault(false))
            {
                SimpleMessage.ShowAsync($"Copying Video(s)... To {Environment.NewLine+_diVideoFileDirectory.FullName+Environment.NewLine}This may take a while...");
                // A null result falls back to a one-element array holding null, so the selection
                // is cleared. Otherwise the first picked file becomes selected.
                Binder.SelectedVideoFile = (await _videoTask ?? new FileInfo[1]).First();
                SimpleMessage.CloseAsync();
            }
        }

        /// <summary>
        /// Copies all chosen files at the same time and returns their target paths in the order
        /// they were picked.
        /// </summary>
        private static async Task<FileInfo[]> _videoFilesAdded() => await Task.WhenAll(_ofdVideoBrowser.FileNames.Select((fi) => { return _copyFile(new FileInfo(fi)); }));

        private static async Task<FileInfo> _copyFile(FileInfo sourceFile)
        {
            FileInfo targetFile = new FileInfo(Path.Combine(_diVideoFileDirectory.FullName, sourceFile.Name));
            // An existing file with the same name is kept and not overwritten. The target path is
            // still returned, so picking a.mp4 twice selects the copy already in the folder.
            if (sourceFile.Exists && !targetFile.Exists)
            {
                using (FileStream fsSource = sourceFile.OpenRead())
                {
                    using (FileStream fsTarget = targetFile.Create())
                    {
                        await fsSource.CopyToAsync(fsTarget);
                    }
                }
                // Only newly copied files are added to the list, so it gains no duplicates.
                _ocfiVideoFiles.Add(targetFile);
            }
            return targetFile;
        }

        private static void _removeVideoFile()
        {
            if (MessageBox.Show($"{Binder.SelectedVideoFile?.Name} will be deleted.\r\nThis cannot be undone.\r\nAre you certain?\r\n( Yes = Delete File )\r\n( No = Do Not Delete File )","Delete File?",MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                Binder.SelectedVideoFile?.Delete();
                Binder.VideoFiles.Remove(Binder.SelectedVideoFile);
                // After a delete, the selection moves to the first remaining file, or to null when
                // the list is empty.
                Binder.SelectedVideoFile = Binder.VideoFiles.FirstOrDefault();
            }
        }

        /// <summary>
        /// args is either a FileInfo, or an object array whose first item is the FileInfo and whose
        /// last item is a bool asking to play the rest of the list afterwards.
        /// </summary>
        public static async void Play(object args) 
        {
            if (ClockConfig.Instance.State == ClockState.Running) { return; }
            FileInfo fiVideo;
            bool blnPlayRemaining = false;
            if (args is Object[])
            {
                fiVideo = (args as Object[]).First() as FileInfo;
                blnPlayRemaining = (bool)(args as Object[]).Last();
            }
            else { fiVideo = args as FileInfo; }
            // With no clip selected there is nothing to play.
            if (fiVideo == null) { return; }
            VlcMedia currentMedia = MainPlayer.GetCurrentMedia();
            // Unhooks the old media before switching, so its state changes no longer update
            // IsPlaying.
            if (currentMedia != null) { currentMedia.StateChanged -= _stateChanged; }
            MainPlayer.SetMedia(fiVideo);
            SecondaryPlayer.SetMedia(fiVideo);
            // The queue starts after the selected file, not after fiVideo. With files [a,b,c,d]
            // and b selected it holds [c,d]. If the selection is not in the list, IndexOf gives
            // -1, so the whole list is queued.
            _qfiPlaybackQueue = blnPlayRemaining ? new Queue<FileInfo>(Binder.VideoFiles.Skip(Binder.VideoFiles.IndexOf(Binder.SelectedVideoFile) + 1)) : null;
            // Before any MediaChanged event has fired, a task field is null and a 10 ms delay is
            // awaited in its place.
            await Task.WhenAll(_mainChangingTask ?? Task.Delay(10), _secondaryChangingTask ?? Task.Delay(10));
            MainPlayer.Play();
            SecondaryPlayer.Play();
        }

        public static void Stop() 
        {
            MainPlayer.Stop(); 
            SecondaryPlayer.Stop(); 
        }

        /// <summary>
        /// The library folder is always the x86 one, taken from the 32-bit common program files
        /// folder on 64-bit Windows and the plain common program files folder otherwise.
        /// </summary>
        private static void _directoryNeeded(object sender, VlcLibDirectoryNeededEventArgs e) { e.VlcLibDirectory = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.CommonProgramFilesX86 : Environment.SpecialFolder.CommonProgramFiles), "MelleLix", "Vlc", "x86")); }

        /// <summary>
        /// Runs on a pool thread and hooks the IsPlaying updater onto the media the main player has
        /// just loaded.
        /// </summary>
        private static async Task _mainMediaChangedAsync() { await Task.Run(() => { MainPlayer.GetCurrentMedia().StateChanged += _stateChanged; }); }

        /// <summary>
        /// Primes the second player for a new clip. It starts playback, waits until it is Playing,
        /// then mutes and pauses it, and returns once it is both Paused and muted, or once the clip
        /// has stopped, ended or failed. This lets the later Play calls start both screens together
        /// with sound from the main player only.
        /// </summary>
        private static async Task _secondaryMediaChangedAsync()
        {
            SecondaryPlayer.Play();
            while (true)
            {
                switch (SecondaryPlayer.State)
                {
                    // break only leaves the switch, so the loop polls again just as the continue
                    // branches do.
                    case Vlc.DotNet.Core.Interops.Signatures.MediaStates.Opening: { await Task.Delay(10); break; }
                    case Vlc.DotNet.Core.Interops.Signatures.MediaStates.Buffering: { await Task.Delay(10); continue; }
                    case Vlc.DotNet.Core.Interops.Signatures.MediaStates.Playing: { SecondaryPlayer.Audio.IsMute = true; SecondaryPlayer.Pause(); await Task.Delay(10); continue; }
                    // Returns only once the player is both paused and muted; if it paused without
                    // being muted, it mutes and checks again.
                    case Vlc.DotNet.Core.Interops.Signatures.MediaStates.Paused: { if (SecondaryPlayer.Audio.IsMute) { return; } SecondaryPlayer.Audio.IsMute = true; await Task.Delay(10); continue; }
                    case Vlc.DotNet.Core.Interops.Signatures.MediaStates.Stopped: case Vlc.DotNet.Core.Interops.Signatures.MediaStates.Ended: case Vlc.DotNet.Core.Interops.Signatures.MediaStates.Error: { return; }
                    default: { await Task.Delay(10); continue; }
                }
            }
        }

        private static async void _loopOrNext()
        {
            // With no queue, the clip is stopped and, if the selected file is the looping video,
            // both players start it again from the beginning.
            if (_qfiPlaybackQueue == null)
            {
                MainPlayer.Stop();
                SecondaryPlayer.Stop();
                if (Binder.IsLooping) { MainPlayer.Play(); SecondaryPlayer.Play(); }
            }
            else
            {
                MainPlayer.GetCurrentMedia().StateChanged -= _stateChanged;
                // When the queue runs dry it is refilled with the whole list, so after d in
                // [a,b,c,d] playback returns to a and keeps cycling.
                if (_qfiPlaybackQueue.Count == 0) { _qfiPlaybackQueue = new Queue<FileInfo>(Binder.VideoFiles); }
                FileInfo fiVideo = _qfiPlaybackQueue.Dequeue();
                MainPlayer.SetMedia(fiVideo);
                SecondaryPlayer.SetMedia(fiVideo);
                await Task.WhenAll(_mainChangingTask ?? Task.Delay(10), _secondaryChangingTask ?? Task.Delay(10));
                MainPlayer.Play();
                SecondaryPlayer.Play();
            }
        }
        #endregion
        #region Current
        /// <summary>Returns the Current Instance of the <see cref="ViewModelBinder">Binding Class for this Model</see>.</summary>
        public static ViewModelBinder Binder { get; set; }
        #endregion
        #region InvokableCommand
        public static InvokableCommand AddVideoFile { get { return _icAddVideoFile; } }
        public static InvokableCommand RemoveVideoFile { get { return _icRemoveVideoFile; } }
        public static InvokableCommand PlayCommand { get { return _icPlayCommand; } }
        public static InvokableCommand StopCommand { get { return _icStopCommand; } }
        #endregion
        #region CommandBinding
        ///<summary>Returns All Command Bindings Placed on this Model.</summary>
        public static CommandBinding[] CommandBindings { get { return new InvokableCommand[] { AddVideoFile, RemoveVideoFile, PlayCommand, StopCommand }.GetCommandBindings().ToArray(); } }
        #endregion
        #region VlcControl
        public static Vlc.DotNet.Wpf.VlcControl MainParent { get { return _vlcMain; } }
        public static Vlc.DotNet.Wpf.VlcControl SecondaryParent { get { return _vlcSecondary; } }
        /// <summary>
        /// The Forms player inside each WPF control carries the playback methods and events; the
        /// WPF control itself is only shown or hidden.
        /// </summary>
        public static Vlc.DotNet.Forms.VlcControl MainPlayer { get { return _vlcMain.MediaPlayer; } }
        public static Vlc.DotNet.Forms.VlcControl SecondaryPlayer { get { return _vlcSecondary.MediaPlayer; } }
        #endregion
        #region Sub-Class(es)
        public class ViewModelBinder : XmlModel
        {
            protected override XDocument Default { get { return _xdDefault; } }

            /// <summary>
            /// Both constructors start with the first file in the shared list selected, or null
            /// when the folder is empty.
            /// </summary>
            public ViewModelBinder() { SelectedVideoFile = VideoFiles.FirstOrDefault(); }

            public ViewModelBinder(XElement source) : base(source) { SelectedVideoFile = VideoFiles.FirstOrDefault(); }

            public DirectoryInfo VideoFileDirectory { get { return _diVideoFileDirectory; } }

            public ObservableCollection<FileInfo> VideoFiles { get { return _ocfiVideoFiles; } }

            /// <summary>
            /// The selection is static, so every binder instance shares it. The flag properties are
            /// re-raised here because they compare against the selection.
            /// </summary>
            public FileInfo SelectedVideoFile { get { return _fiSelectedVideoFile; } set { _fiSelectedVideoFile = value; OnPropertiesChanged("SelectedVideoFile", "IsLooping", "IsHostRemoteVideo"); } }

            /// <summary>
            /// Builds a path in the video folder from the stored name, so a stored NONE yields a
            /// file named NONE that normally matches no selection.
            /// </summary>
            public FileInfo LoopingVideo { get { return new FileInfo(Path.Combine(VideoFileDirectory.FullName, getFromElement<String>("LoopingVideo"))); } private set { setToElement("LoopingVideo", value?.Name); OnPropertyChanged("IsLooping"); } }

            public FileInfo HostRemoteVideo { get { return new FileInfo(Path.Combine(VideoFileDirectory.FullName,getFromElement<String>("CompletionVideo"))); } set { setToElement("CompletionVideo", value?.Name); OnPropertyChanged("IsHostRemoteVideo"); } }

            /// <summary>
            /// Setting true stores the selected file's name, for example intro.mp4, under
            /// LoopingVideo; setting false stores NONE.
            /// </summary>
            public Boolean IsLooping { get { return SelectedVideoFile?.Name == LoopingVideo.Name; } set { LoopingVideo = (value) ? SelectedVideoFile : new FileInfo("NONE"); } }

            /// <summary>
            /// Works the same way as IsLooping, but stores the name under the CompletionVideo
            /// element.
            /// </summary>
            public Boolean IsHostRemoteVideo { get { return SelectedVideoFile?.Name == HostRemoteVideo.Name; }set { HostRemoteVideo = (value) ? SelectedVideoFile : new FileInfo("NONE"); } }

            /// <summary>
            /// The getter reads the main player live, and the setter only notifies, so any value
            /// assigned is discarded.
            /// </summary>
            public Boolean IsPlaying { get { return VideoModel.MainPlayer.IsPlaying; } set { OnPropertyChanged("IsPlaying"); CommandManager.InvalidateRequerySuggested(); } }
        }
        #endregion
    }
}
