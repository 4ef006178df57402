using TorroNix;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using TriviaEngine;
using TriviaEngine.Abstract;
using TriviaEngine.Models;
using TriviaEngine.UI;
using Vlc.DotNet.Core;
using Vlc.DotNet.Core.Interops.Signatures;
using WinForms = System.Windows.Forms;
using Wpf = System.Windows.Media;

namespace TriviaEditor {
    /// <summary>
    /// Interaction logic for Program.xaml
    /// </summary>
    public class Program : FentetorApp, System.Windows.Markup.IComponentConnector {
        #region Fields
        private static string[] _args;
        private readonly List<Task> _creationTasks = new List<Task>();

        private DirectoryInfo _workingDirectory;

        private InvokableCommand _icOpen;
        private InvokableCommand _icSave;
        private InvokableCommand _icQuit;
        private InvokableCommand _icPrint;
        private InvokableCommand _icExcelHaHa;
        private InvokableCommand _icSelectFirstItem;
        private InvokableCommand _icConvertTLPFilesCommand;

        private ObservableCollection<DirectoryInfo> _triviaSets;
        private bool _isSaved = true;
        private string _appName = "Trivia Editor";

        private Task _saveAsFileCopyTask;
        private readonly PrintDialog _pdFilePrinter = new PrintDialog();

        private RoundModel _triviaSet;
        private CategoryModel _selectedCategory;

        private EventHandler<bool> _triviaSetMonitor;

        private readonly Vlc.DotNet.Wpf.VlcControl _mediaParent = new Vlc.DotNet.Wpf.VlcControl();
        private MediaModel _mediaSettings = new MediaModel();

        private readonly WinForms.FolderBrowserDialog _fbdTLPFolderBrowser = new WinForms.FolderBrowserDialog(){ ShowNewFolderButton = false, Description = "Select Trivia Ladder Pro Trivia File Directory" };

        private static readonly XmlWriterSettings _writerSettings = new XmlWriterSettings { NewLineChars = Environment.NewLine, Indent = true };
        private static readonly XmlReaderSettings _readerSettings = new XmlReaderSettings { IgnoreWhitespace = true, CloseInput = true };

        private bool _contentLoaded;
        #endregion Fields

        #region Startup
        [STAThread]
        public static void Main(string[] args) {
            IsRegistrable = false;
            AppWindowUri = new Uri("../../wndEditor.xaml",UriKind.Relative);
            _args = args;
            try {
                Nito.AsyncEx.AsyncContext.Run(_mainAsync);
            }
            catch(Exception ex) {
                Instance._saveTriviaSet(false);
                Dialogues.Warning("Crash Detected - Your work has been saved.", "Crash Detected");
                manageCrash(ex);
            }
        }

        private static async Task _mainAsync() {
            Program app = new Program();

            //Attach To MediaPlayer Events
            app._triviaSetMonitor = (S, E) => app.IsSaved = (!E); // ! Current State
            app.MediaPlayer.VlcLibDirectoryNeeded += (S, E) =>
                E.VlcLibDirectory = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(
                    Environment.Is64BitOperatingSystem
                    ? Environment.SpecialFolder.CommonProgramFilesX86
                    : Environment.SpecialFolder.CommonProgramFiles),
                    "MelleLix", "Vlc", "x86"));
            app.MediaPlayer.TimeChanged += (S, E) =>
                app.Dispatcher.Invoke(() => app.OnPropertyChanged(nameof(CurrentTime)));
            app.MediaPlayer.MediaChanged += async (S, E) => await app.InvokeIfNeeded<Task>(async () => {
                app.MediaPlayer.Play();
                while(!new[] { MediaStates.Paused, MediaStates.Stopped, MediaStates.Ended, MediaStates.Error }.Contains(app.MediaPlayer.State)) {
                    switch(app.MediaPlayer.State) {
                        case MediaStates.Opening: { break; }
                        case MediaStates.Buffering: { break; }
                        case MediaStates.Playing: {
                            app.MediaPlayer.Audio.IsMute = true;
                            app.MediaPlayer.Pause();
                            await Task.Delay(10);
                            continue;
                        }
                        default: { break; }
                    }
                    await Task.Delay(10);
                }
                app.MediaPlayer.Audio.IsMute = false;
                app.CurrentTime = app.MediaSettings.StartPosition;
                app.OnPropertyChanged(nameof(MediaSettings)); //The SeekBar Clamped Start And End To The Last Media's Position.
                app.OnPropertyChanged(nameof(Media));
            });
            app._mediaParent.MediaPlayer.EndInit(); //Initialize MediaPlayer

