// Stand-in for Vlc.DotNet's WPF player element, which is not served here; it hosts the Windows
// Forms player control, so LibVLCSharp draws into that control's window handle.
using System.Windows.Forms.Integration;

namespace Vlc.DotNet.Wpf
{
    public class VlcControl : WindowsFormsHost
    {
        public VlcControl()
        {
            MediaPlayer = new Vlc.DotNet.Forms.VlcControl();
            Child = MediaPlayer;
        }

        public Vlc.DotNet.Forms.VlcControl MediaPlayer { get; }
    }
}
