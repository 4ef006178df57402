/*
 * Holds the game's settings in an XML document managed by SettingsBase. Brushes, intro and outro
 * media, rules, sounds, timers, players, teams and captains-mode data are parsed into fields by
 * _readSource and written back by _writeSource. Flags and counts such as NumberOfTeams and
 * PlayersPerTeam are read and written directly on root attributes instead. NewElement builds the
 * default document, which seeds 200 players and 10 teams. Players are handed to teams in
 * contiguous blocks sized by PlayersPerTeam, and both counts collapse to one while CaptainsMode is
 * in its final round.
 */
using TorroNix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Media;
using TriviaEngine;
using TriviaEngine.Abstract;

namespace ExtremeAudiencePolling
{
    public class GameConfig : SettingsBase
    {
        #region Private fields
        private TriviaEngine.Models.BrushModel _teamBackground;
        private TriviaEngine.Models.BrushModel _windowBackground;
        private TriviaEngine.Models.BrushModel _columnAColor;
        private TriviaEngine.Models.BrushModel _columnBColor;
        private TriviaEngine.Models.BrushModel _columnCColor;
        private TriviaEngine.Models.BrushModel _columnDColor;
        private CaptainsModeModel _captainsMode;
        private TriviaEngine.Models.MediaModel _intro;
        private TriviaEngine.Models.MediaModel _outtro;
        private RulesModel _rules;
        private SoundsModel _sounds;
        private TimersModel _timers;
        private List<TriviaEngine.Models.PlayerModel> _players;
        private List<TeamModel> _teams;
        #endregion

        private static readonly string _settingsFileName = "settings";
        /// <summary>
        /// Built once, when the type is initialised, so every GameConfig returns this same
        /// XDocument object from Default.
        /// </summary>
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, new[] { NewElement() });

        protected override string SettingsFileName
        {
            get { return _settingsFileName; }
        }

        protected override XDocument Default
        {
            get { return _xdDefault; }
        }

        /// <summary>
        /// Each get converts the method group into a new delegate that points at _readSource on
        /// this instance.
        /// </summary>
        public override Action ReadSource
        {
            get
            {
                return _readSource;
            }
        }

        public override Action WriteSource
        {
            get
            {
                return _writeSource;
            }
        }

        public GameConfig() { }
        /// <summary>
        /// Wraps an existing GameConfig element instead of the default document.
        /// </summary>
        public GameConfig(XElement source) : base(source) { }

        /// <summary>
        /// The order matters: Players must be loaded before Teams, because _SetTeamPlayers looks
        /// players up by their index in Players.
        /// </summary>
        private void _readSource()
        {
            TeamBackground = this.getModelFromElement<TriviaEngine.Models.BrushModel>("TeamBackground");
            WindowBackground = this.getModelFromElement<TriviaEngine.Models.BrushModel>("WindowBackground");
            ColumnAColor = this.getModelFromElement<TriviaEngine.Models.BrushModel>("ColumnAColor");
            ColumnBColor = this.getModelFromElement<TriviaEngine.Models.BrushModel>("ColumnBColor");
            ColumnCColor = this.getModelFromElement<TriviaEngine.Models.BrushModel>("ColumnCColor");
            ColumnDColor = this.getModelFromElement<TriviaEngine.Models.BrushModel>("ColumnDColor");

            // Configuration objects
            Intro = this.getModelFromElement<TriviaEngine.Models.MediaModel>("Intro");
            Outtro = this.getModelFromElement<TriviaEngine.Models.MediaModel>("Outtro");
            Rules = this.getModelFromElement<RulesModel>("Rules");
            Sounds = this.getModelFromElement<SoundsModel>("Sounds");
            Timers = this.getModelFromElement<TimersModel>("Timers");
            // ToList gives a List so IndexOf and ForEach can be used on it later.
            Players = getModelCollectionFromElement<TriviaEngine.Models.PlayerModel>("Players").ToList();
            Teams = getModelCollectionFromElement<TeamModel>("Teams").ToList();
            // CaptainsMode is assigned only after this grouping. The grouping therefore sees
            // whatever CaptainsMode held before this read. On a first read it is null, so
            // PlayersPerTeam falls back to the stored attribute value.
            Teams.ForEach(_SetTeamPlayers);
            CaptainsMode = this.getModelFromElement<CaptainsModeModel>("CaptainsMode");
        }

