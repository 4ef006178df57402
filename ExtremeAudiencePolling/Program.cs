/*
 * Runs the polling game's host side. Main sets the shared folders, copies the bundled graphics,
 * creates the program and then the settings, and calls _Start before Run; _Start loads the trivia
 * sets and hooks the transceiver's events, moving each press onto the UI thread before it reaches
 * the teams. The static constructor builds the commands, which act through Instance and Settings
 * only when run, and Commands hands them to the main window. A game goes _StartGame, then
 * _NextQuestion and _Reveal in turns, then _StopGame; these share the queue, the current question
 * and the timers, and raise change notices so views and command states follow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

using TorroNix;
using TriviaEngine;
using TriviaEngine.Models;
using Transceiver;

using static TriviaEngine.Abstract.SoundModelBase;

using Button = Transceiver.Button;

namespace ExtremeAudiencePolling
{
   /// <summary>
   /// Starts the game: loads the settings and the trivia sets, passes the remotes' answers to the
   /// teams, and runs the game's commands for the main window.
   /// </summary>
   public class Program : FentetorApp
   {
      #region Members

      /// <summary>
      /// Mask for HasFlag tests: Button.C (4) passes because 4 &amp; 15 is 4, while Button.Red (64)
      /// fails because 64 &amp; 15 is 0.
      /// </summary>
      private const Button _bAnswers = Button.A | Button.B | Button.C | Button.D;

      private static readonly DirectoryInfo _diGraphicsDirectory = DranoLia.AppDataDirectory.CreateSubdirectory("Graphics");
      /// <summary>
      /// One dialog per kind is reused; the image dialog's start folder is set again each time
      /// ImageBrowser is read.
      /// </summary>
      private static readonly OpenFileDialog _ofdImageBrowser = new OpenFileDialog { Filter = $"Images|{MediaModel.ImageFilterString}" };
      private static readonly OpenFileDialog _ofdMediaBrowser = new OpenFileDialog { Filter = $"Video Files|{MediaModel.VideoFilterString}" };
      /// <summary>
      /// Built once in the static constructor; their actions reach the running game through
      /// Instance.
      /// </summary>
      private static readonly InvokableCommand
         _icStartGame, _icStopGame, _icNextQuestion, _icReveal, _icNextCaptainsRound, _icOverrideResponses, _icResetTeams,
         _icSelectIntro, _icSelectOuttro;
      /// <summary>
      /// Null until Main assigns it, so Settings must not be read before that point.
      /// </summary>
      private static GameConfig _gcSettings;

      /// <summary>
      /// With Manual loading, the player only starts and stops through the Play and Stop calls
      /// below.
      /// </summary>
      private readonly MediaElement _meShowPlayer = new MediaElement { LoadedBehavior = MediaState.Manual };
      /// <summary>
      /// Filled only outside captains mode; in captains mode the questions come from the captains'
      /// round instead.
      /// </summary>
      private Queue<QuestionModel> _qQuestions;
      private List<RoundModel> _triviaSets;
      private RoundModel _currentRound;
      private QuestionModel _currentQuestion;
      private TimersModel _timers;
      private MediaModel _mmShowMedia;
      private bool _isGameOn, _isRevealed;
      private string _transceiverMessage;

      #endregion

      #region Startup

      /// <summary>
      /// WPF windows and dialogs need a single-threaded apartment.
      /// </summary>
      [STAThread]
      public static void Main(string[] args)
      {
         AppWindowUri = new Uri("MainWindow.xaml", UriKind.Relative);
         RoundModel.ApplicationTriviaDirectory = DranoLia.MyDocumentsDirectory.CreateSubdirectory("Trivia");
         MediaModel.MediaDirectory = DranoLia.MyDocumentsDirectory.CreateSubdirectory("Media");
         // The rules and rounds name their default graphics, and look for them in GraphicsDirectory.
         new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Graphics")).GetFiles().ToList()
            .ForEach(FI => MediaModel.EnsureFile(FI, new FileInfo(Path.Combine(GraphicsDirectory.FullName, FI.Name))));
         // CaptainsModeModel asks Instance.IsGameOn while the settings load, so the program comes first.
         Program app = new Program();
         _gcSettings = new GameConfig();
         try
         {
            app._Start();
            app.Run();
         }
         catch (Exception ex)
         {
            // Set before the error dialogue; _Start warns at a later start when it finds the flag
            // set, then clears it.
            Settings.Crashed = true;
            manageCrash(ex);
         }
      }

      /// <summary>
      /// Runs before Run, so the trivia sets and event handlers exist before the main window binds
      /// to them.
      /// </summary>
      private void _Start()
      {
         if (Settings.Crashed)
         {
            Dialogues.Warning("The program stopped because of an error the last time it ran.", "Crash Detected");
            Settings.Crashed = false;
         }
         if (!Settings.DontShowFirstRunDialog)
         {
            Dialogues.ConfirmAction(
               "Trivia sets for this game are written with the Trivia Editor started with -Application ExtremeAudiencePolling.\r\n" +
               "Choose one, start the game and ask its questions; each remote answers for its team.\r\n\r\n" +
               "Show this message again at the next start?", "Extreme Audience Polling", null, () => Settings.DontShowFirstRunDialog = true);
         }
         // Each subdirectory of the trivia folder becomes one round, in GetDirectories' order.
         _triviaSets = RoundModel.ApplicationTriviaDirectory.GetDirectories().Select(RoundModel.LoadRound).ToList();
         // ImageBrowser opens in this remembered folder next time.
         _ofdImageBrowser.FileOk += (S, E) => Settings.LastSourceDirectory = new FileInfo(_ofdImageBrowser.FileName).Directory;
         _meShowPlayer.MediaOpened += _OnShowMediaOpened;
         // Wireless raises its events on the device's reading thread; InvokeIfNeeded moves the
         // work onto the UI thread before any bound property or team is touched.
         Wireless.MessageReceived += (S, E) => this.InvokeIfNeeded(() => TransceiverMessage = E.Message);
         Wireless.ButtonPressed += (remote, button) => this.InvokeIfNeeded(() => _ManageInput(remote, button));
      }

      /// <summary>
      /// CanRun handlers decide when each command is enabled: starting needs a chosen round and no
      /// running game, most others need a running game.
      /// </summary>
      static Program()
      {
         _icStartGame = new InvokableCommand(() => Instance._StartGame());
         _icStartGame.CanRun += (S, E) => E.CanExecute = !Instance.IsGameOn && Instance.CurrentRound != null;
         _icStopGame = new InvokableCommand(() => Instance._StopGame());
         _icStopGame.CanRun += (S, E) => E.CanExecute = Instance.IsGameOn;
         _icNextQuestion = new InvokableCommand(() => Instance._NextQuestion());
         _icNextQuestion.CanRun += (S, E) => E.CanExecute = Instance.IsGameOn;
         _icReveal = new InvokableCommand(() => Instance._Reveal());
         _icReveal.CanRun += (S, E) => E.CanExecute = Instance.IsGameOn && Instance.CurrentQuestion != null && !Instance.IsRevealed;
         _icNextCaptainsRound = new InvokableCommand(() => Instance._NextCaptainsRound());
         _icNextCaptainsRound.CanRun += (S, E) => E.CanExecute = Instance.IsGameOn && Settings.CaptainsMode.IsActive && Settings.CaptainsMode.RoundsRemaining > 0;
         // Arguments are an object array with the team first and the button last, as TeamModel's.
         _icOverrideResponses = new InvokableCommand(args => TeamModel.OverrideResponses((args as object[]).First() as TeamModel, (Button)(args as object[]).Last()));
         // A missing or malformed parameter makes the chain null, and null > 0 is false, so the
         // command is disabled.
         _icOverrideResponses.CanRun += (S, E) => E.CanExecute = ((E.Parameter as object[])?.First() as TeamModel)?.CaptainsOverrides > 0;
         _icResetTeams = new InvokableCommand(() =>
         {
            // Every team is reset, also those not playing now, and the ActiveTeams notice
            // refreshes the views.
            Settings.Teams.ForEach(TeamModel.Reset);
            Settings.OnPropertyChanged(nameof(GameConfig.ActiveTeams));
         });
         _icSelectIntro = new InvokableCommand(() => _SelectShowMedia(MM => Settings.Intro = MM));
         _icSelectOuttro = new InvokableCommand(() => _SelectShowMedia(MM => Settings.Outtro = MM));
      }

      #endregion

      #region Game

      /// <summary>
      /// Captains mode prepares the round and loads its first captains round, which regroups the
      /// teams; otherwise the teams are regrouped here and every question is queued, category by
      /// category in order.
      /// </summary>
      private void _StartGame()
      {
         if (Settings.CaptainsMode.IsActive)
         {
            Settings.CaptainsMode.Prepare(CurrentRound);
            _NextCaptainsRound();
         }
         else
         {
            _RegroupTeams();
            _qQuestions = new Queue<QuestionModel>(CurrentRound.Categories.SelectMany(CM => CM.Questions));
         }
         IsGameOn = true;
         _PlayShowMedia(Settings.Intro);
      }

      private void _StopGame()
      {
         // Stop accepts null, which Timers is before any question has been asked.
         TimersModel.Stop(Timers);
         // Locking stops late answer presses from reaching the teams once the game ends.
         Wireless.AreRemotesLocked = true;
         IsGameOn = false;
         CurrentQuestion = null;
         // The game is over, so its final round is too: all the teams and players come back.
         Settings.CaptainsMode.FinalRound = false;
         _RegroupTeams();
         _PlayShowMedia(Settings.Outtro);
      }

      private void _NextCaptainsRound()
      {
         Settings.CaptainsMode.LoadNextRound();
         _RegroupTeams();
      }

      /// <summary>
      /// NumberOfTeams and PlayersPerTeam read FinalRound; setting them again deals the players to
      /// the teams that now play and tells the views.
      /// </summary>
      private static void _RegroupTeams()
      {
         Settings.NumberOfTeams = Settings.NumberOfTeams;
         Settings.PlayersPerTeam = Settings.PlayersPerTeam;
      }

      private void _NextQuestion()
      {
         // The previous timer is stopped before Timers is replaced, or its countdown and think
         // music would keep running unseen.
         TimersModel.Stop(Timers);
         // Chosen per question, so switching captains mode between questions takes effect at the
         // next one.
         Timers = Settings.CaptainsMode.IsActive ? Settings.CaptainsMode.CurrentRound.Timers : Settings.Timers;
         CurrentQuestion = Settings.CaptainsMode.IsActive
            ? Settings.CaptainsMode.CurrentRound.GetNextQuestion()
            : (_qQuestions.Count > 0 ? _qQuestions.Dequeue() : null);
         // With no question left the game stays on and the remotes keep their lock state; only a
         // message is shown.
         if (CurrentQuestion == null)
         {
            Dialogues.Message("There are no questions left in this round.", "Round Over");
            return;
         }
         IsRevealed = false;
         // Old responses are cleared before the remotes unlock, so no stale answer is scored.
         Settings.ActiveTeams.ForEach(TeamModel.ClearResponses);
         Wireless.AreRemotesLocked = false;
         TimersModel.Start(Timers);
         if (Settings.Sounds.UseNextQuestionSound)
         {
            PlaySound(Settings.Sounds.NextQuestionSound);
         }
      }

      private void _Reveal()
      {
         TimersModel.Stop(Timers);
         Wireless.AreRemotesLocked = true;
         // IndexOf gets -1 when no answer is marked correct, because FirstOrDefault then gives
         // null.
         int correct = CurrentQuestion.Answers.IndexOf(CurrentQuestion.Answers.FirstOrDefault(AM => AM.IsCorrect));
         // Answers are A to D in order; a question without a correct answer is scored as TeamModel
         // weighs Pending.
         Button correctResponse = correct < 0 ? Button.Pending : (Button)(1 << correct);
         Settings.ActiveTeams.ForEach(TM => TM.EvaluateResponses(correctResponse, Settings.Rules.PenalizeWrongAnswers, Settings.CaptainsMode.IsActive, Settings.Rules.QuestionValue));
         if (Settings.Sounds.UseAnswerRevealSound)
         {
            PlaySound(Settings.Sounds.AnswerRevealSound);
         }
         IsRevealed = true;
         // Scores changed inside the teams, so the list's notice makes the views read them again.
         Settings.OnPropertyChanged(nameof(GameConfig.ActiveTeams));
      }

      /// <summary>
      /// Remotes are dealt to the playing teams as GameConfig deals the players: in blocks of
      /// PlayersPerTeam.
      /// </summary>
      private static void _ManageInput(int remote, Button button)
      {
         List<TeamModel> teams = Settings.ActiveTeams;
         // E.g. with 3 players per team, remote 7 is team (7 - 1) / 3 = 2 and player (7 - 1) % 3 =
         // 0, the first player of the third team. Answer presses always carry a number of 1 or
         // more, since Wireless numbers a remote at its first answer press.
         int team = (remote - 1) / Settings.PlayersPerTeam;
         // Remotes past the last playing team's block and non-answer buttons are ignored.
         if (team < teams.Count && _bAnswers.HasFlag(button))
         {
            TeamModel.ManageInput(teams[team], (remote - 1) % Settings.PlayersPerTeam, button);
         }
      }

      /// <summary>
      /// Copies the chosen file into the media folder and stores it, from its start to its end.
      /// </summary>
      private static void _SelectShowMedia(Action<MediaModel> store)
      {
         // ShowDialog returns null or false when the dialog is cancelled or closed, and nothing is
         // stored then.
         if (_ofdMediaBrowser.ShowDialog() != true)
         {
            return;
         }
         FileInfo source = new FileInfo(_ofdMediaBrowser.FileName);
         // The stored model points at the copy in the media folder under the same name, not at the
         // chosen file.
         FileInfo media = new FileInfo(Path.Combine(MediaModel.MediaDirectory.FullName, source.Name));
         MediaModel.EnsureFile(source, media);
         store(MediaModel.New(0d, 1d, 1d, media));
      }

      private void _PlayShowMedia(MediaModel media)
      {
         // A model without a file plays nothing and leaves any current playback as it is.
         if (media.MediaFile == null)
         {
            return;
         }
         // Remembered so the opened handler uses this media's positions and can tell whether newer
         // media replaced it.
         _mmShowMedia = media;
         // Only a changed Source opens the media again, and its start and end wait for the opening.
         _meShowPlayer.Source = null;
         _meShowPlayer.Source = new Uri(media.MediaFile.FullName);
         _meShowPlayer.Play();
      }

      private async void _OnShowMediaOpened(object sender, RoutedEventArgs e)
      {
         MediaModel media = _mmShowMedia;
         TimeSpan length = _meShowPlayer.NaturalDuration.TimeSpan;
         // StartPosition is a fraction of the length: 60 s of media with 0.25 starts at 15 s.
         _meShowPlayer.Position = TimeSpan.FromTicks((long)(length.Ticks * media.StartPosition));
         _meShowPlayer.SpeedRatio = media.Rate;
         // The span is scaled by the speed: 60 s, from 0.25 to 0.75 at Rate 2, plays 30 s of media
         // in 15 s.
         await Task.Delay(TimeSpan.FromTicks((long)(length.Ticks * (media.EndPosition - media.StartPosition) / media.Rate)));
         // Media started during the wait is left playing; only the media that opened this wait is
         // stopped.
         if (_mmShowMedia == media)
         {
            _meShowPlayer.Stop();
         }
      }

      #endregion

      #region Properties

      /// <summary>
      /// Null when the running application is not this Program.
      /// </summary>
      public static Program Instance => Current as Program;
      public static GameConfig Settings => _gcSettings;
      public static DirectoryInfo GraphicsDirectory => _diGraphicsDirectory;
      public static OpenFileDialog ImageBrowser
      {
         get
         {
            // Null when no image folder has been remembered yet.
            _ofdImageBrowser.InitialDirectory = Settings.LastSourceDirectory?.FullName;
            return _ofdImageBrowser;
         }
      }

      public List<RoundModel> TriviaSets => _triviaSets;
      public MediaElement ShowPlayer => _meShowPlayer;

      /// <summary>
      /// Set from outside the game logic when a trivia set is chosen; the start command stays
      /// disabled while it is null.
      /// </summary>
      public RoundModel CurrentRound
      {
         get => _currentRound;
         set
         {
            _currentRound = value;
            OnPropertyChanged(nameof(CurrentRound));
         }
      }

      public bool IsGameOn
      {
         get => _isGameOn;
         private set
         {
            _isGameOn = value;
            OnPropertyChanged(nameof(IsGameOn));
         }
      }

      public QuestionModel CurrentQuestion
      {
         get => _currentQuestion;
         private set
         {
            _currentQuestion = value;
            OnPropertyChanged(nameof(CurrentQuestion));
         }
      }

      public bool IsRevealed
      {
         get => _isRevealed;
         private set
         {
            _isRevealed = value;
            OnPropertyChanged(nameof(IsRevealed));
         }
      }

      /// <summary>
      /// The answer timer of the question asked last: the captains' round's while captains mode is
      /// on, else the game's.
      /// </summary>
      public TimersModel Timers
      {
         get => _timers;
         private set
         {
            _timers = value;
            OnPropertyChanged(nameof(Timers));
         }
      }

      public string TransceiverMessage
      {
         get => _transceiverMessage;
         private set
         {
            _transceiverMessage = value;
            OnPropertyChanged(nameof(TransceiverMessage));
         }
      }

      #endregion

      #region Commands & Command Bindings

      public static InvokableCommand StartGameCommand => _icStartGame;
      public static InvokableCommand StopGameCommand => _icStopGame;
      public static InvokableCommand NextQuestionCommand => _icNextQuestion;
      public static InvokableCommand RevealCommand => _icReveal;
      public static InvokableCommand NextCaptainsRoundCommand => _icNextCaptainsRound;
      public static InvokableCommand OverrideResponsesCommand => _icOverrideResponses;
      public static InvokableCommand ResetTeamsCommand => _icResetTeams;
      public static InvokableCommand SelectIntroCommand => _icSelectIntro;
      public static InvokableCommand SelectOuttroCommand => _icSelectOuttro;
      /// <summary>
      /// Builds a new array on each read: the game's commands, the two graphic-selection commands
      /// and the teams' commands, as bindings for MainWindow.
      /// </summary>
      public static CommandBinding[] Commands => new[]
      {
         _icStartGame, _icStopGame, _icNextQuestion, _icReveal, _icNextCaptainsRound, _icOverrideResponses, _icResetTeams,
         _icSelectIntro, _icSelectOuttro, RulesModel.SelectGraphicCommand, CaptainsRoundModel.SelectStandbyGraphicCommand
      }.GetCommandBindings().Concat(TeamModel.Commands).ToArray();

      #endregion
   }
}
