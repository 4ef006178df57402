/*
 * Round-trips a round through disk, using a fresh random temp folder set as
 * ApplicationTriviaDirectory and deleted at the end.
 */
using System.IO;
using System.Linq;
using TriviaEngine.Models;
using Xunit;

namespace Suite.Tests {
  public class RoundModelTests {
    // The editor's Save writes the set into the folder of its name, and Open reads it back.
    [Fact]
    public void ASavedSetOpensWithItsEdits() {
      RoundModel.ApplicationTriviaDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
      var round = RoundModel.New("Quiz", 1, 0);
      var question = QuestionModel.New("Question", "Capital of France?", 0);
      question.Answers.Add(AnswerModel.New("Paris", true));
      round.Categories.First().AddQuestion(question);
      // Renaming after creation checks that the saved folder follows the new name, Quiz 2, and not
      // the name the round was created with.
      round.Name = "Quiz 2";
      RoundModel.SaveRound(round);

      var opened = RoundModel.LoadRound(new DirectoryInfo(Path.Combine(RoundModel.ApplicationTriviaDirectory.FullName, "Quiz 2")));
      var answer = opened.Categories.Single().Questions.Single().Answers.Single();
      Assert.Equal(("Quiz 2", "Paris", true), (opened.Name, answer.Text, answer.IsCorrect));
      RoundModel.ApplicationTriviaDirectory.Delete(true);
    }
  }
}