        /// <summary>
        /// The element names must match those in _readSource exactly, or saved values will not be
        /// found on the next read.
        /// </summary>
        private void _writeSource()
        {
            setModelToElement("TeamBackground", TeamBackground);
            setModelToElement("WindowBackground", WindowBackground);
            setModelToElement("ColumnAColor", ColumnAColor);
            setModelToElement("ColumnBColor", ColumnBColor);
            setModelToElement("ColumnCColor", ColumnCColor);
            setModelToElement("ColumnDColor", ColumnDColor);

            // Configuration objects
            setModelToElement("Intro", Intro);
            setModelToElement("Outtro", Outtro);
            setModelToElement("Rules", Rules);
            setModelToElement("Sounds", Sounds);
            setModelToElement("Timers", Timers);
            setModelCollectionToElement("Players", Players);
            setModelCollectionToElement("Teams", Teams);
            setModelToElement("CaptainsMode", CaptainsMode);
        }

        /// <summary>
        /// Gives a team the players whose position in Players, integer-divided by PlayersPerTeam,
        /// equals the team's position in Teams. For example, with 10 players per team, the team at
        /// index 2 gets players 20 to 29. If Players is null, the team's Players becomes null.
        /// </summary>
        private void _SetTeamPlayers(TeamModel team)
        {
            team.Players = Players?.Where(P => Players.IndexOf(P) / PlayersPerTeam == Teams.IndexOf(team)).ToList();
        }

        #region Properties

        public TriviaEngine.Models.BrushModel TeamBackground
        {
            get { return _teamBackground; }
            set
            {
                _teamBackground = value;
                OnPropertyChanged(nameof(TeamBackground));
            }
        }

        public TriviaEngine.Models.BrushModel WindowBackground
        {
            get { return _windowBackground; }
            set
            {
                _windowBackground = value;
                OnPropertyChanged(nameof(WindowBackground));
            }
        }

        public TriviaEngine.Models.BrushModel ColumnAColor
        {
            get { return _columnAColor; }
            set
            {
                _columnAColor = value;
                OnPropertyChanged(nameof(ColumnAColor));
            }
        }

        public TriviaEngine.Models.BrushModel ColumnBColor
        {
            get { return _columnBColor; }
            set
            {
                _columnBColor = value;
                OnPropertyChanged(nameof(ColumnBColor));
            }
        }

        public TriviaEngine.Models.BrushModel ColumnCColor
        {
            get { return _columnCColor; }
            set
            {
                _columnCColor = value;
                OnPropertyChanged(nameof(ColumnCColor));
            }
        }

        public TriviaEngine.Models.BrushModel ColumnDColor
        {
            get { return _columnDColor; }
            set
            {
                _columnDColor = value;
                OnPropertyChanged(nameof(ColumnDColor));
            }
        }

        /// <summary>
        /// Properties backed by root attributes keep no field, so every get reads the current XML
        /// value.
        /// </summary>
        public bool ShowFooter
        {
            get { return getFromRootAttribute<bool>("ShowFooter"); }
            set { setToRootAttribute("ShowFooter", value); }
        }

        public bool ShowResultsInRealTime
        {
            get { return getFromRootAttribute<bool>("ShowResultsInRealTime"); }
            set { setToRootAttribute("ShowResultsInRealTime", value); }
        }

        public List<TeamModel> Teams
        {
            get { return _teams; }
            set
            {
                _teams = value;
                OnPropertyChanged(nameof(Teams));
            }
        }

        public List<TriviaEngine.Models.PlayerModel> Players
        {
            get { return _players; }
            set
            {
                _players = value;
                OnPropertyChanged(nameof(Players));
            }
        }

