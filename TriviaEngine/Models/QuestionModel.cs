/*
 * Represents a question: text and a bonus flag as root attributes, an Answers child holding answer
 * elements, and optional media under QuestionMedia. ReadSource turns the XML into an observable
 * answer list and a MediaModel, and WriteSource puts them back. The media setter moves the change
 * subscription from the old media to the new one. The same builder serves ordinary questions and
 * the round's final question, which differ by element name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    public class QuestionModel : XmlModel
    {
        #region Members
        /// <summary>
        /// Blank answers of a question added in the editor: A to D, as on the remotes.
        /// </summary>
        internal const int BlankAnswers = 4;

        /// <summary>
        /// Default: no text, not a bonus, no answers.
        /// </summary>
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement("Question"));

        private ObservableCollection<AnswerModel> _ocAnswers;
        /// <summary>
        /// Null when the question has no media; the editor's ConfigureMedia command fills it.
        /// </summary>
        private MediaModel _mmQuestionMedia;
        #endregion

        #region Constructors
        public QuestionModel() : base() { }
        public QuestionModel(XElement source) : base(source) { }
        #endregion

        #region Overrides
        protected override XDocument Default => _xdDefault;
        public override Action ReadSource => _readSource;
        public override Action WriteSource => _writeSource;
        #endregion

        #region Properties
        public string Text
        {
            get { return getFromRootAttribute<string>(); }
            set { setToRootAttribute(value); }
        }

        public bool IsBonusQuestion
        {
            get { return getFromRootAttribute<bool>(); }
            set { setToRootAttribute(value); }
        }

        public ObservableCollection<AnswerModel> Answers => _ocAnswers;

        public MediaModel QuestionMedia
        {
            get { return _mmQuestionMedia; }
            set
            {
                // Unsubscribing first keeps a replaced media object from still reporting changes
                // through this question.
                if (_mmQuestionMedia != null) _mmQuestionMedia.Changed -= _changedEventHandler;
                if (value != null) value.Changed += _changedEventHandler;
                SetValue(ref _mmQuestionMedia, value);
            }
        }
        #endregion

        #region Source
        private void _readSource()
        {
            _ocAnswers = ModelCollection.Observe(getModelCollectionFromElement<AnswerModel>(nameof(Answers)), _changedEventHandler);
            _mmQuestionMedia = getModelFromElement<MediaModel>(nameof(QuestionMedia));
        }

        private void _writeSource()
        {
            setModelCollectionToElement(nameof(Answers), Answers);
            setModelToElement(nameof(QuestionMedia), QuestionMedia);
        }
        #endregion

        #region Factories
        /// <summary>
        /// Gives zero answers; callers that want the editor's four pass BlankAnswers to the other
        /// overload.
        /// </summary>
        public static XElement newElement(string elementName) => newElement(elementName, string.Empty, 0);

        internal static XElement newElement(string elementName, string text, int count)
        {
            return new XElement(elementName,
                new XAttribute(nameof(Text), text),
                new XAttribute(nameof(IsBonusQuestion), bool.FalseString),
                new XElement(nameof(Answers), Enumerable.Range(0, count).Select(I => AnswerModel.newElement(string.Empty, false))));
        }

        public static QuestionModel New() => new QuestionModel();

        /// <summary>
        /// The question starts with count blank answers.
        /// </summary>
        public static QuestionModel New(string elementName, string text, int count) => new QuestionModel(newElement(elementName, text, count));
        #endregion
    }
}
