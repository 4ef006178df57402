namespace Transceiver {
  /// <summary>
  /// What a remote's LED shows.
  /// </summary>
  public enum LEDState { Off, On, SlowBlink, FastBlink }
}