        /// <summary>
        /// Computed on every get. In the final round it holds only the single highest-scoring team.
        /// Otherwise it holds the first NumberOfTeams teams: with 4 teams configured and 10
        /// defined, teams 1 to 4. It returns fewer teams if Teams is shorter than that, and null if
        /// Teams is null.
        /// </summary>
        public List<TeamModel> ActiveTeams
        {
            get
            {
                return CaptainsMode?.FinalRound == true ?
                        Teams?.OrderByDescending(TM => TM.Score).Take(1).ToList() :
                        Teams?.Take(NumberOfTeams).ToList();
            }
        }

        public bool ShowWinners
        {
            get { return getFromRootAttribute<bool>("ShowWinners"); }
            set { setToRootAttribute("ShowWinners", value); }
        }

        /// <summary>
        /// The 200 matches the 200 players seeded by NewElement. Integer division means 4 teams
        /// give 50 players each, and 3 teams give 66.
        /// </summary>
        public int MaxPlayersPerTeam
        {
            get { return 200 / NumberOfTeams; }
        }

        /// <summary>
        /// With the defaults of 4 teams and 10 players per team, this gives 40.
        /// </summary>
        public int NumberOfRemotes
        {
            get { return NumberOfTeams * PlayersPerTeam; }
        }

        public int NumberOfTeams
        {
            // In the final round this reports 1. The stored attribute is kept and applies again
            // once the final round ends.
            get { return CaptainsMode.FinalRound ? 1 : getFromRootAttribute<int>("NumberOfTeams"); }
            set
            {
                // In the final round the new value is discarded. Only a change notification is
                // raised, so bound views re-read 1.
                if (CaptainsMode?.FinalRound != true)
                    setToRootAttribute("NumberOfTeams", value);
                else
                    OnPropertyChanged(nameof(NumberOfTeams));
                // ActiveTeams, MaxPlayersPerTeam and NumberOfRemotes all derive from the team
                // count, so they are announced after every set.
                OnPropertiesChanged(nameof(ActiveTeams), nameof(MaxPlayersPerTeam), nameof(NumberOfRemotes));
                // Keeps the block assignment inside the 200 players. For example, raising the
                // count to 5 teams makes the maximum 40, so a PlayersPerTeam of 50 is cut to 40,
                // and that set regroups the teams.
                if (PlayersPerTeam > MaxPlayersPerTeam)
                    PlayersPerTeam = MaxPlayersPerTeam;
            }
        }

        public int PlayersPerTeam
        {
            // This check uses the null-conditional form, so with no CaptainsMode loaded it reads
            // the attribute.
            get { return CaptainsMode?.FinalRound == true ? 1 : getFromRootAttribute<int>("PlayersPerTeam"); }
            set
            {
                if (CaptainsMode?.FinalRound != true)
                    setToRootAttribute("PlayersPerTeam", value);
                else
                    OnPropertyChanged(nameof(PlayersPerTeam));
                // Every team is regrouped, so a team that becomes active when the team count is
                // raised already holds its own block of players.
                Teams.ForEach(_SetTeamPlayers);
                // NumberOfRemotes is the product of both counts, so it changes here too.
                OnPropertyChanged(nameof(NumberOfRemotes));
            }
        }

        public RulesModel Rules
        {
            get { return _rules; }
            set
            {
                _rules = value;
                OnPropertyChanged(nameof(Rules));
            }
        }

        public SoundsModel Sounds
        {
            get { return _sounds; }
            set
            {
                _sounds = value;
                OnPropertyChanged(nameof(Sounds));
            }
        }

        public TimersModel Timers
        {
            get { return _timers; }
            set
            {
                _timers = value;
                OnPropertyChanged(nameof(Timers));
            }
        }

        public CaptainsModeModel CaptainsMode
        {
            get { return _captainsMode; }
            set
            {
                _captainsMode = value;
                OnPropertyChanged(nameof(CaptainsMode));
            }
        }

        public bool DontShowFirstRunDialog
        {
            get { return getFromRootAttribute<bool>("DontShowFirstRunDialog"); }
            set { setToRootAttribute("DontShowFirstRunDialog", value); }
        }

