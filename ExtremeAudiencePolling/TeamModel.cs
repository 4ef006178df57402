/*
 * Holds one team's state as attributes of a "Team" XML element (name, score and captain overrides
 * left), plus a list of players whose last button press is tallied per button. The static
 * constructor builds the UI commands: prompts for name and score, and adding or removing a
 * response. Name and score changes are also sent over Wireless, keyed by the team's position in
 * ActiveTeams. Presses arrive through ManageInput, AddResponse or RemoveResponse, which change a
 * player's LastResponse and raise change notices for the affected counts. EvaluateResponses turns
 * those counts into score, and ClearResponses or Reset sets the players back to Pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Input;
using System.Xml.Linq;

using static TriviaEngine.Abstract.SoundModelBase;
using static TriviaEngine.Dialogues;
using static TriviaEngine.UI.InputDialog;

using TriviaEngine;
using TriviaEngine.Models;
using TriviaEngine.Abstract;
using Transceiver;

namespace ExtremeAudiencePolling
{
	public class TeamModel : XmlModel
	{
		#region Members

		static readonly InvokableCommand
			_icSetTeamNameCommand, _icSetTeamScoreCommand, _icAddResponseCommand, _icRemoveResponseCommand;

		private List<PlayerModel> _players;
		static readonly XDocument _xdDefault;

		#endregion

		#region Overrides

		override protected XDocument Default => _xdDefault;
		public override Action ReadSource { get => base.ReadSource; }
		public override Action WriteSource { get => base.WriteSource; }

		#endregion

		#region Constructors

		public TeamModel() : base() { }
		public TeamModel(XElement source) : base(source) { }

		#endregion

		#region Properties
		public string TeamName { get => getFromRootAttribute<string>(); set => setToRootAttribute(value); }
		public int Score { get => getFromRootAttribute<int>(); set => setToRootAttribute(value); }
		public int CaptainsOverrides { get => getFromRootAttribute<int>(); set => setToRootAttribute(value); }

		/// <summary>
		/// Counts players whose LastResponse bits all lie within index, so a combined index such as
		/// A|B counts answers of either button; a null player list yields 0.
		/// </summary>
		public int this[Button index] => Players?.Count(P => index.HasFlag(P.LastResponse)) ?? 0;
		public int A => this[Button.A];
		public int B => this[Button.B];
		public int C => this[Button.C];
		public int D => this[Button.D];
		public int Pending => this[Button.Pending];
		public List<PlayerModel> Players
		{
			get => _players;
			set
			{
				_players = value;
				_OnButtonsChanged();
			}
		}
		#endregion

		#region Methods
		static TeamModel()
		{
			// The argument must be an object[] whose first item is the team and whose last item is
			// the Button; if the first item is not a TeamModel, nothing happens.
			_icAddResponseCommand = new InvokableCommand(args => { ((args as object[]).First() as TeamModel)?.AddResponse((Button)(args as object[]).Last()); }); 
			_icRemoveResponseCommand = new InvokableCommand(args => { ((args as object[]).First() as TeamModel)?.RemoveResponse((Button)(args as object[]).Last()); });
			_icSetTeamNameCommand = new InvokableCommand(TM => _SetTeamName(TM as TeamModel));
			_icSetTeamScoreCommand = new InvokableCommand(TM => _SetTeamScore(TM as TeamModel));

			_xdDefault = new XDocument(_XDocumentHeader, newElement());
		}

		public static XElement newElement() => newElement("New Team");
		/// <summary>
		/// A new team starts with score 0 and two captain overrides, the same values _Reset
		/// restores.
		/// </summary>
		public static XElement newElement(string teamName) => new XElement("Team",
			new XAttribute("TeamName", teamName),
			new XAttribute("Score", 0.ToBase64String()),
			new XAttribute("CaptainsOverrides", 2.ToBase64String()));

		public static TeamModel New() => new TeamModel();
		private static void _SetTeamName(TeamModel toSetNameOn)
		{
			if (toSetNameOn == null) { return; }


			string teamName = GetInput("Name Team", "Enter Team Name");
			// Empty input keeps the current name, but SetName is still sent with that unchanged
			// name.
			toSetNameOn.TeamName = string.IsNullOrEmpty(teamName) ? toSetNameOn.TeamName : teamName;
			// The team's index in ActiveTeams tells the remote side which team to rename.
			Wireless.callCommand("SetName", Program.Settings.ActiveTeams.IndexOf(toSetNameOn).ToString(), toSetNameOn.TeamName);
		}
		private static void _SetTeamScore(TeamModel toSetScoreOn)
		{
			if (toSetScoreOn == null) { return; }

			string newScore = GetInput("Team Score", "Enter Team Score");
			bool nsIsInt = int.TryParse(newScore, out var parsedScore);
			// Empty input cancels: the score stays as it is and nothing is sent.
			if (string.IsNullOrEmpty(newScore)) { toSetScoreOn.Score = toSetScoreOn.Score; return; } 
			if (nsIsInt)
			{
				toSetScoreOn.Score = parsedScore;
				Wireless.callCommand("SetScore", Program.Settings.ActiveTeams.IndexOf(toSetScoreOn).ToString(), newScore);
			}
			else
			{
				Error("Please enter an integer value.", "Invalid Input");
				// Non-integer input shows an error and prompts again, repeating until the user
				// enters an integer or nothing.
				_SetTeamScore(toSetScoreOn);
			}
		}

		/// <summary>
		/// Example: correct A, answers 3 A, 1 B, 1 C, penalize on, value 10. Without majority rules
		/// this gives (3 - 2) * 10 = +10. With majority rules, 3 &gt; 2 also gives +10; a loss
		/// would give -10, or 0 without penalty. When correctResponse is Pending, unanswered
		/// players count against all answered ones: 2 pending and 3 answered gives (2 - 3) * 5 =
		/// -5.
		/// </summary>
		public void EvaluateResponses(Button correctResponse, bool penalizeAnswers, bool majorityRules, int answerValue) => Score +=
			(correctResponse == Button.Pending
				? majorityRules
					? this[correctResponse] > this[Button.A | Button.B | Button.C | Button.D] ? answerValue : penalizeAnswers ? 
						-answerValue : 0
					: (this[correctResponse] - (penalizeAnswers ? this[Button.A | Button.B | Button.C | Button.D] : 0)) * answerValue
				: majorityRules
					? this[correctResponse] > this[(Button.A | Button.B | Button.C | Button.D) ^ correctResponse] ? answerValue : penalizeAnswers ? 
						-answerValue : 0
					: (this[correctResponse] - (penalizeAnswers ? this[(Button.A | Button.B | Button.C | Button.D) ^ correctResponse] : 0)) * answerValue);

		private void _ClearResponses()
		{
			Players?.ForEach(PM => PM.LastResponse = Button.Pending);
			_OnButtonsChanged();
		}
		private void _Reset()
		{
			Players?.ForEach(PM => PM.LastResponse = Button.Pending);
			_OnButtonsChanged();
			Score = 0;
			CaptainsOverrides = 2;
		}
		public void AddResponse(Button toAdd)
		{
			// With remotes unlocked, the press fills the first Pending player's slot. Otherwise,
			// when remotes are locked or no player is Pending, captain's mode with no rounds left
			// sets every player to the button.
			if (!Wireless.AreRemotesLocked && Players.Any(PM => PM.LastResponse == Button.Pending))
			{
				Players.First(PM => PM.LastResponse == Button.Pending).LastResponse = toAdd; OnPropertyChanged(toAdd.ToString());
			}
			else if (Program.Settings.CaptainsMode.IsActive && Program.Settings.CaptainsMode.RoundsRemaining == 0)
			{
				Players.ForEach(PM => { var b = PM.LastResponse; PM.LastResponse = toAdd; OnPropertiesChanged(b.ToString(), toAdd.ToString()); });
			}
			OnPropertyChanged("Pending");
		}
		public void RemoveResponse(Button toRemove)
		{
			// The mirror of AddResponse: it clears the first player holding that button. In
			// captain's mode with no rounds left, it clears every player.
			if (!Wireless.AreRemotesLocked && Players.Any(PM => PM.LastResponse == toRemove))
			{
				Players.First(PM => PM.LastResponse == toRemove).LastResponse = Button.Pending; OnPropertyChanged(toRemove.ToString());
			}
			else if (Program.Settings.CaptainsMode.IsActive && Program.Settings.CaptainsMode.RoundsRemaining == 0)
			{
				Players.ForEach(PM => { var b = PM.LastResponse; PM.LastResponse = Button.Pending; OnPropertyChanged(b.ToString()); });
			}
			OnPropertyChanged("Pending");
		}

		private void _ManageInput(int player, Button buttonPressed)
		{
			PlayerModel PM = Players[player];
			// Only a player's first press counts; later presses are ignored until the responses
			// are cleared.
			if (PM.LastResponse == Button.Pending)
			{
				PM.LastResponse = buttonPressed;
				OnPropertiesChanged(buttonPressed.ToString(), "Pending");
				if (Program.Settings.Sounds.UseBuzzerResponseSound)
				{
					PlaySound(Program.Settings.Sounds.BuzzerResponseSound);
				}
			}

		}
		private void _OnButtonsChanged() => OnPropertiesChanged("A", "B", "C", "D", "Pending");
		private void _OverrideResponses(Button newResponse)
		{
			// Only players who answered are changed; Pending players stay Pending. Each call uses
			// up one captain override.
			Players.ForEach(PM => PM.LastResponse = PM.LastResponse == Button.Pending ? Button.Pending : newResponse);
			_OnButtonsChanged();
			CaptainsOverrides--;
		}

		public static void ManageInput(TeamModel TM, int playerNumber, Button buttonPressed) => TM._ManageInput(playerNumber, buttonPressed);
		public static void ClearResponses(TeamModel toClear) => toClear._ClearResponses();
		public static void Reset(TeamModel toReset) => toReset._Reset();

		public static void OverrideResponses(TeamModel toOverride, Button newResponse) => toOverride?._OverrideResponses(newResponse);

		#endregion
		#region Commands & Command Bindings
		public static InvokableCommand AddResponseCommand => _icAddResponseCommand;
		public static InvokableCommand RemoveResponseCommand => _icRemoveResponseCommand;
		public static InvokableCommand SetTeamNameCommand => _icSetTeamNameCommand;
		public static InvokableCommand SetTeamScoreCommand => _icSetTeamScoreCommand;
		/// <summary>
		/// Wraps the four commands into bindings so a view can register them all at once.
		/// </summary>
		public static CommandBinding[] Commands => TriviaEngine.Extensions.GetCommandBindings(new[] { AddResponseCommand, RemoveResponseCommand, SetTeamNameCommand, SetTeamScoreCommand }).ToArray();
		#endregion
	}
}
