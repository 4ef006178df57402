/*
 * Drives the Wireless static layer through a fake device. A form subclass receives device-change
 * messages, Console input supplies the lines the transceiver reads, and Console output collects
 * the frames written to it. The constructor swaps the output, subscribes to messages and presses,
 * and sets Device.Present false before showing the form. Dispose unlocks the remotes,
 * unsubscribes, sets Present back to true and restores both console streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Transceiver;
using TransceiverDevice;
using Xunit;
using Button = Transceiver.Button;

namespace Suite.Tests {
  // Wireless and the console are shared state: the tests stay in this one class, which runs them
  // one at a time, and each puts back what it changed.
  public class TransceiverTests : IDisposable {
    /// <summary>
    /// Exposes WndProc so a test can push a WM_DEVICECHANGE message (0x219) to the form, as Windows
    /// would.
    /// </summary>
    private class DeviceForm : AwareForm {
      public void DeviceChange(int wParam) {
        var m = Message.Create(Handle, 0x219, (IntPtr)wParam, IntPtr.Zero);
        WndProc(ref m);
      }
    }

    private readonly TextReader _in = Console.In;
    private readonly TextWriter _out = Console.Out;
    /// <summary>
    /// Receives everything written to Console.Out; sent() reads it back as lines.
    /// </summary>
    private readonly StringWriter _frames = new StringWriter();
    private readonly List<string> _messages = new List<string>();
    /// <summary>
    /// Presses are added from the device's reading thread and read from the test thread, so both
    /// sides take the lock.
    /// </summary>
    private readonly List<(int, Button)> _presses = new List<(int, Button)>();
    private readonly DeviceForm _form = new DeviceForm();

    public TransceiverTests() {
      Console.SetOut(_frames);
      Wireless.MessageReceived += onMessage;
      Wireless.ButtonPressed += onPress;
      // Present starts false, so showing the form does not connect. Showing a form while the
      // device is present connects at once, as the last test shows.
      Device.Present = false;
      _form.Show();
    }

    public void Dispose() {
      Wireless.AreRemotesLocked = false;
      _form.Dispose();
      Wireless.MessageReceived -= onMessage;
      Wireless.ButtonPressed -= onPress;
      Device.Present = true;
      Console.SetIn(_in);
      Console.SetOut(_out);
    }

    private void onMessage(object sender, MessageEventArgs e) => _messages.Add(e.Message);

    private void onPress(int remote, Button button) {
      lock (_presses)
        _presses.Add((remote, button));
    }

    /// <summary>
    /// Sets the input lines before marking the device present, so they are in place when reading
    /// starts. It then sends DBT_DEVICEARRIVAL (0x8000), which connects.
    /// </summary>
    private void plugIn(string presses = "") {
      Console.SetIn(new StringReader(presses));
      Device.Present = true;
      _form.DeviceChange(0x8000);
    }

    // The presses come on the device's reading thread: waits up to 5 s for the last one.
    private (int, Button)[] waitFor(Button last) {
      // At i == 100, after 100 sleeps of 50 ms, it returns whatever presses have come so far, and
      // the test's assert then fails on them.
      for (var i = 0; ; i++) {
        lock (_presses)
          if (i == 100 || _presses.Any(p => p.Item2 == last))
            return _presses.ToArray();
        Thread.Sleep(50);
      }
    }

    /// <summary>
    /// RemoveEmptyEntries turns no output into an empty array, which is what Assert.Empty expects.
    /// </summary>
    private string[] sent() => _frames.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

    [Fact]
    public void ArrivalConnectsAndPassesPressesOnByRemoteNumber() {
      Assert.False(Wireless.IsConnected);
      plugIn("7 A\n3 B\n7 Blue\n7 3\n7 C\n");

      Assert.True(Wireless.IsConnected);
      Assert.Equal(new[] { "Transceiver connected." }, _messages);
      // Remotes keep their numbers for the whole run, so earlier tests may have numbered others.
      var presses = waitFor(Button.C);
      var first = presses[0].Item1;
      Assert.Equal(new[] { (first, Button.A), (first + 1, Button.B), (first, Button.C) }, presses);
    }

    [Fact]
    public void LockDropsAnswersButNotTheHostRemote() {
      Wireless.AreRemotesLocked = true;
      // With remotes locked, the answers A and D from remote 5 are dropped, while Yellow and
      // Winner still arrive.
      plugIn("5 A\n5 Yellow\n5 D\n5 Winner\n");

      Assert.Equal(new[] { Button.Yellow, Button.Winner }, waitFor(Button.Winner).Select(p => p.Item2).ToArray());
    }

    [Fact]
    public async Task FramesReachTheDeviceOnlyWhileConnected() {
      // SetScore is sent before plugIn, while disconnected, so it is absent from the frames. The
      // lock that follows goes out as LOCK 1.
      Wireless.callCommand("SetScore", "1", "10");
      plugIn();
      Wireless.AreRemotesLocked = true;
      Wireless.callCommand("SetName", "0", "Team 1");
      await Wireless.SetLED(LEDState.FastBlink, 1);
      // Fewer than 100 remotes answer in this run, so remote 100 has no id to address.
      await Wireless.SetLED(LEDState.On, 99, 1);

      Assert.Equal(new[] { "LOCK 1", "CMD SetName 0 Team 1", "LED ALL 1 FastBlink" }, sent());
    }

    [Fact]
    public async Task OnlyAnswersNumberRemotesAndAnLEDFrameNamesTheRemotesId() {
      // H presses come through as remote 0. The answers from Q and R take the next two numbers, in
      // order.
      plugIn("H Yellow\nQ A\nR B\nH Red\n");

      var presses = waitFor(Button.Red);
      var first = presses[1].Item1;
      Assert.Equal(new[] { (0, Button.Yellow), (first, Button.A), (first + 1, Button.B), (0, Button.Red) }, presses);
      // Of these two calls, only the one for first + 1, whose id is R, shows up as a frame.
      await Wireless.SetLED(LEDState.On, first, 1);
      await Wireless.SetLED(LEDState.On, first + 1, 1);
      Assert.Equal(new[] { "LED R 1 On" }, sent());
    }

    [Fact]
    public void RemovalOfTheTransceiverDropsIt() {
      plugIn();
      // DBT_DEVICEREMOVECOMPLETE (0x8004) leaves the connection up while Present is still true.
      // The same message drops it only after Present goes false.
      _form.DeviceChange(0x8004);
      Assert.True(Wireless.IsConnected);

      Device.Present = false;
      _form.DeviceChange(0x8004);
      // A command sent after the drop writes nothing, so sent() stays empty.
      Wireless.callCommand("SetName", "0", "Team 1");
      Assert.False(Wireless.IsConnected);
      Assert.Empty(sent());
      Assert.Equal(new[] { "Transceiver connected.", "Transceiver disconnected." }, _messages);
    }

    [Fact]
    public void AFormConnectsAtOnceAndClosingTheLastFormDrops() {
      Console.SetIn(new StringReader(""));
      Device.Present = true;
      using (var other = new DeviceForm()) {
        other.Show();
        Assert.True(Wireless.IsConnected);
        // With the other form still open, disposing _form keeps the connection.
        _form.Dispose();
        Assert.True(Wireless.IsConnected);
      }
      Assert.False(Wireless.IsConnected);
    }
  }
}