        public TriviaEngine.Models.MediaModel Intro
        {
            get { return _intro; }
            set
            {
                _intro = value;
                OnPropertyChanged(nameof(Intro));
                // Only the two media setters also call OnChanged, in addition to the property
                // notification.
                OnChanged();
            }
        }

        public TriviaEngine.Models.MediaModel Outtro
        {
            get { return _outtro; }
            set
            {
                _outtro = value;
                OnPropertyChanged(nameof(Outtro));
                OnChanged();
            }
        }

        public bool Crashed
        {
            get { return getFromRootAttribute<bool>("Crashed"); }
            set { setToRootAttribute("Crashed", value); }
        }

        public DirectoryInfo LastSourceDirectory
        {
            // Stored as a root attribute, like the flags, and converted to and from DirectoryInfo
            // by the base helpers.
            get { return getFromRootAttribute<DirectoryInfo>("LastSourceDirectory"); }
            set { setToRootAttribute("LastSourceDirectory", value); }
        }
        #endregion

        #region Utils
        /// <summary>
        /// Builds the default settings: footer and winners shown, real-time results off, 4 teams of
        /// 10 players, gradient brushes at 45 degrees for the team, window and four answer columns,
        /// and 200 players. It also defines 10 teams named "Team 1" to "Team 10", so the team count
        /// can go as high as 10 before ActiveTeams runs out of teams.
        /// </summary>
        public static XElement NewElement()
        {
            return new XElement("GameConfig",
                new XAttribute("ShowFooter", bool.TrueString),
                new XAttribute("ShowResultsInRealTime", bool.FalseString),
                new XAttribute("DontShowFirstRunDialog", bool.FalseString),
                new XAttribute("Crashed", bool.FalseString),
                new XAttribute("LastSourceDirectory", string.Empty),
                new XAttribute("NumberOfTeams", 4.ToBase64String()),
                new XAttribute("PlayersPerTeam", 10.ToBase64String()),
                new XAttribute("ShowWinners", bool.TrueString),
                TriviaEngine.Models.BrushModel.newElement("TeamBackground", false,
                    new LinearGradientBrush(Colors.Blue, Colors.Black, 45)),
                TriviaEngine.Models.BrushModel.newElement("WindowBackground", false,
                    new LinearGradientBrush(Colors.Tomato, Colors.Goldenrod, 45)),
                TriviaEngine.Models.BrushModel.newElement("ColumnAColor", false,
                    new LinearGradientBrush(Colors.Red, Color.FromArgb(0xFF, 0x20, 0, 0), 45)),
                TriviaEngine.Models.BrushModel.newElement("ColumnBColor", false,
                    new LinearGradientBrush(Colors.Purple, Color.FromArgb(0xFF, 0x04, 0x00, 0x04), 45)),
                TriviaEngine.Models.BrushModel.newElement("ColumnCColor", false,
                    new LinearGradientBrush(Color.FromArgb(0xFF, 0x80, 0x80, 0xFF),
                    Color.FromArgb(0xFF, 0x04, 0x04, 0x20), 45)),
                TriviaEngine.Models.BrushModel.newElement("ColumnDColor", false,
                    new LinearGradientBrush(Colors.Orange, Color.FromArgb(0xFF, 0x20, 0x05, 0x00), 45)),
                TriviaEngine.Models.MediaModel.newElement("Intro", 0d, 1d, 1d),
                TriviaEngine.Models.MediaModel.newElement("Outtro", 0d, 1d, 1d),
                RulesModel.newElement(),
                SoundsModel.newElement(),
                TimersModel.newElement(),
                CaptainsModeModel.newElement(),
                new XElement("Players", Enumerable.Range(1, 200).Select(TriviaEngine.Models.PlayerModel.newElement)),
                new XElement("Teams", Enumerable.Range(1, 10).Select(I => TeamModel.newElement(string.Format("Team {0}", I)))));
        }

        /// <summary>
        /// Returns a config made with the parameterless constructor, not one built around a
        /// supplied element.
        /// </summary>
        public static GameConfig New()
        {
            return new GameConfig();
        }

        #endregion

    }
}
