using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using TransceiverDevice;

namespace Transceiver {
  /// <summary>
  /// The wireless transceiver: follows it as it is plugged in and removed, passes the remotes'
  /// presses on and sends commands, locks and LED states to the remotes.
  /// </summary>
  public static class Wireless {
    #region Non-Public Members

    private const int WM_DEVICECHANGE = 0x0219;
    private const int DBT_DEVICEARRIVAL = 0x8000;
    private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
    private const Button _bAnswers = Button.A | Button.B | Button.C | Button.D;

    private static readonly HashSet<object> _hsMonitors = new HashSet<object>();
    // The players' remotes keep their numbers for the life of the program, also across
    // reconnections.
    private static readonly Dictionary<byte[], int> _dctRemotes = new Dictionary<byte[], int>(new ByteArrayComparator());
    private static Device _dDevice;
    private static bool _bAreRemotesLocked;

    #endregion

    #region Events

    /// <summary>
    /// Announces each connection and disconnection of the transceiver.
    /// </summary>
    public static event EventHandler<MessageEventArgs> MessageReceived;

    /// <summary>
    /// Passes each press on as the remote's number (1-based, in the order the remotes first press
    /// an answer; 0 for a remote that never has, such as the host's) and its button. Raised on the
    /// device's reading thread.
    /// </summary>
    public static event Action<int, Button> ButtonPressed;

    #endregion

    #region Properties

    public static bool IsConnected => _dDevice != null;

    /// <summary>
    /// While true, answer presses (A to D) are not passed on; the host remote's buttons still are.
    /// Setting it sends a lock frame to the remotes.
    /// </summary>
    public static bool AreRemotesLocked {
      get => _bAreRemotesLocked;
      set {
        _bAreRemotesLocked = value;
        _send($"LOCK {(value ? 1 : 0)}");
      }
    }

    #endregion

    #region Monitoring

    public static void BeginMonitoring(Form form) {
      _hsMonitors.Add(form);
      _connect();
    }

    /// <summary>
    /// Hooks the window's messages so device changes reach <see cref="HandleState"/>, as
    /// <see cref="AwareForm"/> does for a form.
    /// </summary>
    public static void BeginMonitoring(Window window) {
      // The compiler keeps this lambda's delegate (a WPF type) in Wireless's lambda class; another
      // lambda in Wireless that captures nothing would need that class where WPF cannot load.
      HwndSource.FromHwnd(new WindowInteropHelper(window).Handle).AddHook(
        (IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) => {
          if (msg == WM_DEVICECHANGE)
            HandleState(wParam);
          return IntPtr.Zero;
        });
      _hsMonitors.Add(window);
      _connect();
    }

    /// <summary>
    /// Stops monitoring for the form; the device is dropped once nothing monitors any more.
    /// </summary>
    public static void StopMonitoring(Form form) {
      _hsMonitors.Remove(form);
      if (_hsMonitors.Count == 0)
        _disconnect();
    }

    /// <summary>
    /// Handles the WParam of a WM_DEVICECHANGE message.
    /// </summary>
    public static void HandleState(IntPtr wParam) {
      switch (wParam.ToInt32()) {
        case DBT_DEVICEARRIVAL:
          _connect();
          break;
        case DBT_DEVICEREMOVECOMPLETE:
          // Another device may have been removed; only a transceiver that is gone is dropped.
          if (!Device.Present)
            _disconnect();
          break;
      }
    }

    #endregion

    #region Remotes

    /// <summary>
    /// Sends a command to the remotes, e.g. <c>callCommand("SetName", "0", "Team 1")</c> sends
    /// <c>CMD SetName 0 Team 1</c>.
    /// </summary>
    public static void callCommand(string command, params string[] args) {
      _send(string.Join(" ", new[] { "CMD", command }.Concat(args)));
    }

    /// <summary>
    /// Sets an LED of every remote.
    /// </summary>
    public static Task SetLED(LEDState state, int led) {
      _send($"LED ALL {led} {state}");
      return Task.CompletedTask;
    }

    /// <summary>
    /// Sets an LED of the remote numbered remoteIndex + 1, by the id it reports; nothing is sent
    /// while no remote has that number.
    /// </summary>
    public static Task SetLED(LEDState state, int remoteIndex, int led) {
      byte[] id = _dctRemotes.FirstOrDefault(R => R.Value == remoteIndex + 1).Key;
      if (id != null)
        _send($"LED {Encoding.ASCII.GetString(id)} {led} {state}");
      return Task.CompletedTask;
    }

    #endregion

    #region Private Methods

    private static void _connect() {
      if (_dDevice != null || (_dDevice = Device.Open(_received)) == null)
        return;
      MessageReceived?.Invoke(null, new MessageEventArgs("Transceiver connected."));
    }

    private static void _disconnect() {
      if (_dDevice == null)
        return;
      _dDevice.Close();
      _dDevice = null;
      MessageReceived?.Invoke(null, new MessageEventArgs("Transceiver disconnected."));
    }

    private static void _send(string frame) {
      _dDevice?.Send(frame);
    }

    private static void _received(byte[] id, string text) {
      if (!Enum.TryParse(text, out Button button) || !Enum.IsDefined(typeof(Button), button))
        return;
      if (!_dctRemotes.TryGetValue(id, out var remote) && _bAnswers.HasFlag(button))
        _dctRemotes.Add(id, remote = _dctRemotes.Count + 1);

      if (!(_bAreRemotesLocked && _bAnswers.HasFlag(button)))
        ButtonPressed?.Invoke(remote, button);
    }

    #endregion
  }
}