            //Handle Arguments
            if (_args.Length > 0) {
                var _args_queue = new Queue<string>(_args);
                string argLast = string.Empty;
                while (_args_queue.Count > 0) {
                    switch ((argLast = _args_queue.Dequeue())) {
                        case "-Application": {
                            app.AppName = _args_queue.Dequeue();
                            break;
                        }
                        case "-TriviaSet": {
                            app.WorkingDirectory = new DirectoryInfo(_args_queue.Dequeue());
                            break;
                        }
                        default: {
                            throw new ArgumentException($"Invalid Startup Argument : {argLast}");
                        }
                    }
                }
            }
            //Load TriviaSets
            RoundModel.ApplicationTriviaDirectory = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MelleLix", app.AppName, "Trivia"));
            app._triviaSets = new ObservableCollection<DirectoryInfo>(RoundModel.ApplicationTriviaDirectory.GetDirectories());
            app.OnPropertyChanged(nameof(TriviaSets));

            //Configure App Startup Values
            if (app.WorkingDirectory == null && app.TriviaSets.Count > 0)
                app.WorkingDirectory = app.TriviaSets.First();
            if (app.WorkingDirectory != null)
                app._openTriviaSet(app.WorkingDirectory);

            //Force Global Behavior On Text Controls On Keyboard Selection
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(async (S, E) => {
                await Task.Delay(10);
                (S as TextBox).SelectAll();
            }));

            app.InitializeComponent();
            await app.Run();
        }

        private Tuple<string, string> _nameTriviaSet() {
            string name = InputDialog.GetInput("New Trivia Set", "Name Trivia Set:");
            if (!string.IsNullOrEmpty(name)) {
                string directorySafeName = name;
                foreach (char C in name.Where(c => Path.GetInvalidFileNameChars().Contains(c))) //Make A Safe Directory Name
                    directorySafeName = directorySafeName.Replace(C, '_');
                if (Directory.Exists(Path.Combine(RoundModel.ApplicationTriviaDirectory.FullName, directorySafeName))) {
                    Dialogues.Error($"Trivia Set '{name}' Already Exists!", "Whoops!");
                    return _nameTriviaSet();
                }
                return Tuple.Create(name, directorySafeName); //Trust The User (At Least For Now.)
            }
            return Tuple.Create(string.Empty, string.Empty);
        }
        #endregion Startup

        #region Command Logic
        private void _openTriviaSet(object args) {
            if (!IsSaved) Dialogues.ConfirmAction(
                "Save Your Work?\r\n( Yes - Work will be saved )\r\n( No - Changes will be lost )", "Save First?",
                () => _saveTriviaSet(false),
                () => IsSaved = true);
            DirectoryInfo DI = args as DirectoryInfo;
            if (DI.Exists) TriviaSet = RoundModel.LoadRound(WorkingDirectory = DI);
        }
        internal async void _saveTriviaSet(object s) {
            if ((bool)s) {
                Tuple<string, string> _newNames = _nameTriviaSet(); //Get Name To Save As.
                if (string.IsNullOrEmpty(_newNames.Item2)) return; //Save As Canceled.
                string Name = _newNames.Item1;
                string NormalizedName = _newNames.Item2;
                DirectoryInfo diNewTriviaSet = Directory.CreateDirectory(Path.Combine(RoundModel.ApplicationTriviaDirectory.FullName, NormalizedName));
                _triviaSets.Add(diNewTriviaSet);

                #region File Copy A/SYNC ( SaveAs Logic )
                _saveAsFileCopyTask = Task.CompletedTask;
                foreach (var DI in WorkingDirectory.GetDirectories()) { //Copy Subdirectory Files.
                    var diNewDirectory = Directory.CreateDirectory(Path.Combine(RoundModel.ApplicationTriviaDirectory.FullName, diNewTriviaSet.Name, DI.Name));
                    _saveAsFileCopyTask = Task.WhenAll(_saveAsFileCopyTask, Task.WhenAll(DI.GetFiles().Select(async FI => {
                        using (FileStream FSI = FI.OpenRead()) {
                            using (FileStream FSO = new FileInfo(Path.Combine(diNewDirectory.FullName, FI.Name)).OpenWrite()) {
                                await FSI.CopyToAsync(FSO); //Copy TriviaSet Media Files.
                            }
                        }
                    })));
                }
                _saveAsFileCopyTask = Task.WhenAll(_saveAsFileCopyTask, Task.WhenAll(WorkingDirectory.GetFiles().Where(FI => FI.Name != RoundModel.RoundFileName).Select(async FI => { //SaveRound Writes It.
                    using (FileStream FSI = FI.OpenRead()) {
                        using (FileStream FSO = new FileInfo(Path.Combine(diNewTriviaSet.FullName, FI.Name)).OpenWrite()) {
                            await FSI.CopyToAsync(FSO);
                        }
                    }
                })));
                await _saveAsFileCopyTask;
                #endregion

                WorkingDirectory = diNewTriviaSet; //Now Operate On New Trivia Set

                TriviaSet.Name = Name; //Change Actual RoundName
            }
            RoundModel.SaveRound(TriviaSet); //Save Trivia Set.
            if (!IsSaved) { //Display Errors ( Only When Not Save( Not SaveAs() ) )
                if (TriviaSet.Categories.SelectMany(C => new string[] { C.Name }.Concat(C.Questions.SelectMany(Q => new string[] { Q.Text }.Concat(Q.Answers.Select(A => A.Text))))).Any(string.IsNullOrEmpty))
                    Dialogues.Warning("\r\nThere are one or more category, question and/or answer fields that are blank.\r\n", "One Or More Empty Fields.");
                if (TriviaSet.Categories.SelectMany(C => C.Questions.Select(Q => !Q.Answers.Any(AM => AM.IsCorrect))).Any(B => B))
                    Dialogues.Warning("\r\nThere are one or more questions without a correct answer.\r\n", "Questions Without Answers");
            }
            Dialogues.Message("Save Complete!", "Save Complete!");
            IsSaved = true;
        }
        private void _confirmQuit() {
            if (!IsSaved) Dialogues.ConfirmAction("Save Your Work?", "Unsaved Work!", () => _saveTriviaSet(false), null);
            Dialogues.ConfirmAction("Exit Program?","Exit Trivia Editor?", Shutdown, null);
        }
        private void _selectFirstItem(object p)
        {
            var tabControl = p is object[] ? (p as object[])[0] as TabControl : p as TabControl;
            if (tabControl.SelectedItem == null && tabControl.Items.Count > 0)
                tabControl.SelectedItem = tabControl.Items.Cast<object>().First();
        }
        #endregion Command Logic

        #region Printing
        private void _printTriviaSet() {
            if (TriviaSet == null ){
                Dialogues.Error("Can't Print : No Trivia Set Selected!", "No Trivia Selected.");
                return;
            }
            FlowDocument flowDoc = _createFlowDocumentFromTriviaSet();
            if (_pdFilePrinter.ShowDialog() == true) {
                Dialogues.Message($"{WorkingDirectory.Name} is printing!", "Trivia Set Printing!");
                _pdFilePrinter.PrintDocument((flowDoc as IDocumentPaginatorSource).DocumentPaginator, WorkingDirectory.Name);
            }
            else Dialogues.Message("Print Job Canceled.", "Canceled!");
        }
        private FlowDocument _createFlowDocumentFromTriviaSet() {
            if (TriviaSet == null) return null;
            FlowDocument flow = new FlowDocument() {
                FontFamily = new Wpf.FontFamily("Arial"),
                ColumnWidth = double.MaxValue
            };
            Paragraph pTriviaSetName = new Paragraph(new Bold(new Run($"{WorkingDirectory.Name}")));
            pTriviaSetName.Inlines.Add(new Run(" (Bonus questions will be in "));
            pTriviaSetName.Inlines.Add(new Bold(new Run("BOLD")));
            pTriviaSetName.Inlines.Add(new Run(". Correct answers will also be in "));
            pTriviaSetName.Inlines.Add(new Bold(new Run("BOLD")));
            pTriviaSetName.Inlines.Add(new Run(".)"));
            flow.Blocks.Add(pTriviaSetName);

            flow.Blocks.AddRange(
                TriviaSet.Categories.Select(_createSectionFromCategory)
            );

            if (!string.IsNullOrEmpty(TriviaSet.FinalQuestion.Text)) {
                Paragraph pFinalQuestionTitle = new Paragraph(new Bold(new Run("\tFINAL QUESTION : ")));
                pFinalQuestionTitle.Inlines.Add(new Run(string.IsNullOrEmpty(TriviaSet.FinalQuestion.Text)
                    ? "NOT SET" : TriviaSet.FinalQuestion.Text));
                pFinalQuestionTitle.Inlines.Add(new LineBreak());
                pFinalQuestionTitle.Inlines.Add(new Bold(new Run($"\t\tAnswers : ")));
                foreach (var AM in TriviaSet.FinalQuestion.Answers) {
                    pFinalQuestionTitle.Inlines.Add(new Run($"\t{(string.IsNullOrEmpty(AM.Text) ? "NOT SET " : AM.Text)}")
                    { FontWeight = AM.IsCorrect ? FontWeights.Bold : FontWeights.Normal });
                }
                flow.Blocks.Add(new Section(pFinalQuestionTitle));
            }
            return flow;
        }
        private Section _createSectionFromCategory(CategoryModel CM) {
            Section sCategory = new Section();
            Paragraph pCategoryName = new Paragraph();
            pCategoryName.Inlines.Add(new Bold(new Run($"\tCategory {1 + TriviaSet.Categories.IndexOf(CM)} : ")));
            sCategory.Blocks.Add(pCategoryName);
            pCategoryName.Inlines.Add(new Run(string.IsNullOrEmpty(CM.Name) ? "NOT SET" : CM.Name));
            pCategoryName.Inlines.Add(new LineBreak());
            foreach (var QM in CM.Questions) {
                pCategoryName.Inlines.Add(new Bold(new Run($"\t\tQuestion {1 + CM.Questions.IndexOf(QM)} : ")));
                pCategoryName.Inlines.Add(new Run(string.IsNullOrEmpty(QM.Text) ? "NOT SET" : QM.Text)
                { FontWeight = QM.IsBonusQuestion ? FontWeights.Bold : FontWeights.Normal });
                pCategoryName.Inlines.Add(new LineBreak());
                pCategoryName.Inlines.Add(new Bold(new Run($"\t\t\tAnswers : ")));
                foreach (var AM in QM.Answers) {
                    pCategoryName.Inlines.Add(new Run($"\t{(string.IsNullOrEmpty(AM.Text) ? "NOT SET " : AM.Text)}")
                    { FontWeight = AM.IsCorrect ? FontWeights.Bold : FontWeights.Normal });
                }
                pCategoryName.Inlines.Add(new LineBreak());
            }
            return sCategory;
        }
        #endregion Printing
        #region Export/Import Handling
        private async void _ConvertTLPFiles() {
            if (_fbdTLPFolderBrowser.ShowDialog() == WinForms.DialogResult.OK) {
                Task UnblockUI = SimpleMessage.ShowAsync("Converting Trivia Ladder Pro Sets... ( This may take a while )");
                await Task.WhenAll(new DirectoryInfo(_fbdTLPFolderBrowser.SelectedPath).GetFiles("*.db").Select(_ConvertTLPToRoundModel));
                await Task.WhenAll(_creationTasks);
                string[] existingDirectories = TriviaSets.Select(DI => DI.Name).ToArray();
                RoundModel.ApplicationTriviaDirectory
                    .GetDirectories().Where(DI => !existingDirectories.Contains(DI.Name))
                    .ToList().ForEach(TriviaSets.Add);
                SimpleMessage.CloseAsync();
                Dialogues.Message("File Conversions Complete!", "Work Completed.");
            }
        }

        private async Task _ConvertTLPToRoundModel(FileInfo sourceFile) {
            XDocument XD;
            using (XmlReader xrSource = XmlModel.CreateXmlReader(sourceFile.OpenRead())) XD = XDocument.Load(xrSource);
            RoundModel RM = RoundModel.New(XD.Root.Name.LocalName, 1, 0);
            DirectoryInfo mediaDirectory = RM.TriviaDirectory.CreateSubdirectory("Media");
            QuestionModel[] questions = await Task.WhenAll(XD.Root.Elements("Questions").Select(XS => _ConvertTLPElementToQuestion(XS, mediaDirectory)));
            questions.Where(QM => QM != null).ToList().ForEach(RM.Categories.First().AddQuestion);
            RoundModel.SaveRound(RM);
        }

        private async Task<QuestionModel> _ConvertTLPElementToQuestion(XElement source, DirectoryInfo mediaDirectory) {
            QuestionModel QM = QuestionModel.New("Question", source.Element("QText").Value, 0);
            if (source.Element("QType").Value.Equals("Media")) { //Copy Media If Any
                FileInfo fiMedia = new FileInfo(Path.Combine(mediaDirectory.FullName, Path.GetFileName(source.Element("Media").Value)));
                QM.QuestionMedia = MediaModel.New(0d, 1d, 1d, fiMedia);
                if (!fiMedia.Exists) {
                    if (File.Exists(source.Element("Media").Value)) {
                        using (FileStream FSI = File.OpenRead(source.Element("Media").Value)) {
                            using (FileStream FSO = fiMedia.Create()) {
                                Task copyTask = FSI.CopyToAsync(FSO);
                                _creationTasks.Add(copyTask);
                                await copyTask;
                            }
                        }
                    }
                    else {
                        _creationTasks.Add(this.InvokeIfNeeded<Task>(() => Task.Run(() =>
                            Dialogues.Warning($"Failed to locate source file {source.Element("Media").Value} for media question {QM.Text}.\r\nSkipping question.", "Skipping Media Copy : Source Not Found"))));
                        return null;
                    }
                }
            }
            if (source.Element("AnswerType").Value.Equals("MultipleChoice")) {
                AnswerModel[] answers = await Task.WhenAll(Enumerable.Range('1', 4).Select(I => Task.Run(() => {
                    char C = Convert.ToChar(I);
                    XElement xAnswer = source.Element($"Answer{C}");
                    if (xAnswer == null || xAnswer.Value == "...") return null;
                    return AnswerModel.New(xAnswer.Value, source.Element("Correct").Value.First().Equals(C));
                })));
                foreach (AnswerModel AM in answers.Where(answer => answer != null))
                    QM.Answers.Add(AM);
            }
            else QM.Answers.Add(AnswerModel.New(source.Element("Answer1").Value, true));
            return QM;
        }
        #endregion

        #region Interface

        #region Commands
        //General Commands
        public TriviaEngine.InvokableCommand Open => _icOpen ?? (_icOpen = new InvokableCommand(_openTriviaSet));
        public TriviaEngine.InvokableCommand Save {
            get {
                if (_icSave == null) {
                    _icSave = new InvokableCommand(_saveTriviaSet);
                    _icSave.CanRun += (S, E) => E.CanExecute = TriviaSet != null;
                    _icSave.AddKeyBinding(Key.S, ModifierKeys.Control, false);
                    _icSave.AddKeyBinding(Key.S, ModifierKeys.Control | ModifierKeys.Shift, true);
                }
                return _icSave;
            }
        }
        public TriviaEngine.InvokableCommand Print {
            get {
                if (_icPrint == null) {
                    _icPrint = new InvokableCommand(_printTriviaSet);
                    _icPrint.AddKeyBinding(Key.P, ModifierKeys.Control);
                }
                return _icPrint;
            }
        }
        public TriviaEngine.InvokableCommand Quit {
            get {
                if (_icQuit == null) {
                    _icQuit = new InvokableCommand(_confirmQuit);
                    _icQuit.AddKeyBinding(Key.X, ModifierKeys.Control);
                }
                return _icQuit;
            }
        }

        //Specialty Commands
        public TriviaEngine.InvokableCommand SelectFirstItem => _icSelectFirstItem ?? (_icSelectFirstItem = new InvokableCommand(_selectFirstItem));
        public TriviaEngine.InvokableCommand ExcelHaHa => _icExcelHaHa ?? (_icExcelHaHa = new InvokableCommand(() => Dialogues.Message("Please contact MelleLix 1-555-010-0199 to have your Excel files converted to this format.", "Please Contact...")));
        public TriviaEngine.InvokableCommand ConvertTLPFilesCommand => _icConvertTLPFilesCommand ?? (_icConvertTLPFilesCommand = new InvokableCommand(_ConvertTLPFiles, true));
        //Command Bindings
        public CommandBinding[] CommandBindings => TriviaEngine.Extensions.GetCommandBindings(new InvokableCommand[] { Open, Save, Print, Quit, SelectFirstItem, ExcelHaHa, ConvertTLPFilesCommand, MEModel.ConfigureMedia }).Concat(RoundModel.Commands).ToArray();
        //Input Bindings
        public InputBinding[] InputBindings => TriviaEngine.Extensions.GetInputBindings(new InvokableCommand[] { Save, Print, Quit }).ToArray();
        public static Program Instance => Current as Program;
        #endregion Commands

        #region View Model Forwarding
        public ObservableCollection<DirectoryInfo> TriviaSets => _triviaSets;
        public bool IsSaved {
            get => _isSaved;
            set {
                _isSaved = value;
                OnPropertyChanged(nameof(IsSaved));
            }
        }
        public string AppName {
            get => _appName;
            set {
                _appName = value;
                OnPropertyChanged(nameof(AppName));
            }
        }
        public DirectoryInfo WorkingDirectory {
            get => _workingDirectory;
            set {
                _workingDirectory = value;
                MediaModel.MediaDirectory = _workingDirectory.CreateSubdirectory("Media");
                OnPropertyChanged(nameof(WorkingDirectory));
            }
        }
        public RoundModel TriviaSet {
            get => _triviaSet;
            set {
                if (_triviaSet != null) 
                    _triviaSet.Changed -= _triviaSetMonitor;
                value.Changed += _triviaSetMonitor;
                _triviaSet = value;

                OnPropertyChanged(nameof(TriviaSet));

                if (_triviaSet.Categories.Count > 0)
                    SelectedCategory = _triviaSet.Categories.First();
            }
        }
        public CategoryModel SelectedCategory {
            get => _selectedCategory;
            set {
                _selectedCategory = value;

                OnPropertyChanged(nameof(SelectedCategory));
            }
        }
        public VlcMedia Media => _mediaParent.MediaPlayer.GetCurrentMedia();
        public MediaModel MediaSettings {
            get => _mediaSettings;
            set {
                _mediaSettings = value;
                OnPropertyChanged(nameof(MediaSettings));
            }
        }
        public double CurrentTime {
            get => Math.Max(0,(double)MediaPlayer.Position);
            set {
                MediaPlayer.Position = (float)value;
                OnPropertyChanged(nameof(CurrentTime));
            }
        }
        public double PlaybackRate {
            get => MediaPlayer.Rate;
            set {
                MediaPlayer.Rate = (float)value;
                OnPropertyChanged(nameof(PlaybackRate));
            }
        }
        #endregion View Model Forwarding

        #region MediaNavigator
        public Vlc.DotNet.Wpf.VlcControl MediaParent => _mediaParent;
        public Vlc.DotNet.Forms.VlcControl MediaPlayer => _mediaParent.MediaPlayer;
        #endregion MediaNavigator
        #endregion Interface

        #region WindowManagement
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/TriviaEditor;component/program/program.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\program\program.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            _contentLoaded = true;
        }
        #endregion WindowManagement
    }
}
