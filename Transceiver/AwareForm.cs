using System;
using System.Windows.Forms;
using static Transceiver.Wireless;

namespace Transceiver {
  /// <summary>
  /// A Form that listens for wireless network connection changes.
  /// </summary>
  public class AwareForm : Form {
    private const int WM_DEVICECHANGE = 0x0219;

    /// <summary>
    /// On the creation of a handle, begins monitoring for wireless network changes.
    /// </summary>
    /// <param name="e">
    /// A <see cref="System.EventArgs"/> representing the event information.
    /// </param>
    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated(e);
      BeginMonitoring(this);
    }

    /// <summary>
    /// On the destruction of a handle, stops monitoring for wireless network changes.
    /// </summary>
    /// <param name="e">
    /// A <see cref="System.EventArgs"/> representing the event information.
    /// </param>
    protected override void OnHandleDestroyed(EventArgs e) {
      base.OnHandleDestroyed(e);
      // Forms can destroy and recreate a handle; monitoring stops here and starts again in
      // OnHandleCreated.
      StopMonitoring(this);
    }

    /// <summary>
    /// Overrides the WndProc method to handle device change messages.
    /// </summary>
    /// <param name="m">
    /// A message.
    /// </param>
    protected override void WndProc(ref Message m) {
      base.WndProc(ref m);
      if(m.Msg == WM_DEVICECHANGE) {
        // The base handler processes the message first; only device-change messages then pass
        // their WParam on as the state.
        HandleState(m.WParam);
      }
    }
  }
}
