/*
 * Describes text appearance as three child elements: a font family name and two brushes that
 * BrushModel turns into XAML. Each property rebuilds its WPF object from the stored text on every
 * read. There are no setters, so different settings mean a new element.
 */
using System.Windows.Media;
using System.Xml.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    /// <summary>
    /// How text is shown: its font family, and its foreground and background brushes kept as XAML
    /// text.
    /// </summary>
    public class TextModel : XmlModel
    {
        #region Members
        /// <summary>
        /// Default: Segoe UI, white text on a transparent background.
        /// </summary>
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement(new FontFamily("Segoe UI"), Brushes.White, Brushes.Transparent));
        #endregion

        #region Constructors
        public TextModel() : base() { }
        public TextModel(XElement source) : base(source) { }
        #endregion

        protected override XDocument Default => _xdDefault;

        #region Properties
        public FontFamily FontFamily => new FontFamily(getFromElement<string>());

        public Brush Foreground => BrushModel.FromXaml<Brush>(getFromElement<string>());

        public Brush Background => BrushModel.FromXaml<Brush>(getFromElement<string>());
        #endregion

        #region Factories
        public static XElement newElement(FontFamily fontFamily, Brush foreground, Brush background)
        {
            return new XElement("TextSettings",
                new XElement(nameof(FontFamily), fontFamily.Source),
                new XElement(nameof(Foreground), BrushModel.ToXaml(foreground)),
                new XElement(nameof(Background), BrushModel.ToXaml(background)));
        }

        public static TextModel New() => new TextModel();
        #endregion
    }
}
