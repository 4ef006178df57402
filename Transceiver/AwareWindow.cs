using System;
using System.Windows;
using static Transceiver.Wireless;

namespace Transceiver {
  /// <summary>
  /// A window that listens for wireless network connection changes.
  /// </summary>
  public class AwareWindow : Window {
    /// <summary>
    /// Allows additional source initialization to occur.
    /// </summary>
    /// <param name="e">
    /// Information about the event.
    /// </param>
    protected override void OnSourceInitialized(EventArgs e) {
      base.OnSourceInitialized(e);
      // Runs after the base call, once WPF has created the window's native handle, so monitoring
      // can attach to it.
      BeginMonitoring(this);
    }
  }
}
