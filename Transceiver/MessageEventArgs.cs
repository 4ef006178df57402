using System;

namespace Transceiver {
  /// <summary>
  /// Passed as an argument whenever an event needs to send a message.
  /// </summary>
  public class MessageEventArgs : EventArgs {
    /// <summary>
    /// The constructor is internal, so only this assembly can create these; the message cannot be
    /// changed afterwards.
    /// </summary>
    internal MessageEventArgs(string Message) {
      this.Message = Message;
    }

    /// <summary>
    /// The event message.
    /// </summary>
    public string Message {
      get;
      private set;
    }
  }
}
