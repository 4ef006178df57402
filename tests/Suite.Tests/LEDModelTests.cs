/*
 * Checks the list of states LEDModel offers, and that a state written through one LEDModel is read
 * back by another LEDModel wrapping the same element.
 */
using ExtremeTimer.Models;
using Transceiver;
using Xunit;

namespace Suite.Tests {
  public class LEDModelTests {
    [Fact]
    public void ChoicesLeaveOutSlowBlink() {
      Assert.Equal(new[] { LEDState.Off, LEDState.On, LEDState.FastBlink }, LEDModel.States);
    }

    [Fact]
    public void StateSurvivesReloadOfItsElement() {
      var element = LEDModel.newElement();
      new LEDModel(element).Paused = LEDState.FastBlink;
      Assert.Equal(LEDState.FastBlink, new LEDModel(element).Paused);
    }
  }
}
