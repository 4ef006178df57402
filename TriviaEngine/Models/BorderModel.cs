/*
 * Stores a border as three child elements. Thickness and corner radius are Base64 text of their
 * int bytes, and the brush is XAML. Each property builds a fresh WPF value on every read. There
 * are no setters, so a different border means building a new element.
 */
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    /// <summary>
    /// A border's uniform thickness and corner radius, and its brush kept as XAML text.
    /// </summary>
    public class BorderModel : XmlModel
    {
        #region Members
        /// <summary>
        /// Default: thickness 1, square corners, black brush.
        /// </summary>
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement(1, 0, Brushes.Black));
        #endregion

        #region Constructors
        public BorderModel() : base() { }
        public BorderModel(XElement source) : base(source) { }
        #endregion

        protected override XDocument Default => _xdDefault;

        #region Properties
        /// <summary>
        /// The one number becomes all four sides, so a stored 2 gives Thickness(2,2,2,2).
        /// </summary>
        public Thickness Thickness => new Thickness(getFromElement<int>());

        public CornerRadius CornerRadius => new CornerRadius(getFromElement<int>());

        public Brush Brush => BrushModel.FromXaml<Brush>(getFromElement<string>());
        #endregion

        #region Factories
        public static XElement newElement(int thickness, int cornerRadius, Brush brush)
        {
            return new XElement("Border",
                new XElement(nameof(Thickness), thickness.ToBase64String()),
                new XElement(nameof(CornerRadius), cornerRadius.ToBase64String()),
                new XElement(nameof(Brush), BrushModel.ToXaml(brush)));
        }

        public static BorderModel New() => new BorderModel();
        #endregion
    }
}
