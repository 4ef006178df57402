/*
 * Holds the captains mode settings and live state as a CaptainsMode XML element, and splits one
 * trivia round's questions into a sequence of CaptainsRoundModel rounds. _persistentRounds keeps
 * every round ever created and is what gets saved, while Rounds shows only the first
 * NumberOfRounds of them. _EnsureRounds keeps the two in step whenever the source is read,
 * NumberOfRounds changes or Prepare runs. Prepare must run before LoadNextRound: it deals
 * questions into Rounds and fills LoadedRounds, and each LoadNextRound call then moves the next
 * queued round into CurrentRound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;

using TriviaEngine;
using TriviaEngine.Models;
using TriviaEngine.Abstract;

using static TriviaEngine.Extensions;

namespace ExtremeAudiencePolling
{
   public class CaptainsModeModel : XmlModel
   {
      /// <summary>
      /// Never shrinks, so rounds hidden by a smaller NumberOfRounds keep their settings and come
      /// back if the count grows again; _EnsureRounds expects it to be set, which _ReadSource does
      /// first.
      /// </summary>
      private List<CaptainsRoundModel> _persistentRounds;
      private Queue<CaptainsRoundModel> _loadedRounds;
      private CaptainsRoundModel _currentRound;
      private bool _FinalRound;
      private static readonly XDocument _xdDefault;
      protected override XDocument Default
      {
         get
         {
            return _xdDefault;
         }
      }
      public override Action ReadSource
      {
         get
         {
            return _ReadSource;
         }
      }

      public override Action WriteSource
      {
         get
         {
            return _WriteSource;
         }
      }

      /// <summary>
      /// Always the same collection instance, filled and emptied in place so anything bound to
      /// Rounds keeps seeing changes.
      /// </summary>
      private readonly ObservableCollection<CaptainsRoundModel> _captainsRounds = new ObservableCollection<CaptainsRoundModel>();
      public CaptainsModeModel() : base()
      {
         ;
      }

      public CaptainsModeModel(XElement source) : base(source)
      {
         ;
      }

      private void _ReadSource()
      {
         // Rounds must be loaded before _EnsureRounds, which pads them up to NumberOfRounds and
         // rebuilds the visible Rounds list from them.
         _persistentRounds = new List<CaptainsRoundModel>(this.getModelCollectionFromElement<CaptainsRoundModel>("Rounds"));
         _EnsureRounds();
         CurrentRound = this.getModelFromElement<CaptainsRoundModel>("CurrentRound");
      }

      private void _WriteSource()
      {
         // Saves _persistentRounds, not Rounds, so rounds hidden by a lower NumberOfRounds are
         // written too.
         this.setModelCollectionToElement<CaptainsRoundModel>("Rounds", _persistentRounds);
         this.setModelToElement<CaptainsRoundModel>("CurrentRound", CurrentRound);
      }

      private void _EnsureRounds()
      {
         // New rounds are named from their 1-based position: with 2 stored rounds and
         // NumberOfRounds 4, this adds "Round 3" and "Round 4".
         while (_persistentRounds.Count < NumberOfRounds)
         {
            CaptainsRoundModel round = CaptainsRoundModel.New($"Round {_persistentRounds.Count + 1}");
            round.Changed += _changedEventHandler;
            _persistentRounds.Add(round);
         }

         // Rounds is kept as a prefix of _persistentRounds, so missing entries are taken from
         // where Rounds ends: 6 stored, NumberOfRounds 4 and Rounds holding 2 appends stored
         // rounds 3 and 4.
         if (NumberOfRounds > Rounds.Count)
         {
            _persistentRounds.Skip(Rounds.Count).Take(NumberOfRounds - Rounds.Count).ToList().ForEach(Rounds.Add);
         }
         else
         {
            while (Rounds.Count > NumberOfRounds)
            {
               Rounds.Remove(Rounds.Last());
            }
         }
      }

      public bool Prepare(RoundModel round)
      {
         _EnsureRounds();

         // All questions of every category in the given round, in category order; they are dealt
         // out to the captains rounds in this order.
         List<QuestionModel> questions = round.Categories.SelectMany(CM => CM.Questions).ToList();
         bool success = true;
         // Automatic mode splits the questions evenly by integer division, at least one per round:
         // 18 questions over 4 rounds gives 4 each, and the remaining 2 go unused.
         int questionsPerRound = AutomateQuestionsPerRound ? Math.Max(1, questions.Count / NumberOfRounds) : QuestionsPerRound;
         // If the rounds cannot all be filled, fewer are made: 5 per round over 4 rounds needs 20,
         // so with 18 questions 18 / 5 = 3 rounds are created; with no questions at all it still
         // makes 1 empty round.
         int roundsToCreate = (questionsPerRound * NumberOfRounds) > questions.Count ? Math.Max(1, questions.Count / questionsPerRound) : NumberOfRounds;

         if (!AutomateQuestionsPerRound && questionsPerRound != QuestionsPerRound)
         {
            success = false;
            Dialogues.Warning(
               $"There were not enough questions in the selected round ({round.Name})\r\n" +
               $"to create rounds with the desired number of questions per round ({QuestionsPerRound}).\r\n" +
               $"To compensate, each round will have {questionsPerRound} questions."
               , "Questions Per Round Truncated");
         }

         if (roundsToCreate != NumberOfRounds)
         {
            success = false;
            Dialogues.Warning(
               $"There were not enough questions in the selected round ({round.Name})\r\n" +
               $"to create the desired number of rounds ({NumberOfRounds}).\r\n" +
               $"To compensate, {roundsToCreate} rounds will be created."
               , "Number Of Rounds Truncated");
         }

         // _EnsureRounds has just made Rounds hold NumberOfRounds entries and, for NumberOfRounds
         // of at least 1, roundsToCreate is never larger, so this only removes trailing rounds;
         // they stay in _persistentRounds.
         while (Rounds.Count != roundsToCreate)
         {
            Rounds.Remove(Rounds.Last());
         }

         foreach (CaptainsRoundModel roundModel in Rounds)
         {
            // Each round takes the next block of up to questionsPerRound questions; Math.Min keeps
            // Take and Skip within the remaining list, so a round left without questions gets an
            // empty queue.
            roundModel.Questions = new Queue<QuestionModel>(questions.Take(Math.Min(questionsPerRound, questions.Count)));
            questions = questions.Skip(Math.Min(questionsPerRound, questions.Count)).ToList();
         }

         // Queues the rounds in display order for LoadNextRound; the setter also signals
         // RoundsRemaining.
         LoadedRounds = new Queue<CaptainsRoundModel>(Rounds);
         return success;
      }

      public void LoadNextRound()
      {
         // With no rounds queued, or before Prepare, nothing changes and CurrentRound keeps its
         // last value.
         if (RoundsRemaining > 0)
         {
            CurrentRound = LoadedRounds.Dequeue();
            // RoundsRemaining is computed from the queue, so its change has to be raised by hand
            // after Dequeue.
            OnPropertyChanged("RoundsRemaining");
            // True once the round just loaded was the last one in the queue.
            FinalRound = (RoundsRemaining == 0);
         }
      }

      public bool FinalRound
      {
         get
         {
            return _FinalRound;
         }
         set
         {
            SetValue(ref _FinalRound, value);
         }
      }

      /// <summary>
      /// False by default.
      /// </summary>
      public bool Unlocked
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public bool IsActive
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public bool AutomateQuestionsPerRound
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public int NumberOfRounds
      {
         get
         {
            return getFromRootAttribute<int>();
         }
         set
         {
            setToRootAttribute<int>(value);
            // Changing the count immediately resizes Rounds from the stored rounds.
            _EnsureRounds();
         }
      }

      public int QuestionsPerRound
      {
         get
         {
            return getFromRootAttribute<int>();
         }
         set
         {
            setToRootAttribute<int>(value);
         }
      }

      public int RoundsRemaining
      {
         get
         {
            return LoadedRounds?.Count ?? 0;
         }
      }

      public ObservableCollection<CaptainsRoundModel> Rounds
      {
         get
         {
            return _captainsRounds;
         }
      }

      public Queue<CaptainsRoundModel> LoadedRounds
      {
         get
         {
            return _loadedRounds;
         }
         set
         {
            _loadedRounds = value;
            OnPropertiesChanged(new string[]{"LoadedRounds", "RoundsRemaining"});
         }
      }

      public CaptainsRoundModel CurrentRound
      {
         get
         {
            return _currentRound;
         }
         set
         {
            // While a game is running, the timers of the outgoing round are stopped before it is
            // replaced; CurrentRound here still reads the old value.
            if(Program.Instance.IsGameOn) TimersModel.Stop(CurrentRound?.Timers);
            _currentRound = value;
            OnPropertiesChanged(new string[]{"CurrentRound"});
         }
      }

      static CaptainsModeModel()
      {
         _xdDefault = new XDocument(_XDocumentHeader, newElement());
      }

      public static XElement newElement()
      {
         // Default settings: locked, inactive, 4 rounds of 5 questions with automatic sizing off,
         // an empty Rounds list and an empty CurrentRound element; the two integers are written in
         // the form ToBase64String produces.
         return new XElement("CaptainsMode", 
            new XAttribute("Unlocked", bool.FalseString),
            new XAttribute("IsActive", bool.FalseString),
            new XAttribute("NumberOfRounds", 4.ToBase64String()),
            new XAttribute("AutomateQuestionsPerRound", bool.FalseString),
            new XAttribute("QuestionsPerRound", 5.ToBase64String()),
            new XElement("Rounds"),
            CaptainsRoundModel.newElement("CurrentRound"));
      }

      public static CaptainsModeModel New()
      {
         return new CaptainsModeModel();
      }
   }
}
