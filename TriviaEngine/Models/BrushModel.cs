using System;
using System.IO;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    /// <summary>
    /// A brush, kept as XAML text, and an image file to show over it while AllowBrushImage is set.
    /// </summary>
    public class BrushModel : XmlModel
    {
        #region Members
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement("Brush", false, Brushes.Black));
        #endregion

        #region Constructors
        public BrushModel() : base() { }
        public BrushModel(XElement source) : base(source) { }
        #endregion

        protected override XDocument Default => _xdDefault;

        #region Properties
        public bool AllowBrushImage
        {
            get { return getFromRootAttribute<bool>(); }
            set
            {
                setToRootAttribute(value);
                OnPropertyChanged(nameof(Image));
            }
        }

        public Brush Brush => FromXaml<Brush>(getFromElement<string>());

        /// <summary>
        /// Null while no image is allowed or its file is missing. The file is read at once, so it
        /// is not held open.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                string path = getFromRootAttribute<string>();
                if (!AllowBrushImage || !File.Exists(path)) return null;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(path);
                image.EndInit();
                return image;
            }
        }
        #endregion

        #region Factories
        public static XElement newElement(string name, bool allowBrushImage, Brush brush)
        {
            return new XElement(name,
                new XAttribute(nameof(AllowBrushImage), allowBrushImage.ToString()),
                new XAttribute(nameof(Image), string.Empty),
                new XElement(nameof(Brush), ToXaml(brush)));
        }

        /// <summary>
        /// The image is allowed, and stored by its full path.
        /// </summary>
        public static XElement newElement(string name, Brush brush, FileInfo image)
        {
            XElement element = newElement(name, true, brush);
            element.SetAttributeValue(nameof(Image), image.FullName);
            return element;
        }

        public static BrushModel New() => new BrushModel();
        #endregion

        #region XAML
        internal static string ToXaml(object value) => XamlWriter.Save(value);

        internal static T FromXaml<T>(string xaml) where T : class => string.IsNullOrEmpty(xaml) ? null : (T)XamlReader.Parse(xaml);
        #endregion
    }
}
