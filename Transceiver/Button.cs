using System;

namespace Transceiver {
  /// <summary>
  /// The buttons of the remotes: A to D answer, Pending stands for no answer yet, and Yellow, Red,
  /// Green, White and Winner are the host remote's. Each is its own bit, so answers can be
  /// combined into a mask.
  /// </summary>
  [Flags]
  public enum Button {
    A = 1 << 0,
    B = 1 << 1,
    C = 1 << 2,
    D = 1 << 3,
    Pending = 1 << 4,
    Yellow = 1 << 5,
    Red = 1 << 6,
    Green = 1 << 7,
    White = 1 << 8,
    Winner = 1 << 9
  }
}
