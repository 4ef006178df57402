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
        private bool _isSaving;

        protected SettingsBase() : base()
        {
            Changed += (S, E) => _save();
        }

        protected SettingsBase(XElement source) : base(source) { }

        protected abstract string SettingsFileName { get; }

        private FileInfo SettingsFile => new FileInfo(Path.Combine(DranoLia.AppDataDirectory.FullName, SettingsFileName));

        protected override XElement NewSource()
        {
            _xdSettings = SettingsFile.Exists ? XDocument.Load(SettingsFile.FullName) : new XDocument(_XDocumentHeader, new XElement(Default.Root));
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
            _xdSettings.Save(SettingsFile.FullName);
            _isSaving = false;
        }
    }
}
