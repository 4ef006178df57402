using System;
using System.Windows.Forms;
using Transceiver;

namespace TransceiverExample {
  /// <summary>
  /// Lists the transceiver's messages and the remotes' presses, e.g. "1 A" typed on standard input
  /// through the device stand-in.
  /// </summary>
  static class Program {
    [STAThread]
    static void Main() {
      var form = new AwareForm { Text = "Transceiver Example" };
      var list = new ListBox { Dock = DockStyle.Fill };
      form.Controls.Add(list);

      // Presses come on the device's reading thread, so each line is added on the form's thread.
      void show(string line) => form.BeginInvoke((Action)(() => {
        list.Items.Add(line);
        Console.WriteLine(line);
      }));
      Wireless.MessageReceived += (sender, e) => show(e.Message);
      Wireless.ButtonPressed += (remote, button) => show($"Remote {remote}: {button}");

      Application.Run(form);
    }
  }
}
