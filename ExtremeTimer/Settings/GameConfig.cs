/*
 * Holds the game settings. Simple values go through getFromElement and setToElement, keyed by
 * property name, on every get and set. The LED and video models are copied into memory by
 * ReadSource and written back by WriteSource. A static constructor builds the shared instance.
 * Only at runtime, not in the designer, does it also create the header image folder under the app
 * data directory and the image picker dialog. Two static commands take the target GameConfig as
 * their argument. They change the header text or graphic only when Current.Status is Unlocked, and
 * show a warning otherwise.
 */
using TorroNix;
using ExtremeTimer.Models;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;

using static TorroNix.DranoLia;
using static TriviaEngine.Dialogues;
using static TriviaEngine.Extensions;
using static TriviaEngine.Models.MediaModel;
using InvokableCommand = TriviaEngine.InvokableCommand;
using static TriviaEngine.UI.InputDialog;
using XmlModel = TriviaEngine.Abstract.XmlModel;

namespace ExtremeTimer.Settings
{
    class GameConfig : SettingsBase
    {
        public bool PlayTickingSound { get => getFromElement<bool>(nameof(PlayTickingSound)); set => setToElement(nameof(PlayTickingSound), value); }
        /// <summary>
        /// The element stores only a file name, and the getter resolves it against the header
        /// folder. The setter copies the chosen file into that folder only when no file of that
        /// name is there yet, so an existing file with the same name is kept. Then it stores just
        /// the name: choosing C:\pics\logo.png stores "logo.png".
        /// </summary>
        public FileInfo HeaderGraphic { get => new FileInfo(Path.Combine(_diHeaderDirectory.FullName, getFromElement<string>(nameof(HeaderGraphic)))); set { var fi = new FileInfo(Path.Combine(_diHeaderDirectory.FullName, value.Name)); if (!fi.Exists) using (var fs = value.OpenRead()) using (var fsNew = fi.Create()) fs.CopyTo(fsNew); setToElement(nameof(HeaderGraphic), value.Name); } }
        public string HeaderText { get => getFromElement<string>(nameof(HeaderText)); set => setToElement(nameof(HeaderText), value); }
        /// <summary>
        /// The setter raises change notification, but _readSource assigns _leds directly, so a
        /// reload raises no notification for LEDs.
        /// </summary>
        public LEDModel LEDs { get => _leds; set { _leds = value; OnPropertyChanged(nameof(LEDs)); } }

        private LEDModel _leds;

        static readonly DirectoryInfo _diHeaderDirectory;

        public GameConfig()
        {
            Console.WriteLine("GameSettings");
        }
        public GameConfig(XElement source) : base(source) { }

        protected override string SettingsFileName => _fileName;
        protected override XDocument Default => _xdDefault;
        public override Action ReadSource => _readSource;
        public override Action WriteSource => _writeSource;
        private void _readSource()
        {
            _leds = getModelFromElement<LEDModel>(nameof(LEDs));
            // The video settings go into the static VideoModel.Binder rather than into this
            // instance, so reading any GameConfig replaces the shared binder.
            VideoModel.Binder = getModelFromElement<VideoModel.ViewModelBinder>("VideoSettings");
        }
        private void _writeSource()
        {
            setModelToElement(nameof(LEDs), LEDs);
            setModelToElement("VideoSettings", VideoModel.Binder);
        }

        public static GameConfig Instance => _instance;
        static readonly GameConfig _instance;

        public static InvokableCommand SetHeaderGraphicCommand => _icSetHeaderGraphicCommand;
        static readonly OpenFileDialog _ofdSelectHeader;
        static readonly InvokableCommand _icSetHeaderGraphicCommand = new InvokableCommand(_setHeaderGraphic);
        public static InvokableCommand SetHeaderTextCommand => _icSetHeaderTextCommand;
        static readonly InvokableCommand _icSetHeaderTextCommand = new InvokableCommand(_setHeaderText);

        static readonly string _fileName = "Game";
        static readonly XDocument _xdDefault = new XDocument(XmlModel._XDocumentHeader, newElement());
        
        public static XElement newElement()
            => new XElement("Config",
                new XElement("HeaderText"     , "MelleLix - Extreme Timer"),
                new XElement("HeaderGraphic"  , "Default.png"),
                new XElement("PlayTickingSound", bool.TrueString),
                LEDModel.newElement(),
                VideoModel.newElement());

        public static GameConfig New() => new GameConfig();
        public static GameConfig New(XElement source) => new GameConfig(source);

        static GameConfig()
        {
            // In design mode this block is skipped, so _diHeaderDirectory and _ofdSelectHeader
            // stay null there.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                _diHeaderDirectory = AppDataDirectory.CreateSubdirectory("Header Images");
                _ofdSelectHeader = new OpenFileDialog() { Filter = $"Image Files|{ImageFilterString}", Multiselect = false, Title = "Select Image File" };
            }
            // The static constructor body runs after all static field initializers, so _fileName,
            // _xdDefault and both commands already exist when the shared instance is built.
            _instance = New();
        }
        
        /// <summary>
        /// When GetInput returns null, the ?? keeps the current header text.
        /// </summary>
        static void _setHeaderText(object args) { if (Current.Status == Status.Unlocked) (args as GameConfig).HeaderText    = GetInput("Enter Header Text", "Enter Header Text") ?? (args as GameConfig).HeaderText; else Warning("You must register this application to do set the header text.", "Can't do that in DEMO mode."); }
        /// <summary>
        /// If the dialog does not return true, the current graphic is assigned back. That file
        /// already sits in the header folder, so the setter copies nothing and stores the same name
        /// again.
        /// </summary>
        static void _setHeaderGraphic(object args) { if (Current.Status == Status.Unlocked)(args as GameConfig).HeaderGraphic = _ofdSelectHeader.ShowDialog() == true ? new FileInfo(_ofdSelectHeader.FileName) : (args as GameConfig).HeaderGraphic; else Warning("You must register this application to do set the header graphic.", "Can't do that in DEMO mode."); }
        /// <summary>
        /// Each read builds a new array of bindings for the two commands.
        /// </summary>
        public static CommandBinding[] GameConfigCommandBindings => new InvokableCommand[] { SetHeaderGraphicCommand, SetHeaderTextCommand }.GetCommandBindings().ToArray();
    }
}
