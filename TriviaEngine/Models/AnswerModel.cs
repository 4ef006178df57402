/*
 * Wraps one answer element whose root attributes hold the answer's text and whether it is correct.
 * The shared default gives an empty, incorrect answer. The factory names each attribute with
 * nameof, so every property and its stored attribute share a name.
 */
using System.Xml.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    public class AnswerModel : XmlModel
    {
        #region Members
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement(string.Empty, false));
        #endregion

        #region Constructors
        public AnswerModel() : base() { }
        public AnswerModel(XElement source) : base(source) { }
        #endregion

        protected override XDocument Default => _xdDefault;

        #region Properties
        public string Text
        {
            get { return getFromRootAttribute<string>(); }
            set { setToRootAttribute(value); }
        }

        public bool IsCorrect
        {
            get { return getFromRootAttribute<bool>(); }
            set { setToRootAttribute(value); }
        }
        #endregion

        #region Factories
        internal static XElement newElement(string text, bool isCorrect)
        {
            return new XElement("Answer",
                new XAttribute(nameof(Text), text),
                new XAttribute(nameof(IsCorrect), isCorrect.ToString()));
        }

        public static AnswerModel New() => new AnswerModel();

        public static AnswerModel New(string text, bool isCorrect) => new AnswerModel(newElement(text, isCorrect));
        #endregion
    }
}
