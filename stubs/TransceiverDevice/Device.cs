// Stand-in for the wireless transceiver, a USB device that is not rebuilt here. Presses are typed
// on standard input as lines "<remote id> <button>"; each frame sent to the device is printed on
// standard output. It holds no game rules.
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace TransceiverDevice {
  public class Device {
    private readonly TextReader _trInput = Console.In;
    private readonly Action<byte[], string> _aReceived;
    private volatile bool _bClosed;

    private Device(Action<byte[], string> received) {
      _aReceived = received;
    }

    /// <summary>
    /// Whether the device is plugged in; tests clear it to simulate removal.
    /// </summary>
    public static bool Present { get; set; } = true;

    /// <summary>
    /// Opens the device, or returns null when it is not present. From then on each press is handed
    /// to received, as the remote's id bytes and the button's text, on a background thread.
    /// </summary>
    public static Device Open(Action<byte[], string> received) {
      if (!Present)
        return null;

      var device = new Device(received);
      new Thread(device.read) { IsBackground = true }.Start();
      return device;
    }

    public void Send(string frame) {
      Console.Out.WriteLine(frame);
    }

    public void Close() {
      _bClosed = true;
    }

    private void read() {
      string line;
      while ((line = _trInput.ReadLine()) != null && !_bClosed) {
        var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 2)
          _aReceived(Encoding.ASCII.GetBytes(parts[0]), parts[1].Trim());
      }
    }
  }
}
