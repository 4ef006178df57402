/*
 * Stores a player as a root element with two attributes. Number is Base64 text of the int's bytes.
 * LastResponse holds a Button value from the Transceiver namespace and starts at Pending.
 */
using System.Xml.Linq;

using Transceiver;
using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    /// <summary>
    /// One audience remote and the last button its player pressed.
    /// </summary>
    public class PlayerModel : XmlModel
    {
        #region Members
        /// <summary>
        /// Default: player number 0 with a Pending response.
        /// </summary>
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement(0));
        #endregion

        #region Constructors
        public PlayerModel() : base() { }
        public PlayerModel(XElement source) : base(source) { }
        #endregion

        protected override XDocument Default => _xdDefault;

        #region Properties
        public Button LastResponse
        {
            get { return getFromRootAttribute<Button>(); }
            set { setToRootAttribute(value); }
        }
        #endregion

        #region Factories
        public static XElement newElement(int number)
        {
            return new XElement("Player",
                new XAttribute("Number", number.ToBase64String()),
                new XAttribute(nameof(LastResponse), Button.Pending));
        }

        public static PlayerModel New() => new PlayerModel();
        #endregion
    }
}
