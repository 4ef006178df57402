/*
 * Holds the interface appearance settings: a border, a background brush and a text style, each a
 * nested model stored under a child element named after its property. ReadSource loads each model
 * through its property setter, which raises change notification. WriteSource first makes each
 * model write its own state, then stores the three models under the same names. newElement gives
 * the default XML layout used as Default, and the static constructor creates the shared instance.
 */
using TorroNix;
using System;
using System.IO;

using TriviaEngine.Abstract;
using TriviaEngine.Models;

using System.Windows.Media;
using System.Windows;
using System.Xml.Linq;

using static TorroNix.DranoLia;
using static TriviaEngine.Dialogues;
using static TriviaEngine.Extensions;
using static TriviaEngine.Models.MediaModel;
using InvokableCommand = TriviaEngine.InvokableCommand;
using static TriviaEngine.UI.InputDialog;
using ModelBase = TriviaEngine.Abstract.ModelBase;

namespace ExtremeTimer.Settings
{
    class InterfaceConfig : SettingsBase
    {
        private BorderModel _border;
        private BrushModel _background;
        private TextModel _textSettings;

        /// <summary>
        /// Before the old model is replaced, its Changed event is unsubscribed from
        /// _changedEventHandler. On the first assignment the field is null, so that step is
        /// skipped. Border and TextSettings follow the same pattern.
        /// </summary>
        public BrushModel Background { get => _background; set { if (_background != null) _background.Changed -= _changedEventHandler; _background = value; OnPropertyChanged(nameof(Background)); } }
        public BorderModel Border { get => _border; set { if (_border != null) _border.Changed -= _changedEventHandler; _border = value; OnPropertyChanged(nameof(Border)); } }
        public TextModel TextSettings { get => _textSettings; set { if (_textSettings != null) _textSettings.Changed -= _changedEventHandler; _textSettings = value; OnPropertyChanged(nameof(TextSettings)); } }

        public InterfaceConfig() { }
        public InterfaceConfig(XElement source) : base(source) { }

        protected override string SettingsFileName => _fileName;
        protected override XDocument Default => _xdDefault;
        public override Action ReadSource => _readSource;
        public override Action WriteSource => _writeSource;
        private void _readSource()
        {
            // Assigning through the properties rather than the fields raises OnPropertyChanged for
            // each model after a reload.
            Border = getModelFromElement<BorderModel>(nameof(Border));
            Background = getModelFromElement<BrushModel>(nameof(Background));
            TextSettings = getModelFromElement<TextModel>(nameof(TextSettings));
        }
        private void _writeSource()
        {
            // Each model's WriteSource runs first so its current values are in its own element
            // before setModelToElement stores it. The ?. only covers a null action; the models
            // themselves must already be loaded by _readSource.
            Background.WriteSource?.Invoke();
            Border.WriteSource?.Invoke();
            TextSettings.WriteSource?.Invoke();
            setModelToElement(nameof(Background), Background);
            setModelToElement(nameof(Border), Border);
            setModelToElement(nameof(TextSettings), TextSettings);
        }

        static readonly string _fileName = "Interface";
        static readonly XDocument _xdDefault = new XDocument(XmlModel._XDocumentHeader, newElement());

        static readonly InterfaceConfig _instance;

        /// <summary>
        /// Each default brush is a LinearGradientBrush with a single stop at 0.0, from (0,0) to
        /// (1,1), so it paints one solid color. For example, the border is 2 and 5 with dark gray,
        /// and the background is black.
        /// </summary>
        public static XElement newElement()
            => new XElement("Interface",
                new XElement("Header", "Extreme Timer"),
                BorderModel.newElement(2, 5, new LinearGradientBrush(new GradientStopCollection { new GradientStop(Colors.DarkGray, 0.0) }, new Point(0, 0), new Point(1, 1))),
                BrushModel.newElement(nameof(Background), new LinearGradientBrush(new GradientStopCollection { new GradientStop(Colors.Black, 0.0) }, new Point(0, 0), new Point(1, 1)), new FileInfo("Default.png")),
                TextModel.newElement(new FontFamily("DJB Get Digital"), new LinearGradientBrush(new GradientStopCollection { new GradientStop(Colors.Wheat, 0.0) }, new Point(0, 0), new Point(1, 1)), new LinearGradientBrush(new GradientStopCollection { new GradientStop(Colors.Lime, 0.0) }, new Point(0, 0), new Point(1, 1))));

        public static InterfaceConfig New() => new InterfaceConfig();

        public static InterfaceConfig Instance => _instance;

        /// <summary>
        /// This runs after the static initializers, so _xdDefault is built before the instance is
        /// created.
        /// </summary>
        static InterfaceConfig()
        {
            _instance = New();
        }
    }
}
