/*
 * Checks that a new SoundsModel points ThinkMusicSound at the Think.mp3 file under the test's base
 * directory. Also checks that a sound set through one model over an element reads back from
 * another model.
 */
using System;
using System.IO;
using ExtremeAudiencePolling;
using Xunit;

namespace Suite.Tests {
  public class SoundsModelTests {
    [Fact]
    public void DefaultSoundIsTheShippedFallbackFile() {
      var sound = SoundsModel.New().ThinkMusicSound;
      Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds", "Think.mp3"), sound.FullName);
      Assert.True(sound.Exists);
    }

    [Fact]
    public void ChosenSoundIsKeptInItsElement() {
      var chosen = new FileInfo(Path.Combine(Path.GetTempPath(), "Fanfare.wav"));
      var element = SoundsModel.newElement();
      new SoundsModel(element).NextQuestionSound = chosen;
      Assert.Equal(chosen.FullName, new SoundsModel(element).NextQuestionSound.FullName);
    }
  }
}
