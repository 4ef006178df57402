using System.IO;
using System.Xml.Linq;
using TriviaEngine.Abstract;

namespace TorroNix
{
    /// <summary>
    /// Settings kept in a file of their own in the program's data folder. The plain constructor
    /// loads that file (or starts from Default) and writes it back whenever the settings change.
    /// </summary>
    public abstract class SettingsBase : XmlModel
    {
        private XDocument _xdSettings;
        private FileInfo _fiSettingsFile;
        private bool _isSaving;

        protected SettingsBase() : base()
        {
            Changed += (S, E) => _save();
        }

        protected SettingsBase(XElement source) : base(source) { }

        protected abstract string SettingsFileName { get; }

        protected override XElement NewSource()
        {
            _fiSettingsFile = new FileInfo(Path.Combine(DranoLia.AppDataDirectory.FullName, SettingsFileName));
            _xdSettings = _fiSettingsFile.Exists ? XDocument.Load(_fiSettingsFile.FullName) : new XDocument(_XDocumentHeader, new XElement(Default.Root));
            return _xdSettings.Root;
        }

        /// <summary>
        /// WriteSource may set values again; those changes are saved by the save under way.
        /// </summary>
        private void _save()
        {
            if (_isSaving) return;
            _isSaving = true;
            WriteSource?.Invoke();
            _xdSettings.Save(_fiSettingsFile.FullName);
            _isSaving = false;
        }
    }
}
