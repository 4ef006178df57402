/*
 * Records a media clip as one element with root attributes: a file name plus start, end and rate.
 * Doubles pass through XmlConvert both ways, so the stored text is culture-invariant. The file is
 * resolved against the shared static MediaDirectory on each read, and EnsureFile copies a picked
 * file there. The filter strings feed file dialogs.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    /// <summary>
    /// A media file, kept by name in MediaDirectory, and how to play it: start and end as fractions
    /// of its length, and a rate.
    /// </summary>
    public class MediaModel : XmlModel
    {
        #region Members
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement("Media", 0d, 1d, 1d));
        #endregion

        #region Constructors
        public MediaModel() : base() { }
        public MediaModel(XElement source) : base(source) { }
        #endregion

        protected override XDocument Default => _xdDefault;

        #region Static Properties
        /// <summary>
        /// Shared by every MediaModel, so changing it changes where all of them look.
        /// </summary>
        public static DirectoryInfo MediaDirectory { get; set; }

        /// <summary>
        /// Semicolon-separated patterns, the form an OpenFileDialog filter expects after its label
        /// and a bar.
        /// </summary>
        public static string VideoFilterString => "*.mp4;*.m4v;*.avi;*.wmv;*.mov;*.mkv;*.mpg;*.mpeg;*.flv;*.webm";

        public static string ImageFilterString => "*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff";
        #endregion

        #region Properties
        /// <summary>
        /// Null while no file is named or no MediaDirectory is set.
        /// </summary>
        public FileInfo MediaFile
        {
            get
            {
                string name = getFromRootAttribute<string>();
                // A new FileInfo is made on every read, so its Exists reflects the disk at that
                // moment.
                return string.IsNullOrEmpty(name) || MediaDirectory == null ? null : new FileInfo(Path.Combine(MediaDirectory.FullName, name));
            }
        }

        public double StartPosition
        {
            // The attribute name comes from the calling property through CallerMemberName, as with
            // EndPosition and Rate.
            get { return _getDouble(); }
            set { _setDouble(value); }
        }

        public double EndPosition
        {
            get { return _getDouble(); }
            set { _setDouble(value); }
        }

        public double Rate
        {
            get { return _getDouble(); }
            set { _setDouble(value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Copies source to target unless target already exists, whatever its content.
        /// </summary>
        public static void EnsureFile(FileInfo source, FileInfo target)
        {
            if (target.Exists) return;
            // Creating the folder first lets the copy succeed even before MediaDirectory exists;
            // CreateDirectory does nothing if it is already there.
            Directory.CreateDirectory(target.DirectoryName);
            source.CopyTo(target.FullName);
        }

        private double _getDouble([CallerMemberName] string name = null)
        {
            // XmlConvert parses the invariant form, so "0.5" reads as 0.5 under any culture; text
            // it cannot parse throws.
            return XmlConvert.ToDouble(getFromRootAttribute<string>(name));
        }

        private void _setDouble(double value, [CallerMemberName] string name = null)
        {
            setToRootAttribute(XmlConvert.ToString(value), name);
        }
        #endregion

        #region Factories
        public static XElement newElement(string name, double start, double end, double rate)
        {
            return new XElement(name,
                new XAttribute(nameof(MediaFile), string.Empty),
                new XAttribute(nameof(StartPosition), XmlConvert.ToString(start)),
                new XAttribute(nameof(EndPosition), XmlConvert.ToString(end)),
                new XAttribute(nameof(Rate), XmlConvert.ToString(rate)));
        }

        public static MediaModel New() => new MediaModel();

        /// <summary>
        /// Stores only the file's name; MediaFile finds it in MediaDirectory.
        /// </summary>
        public static MediaModel New(double start, double end, double rate, FileInfo file)
        {
            XElement element = newElement("Media", start, end, rate);
            // newElement leaves the name empty, so it is filled in here.
            element.SetAttributeValue(nameof(MediaFile), file.Name);
            return new MediaModel(element);
        }
        #endregion
    }
}
