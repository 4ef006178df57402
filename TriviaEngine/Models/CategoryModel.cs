/*
 * Holds a named category and its questions. The name is a root attribute. The questions are child
 * elements under Questions: ReadSource loads them into an observable collection and WriteSource
 * writes that collection back. New categories are built with a chosen number of blank questions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    public class CategoryModel : XmlModel
    {
        #region Members
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement(string.Empty, 0));

        /// <summary>
        /// Assigned only in _readSource, so Questions and AddQuestion use whatever list that last
        /// loaded.
        /// </summary>
        private ObservableCollection<QuestionModel> _ocQuestions;
        #endregion

        #region Constructors
        public CategoryModel() : base() { }
        public CategoryModel(XElement source) : base(source) { }
        #endregion

        #region Overrides
        protected override XDocument Default => _xdDefault;
        public override Action ReadSource => _readSource;
        public override Action WriteSource => _writeSource;
        #endregion

        #region Properties
        public string Name
        {
            get { return getFromRootAttribute<string>(); }
            set { setToRootAttribute(value); }
        }

        public ObservableCollection<QuestionModel> Questions => _ocQuestions;
        #endregion

        #region Methods
        public void AddQuestion(QuestionModel question)
        {
            Questions.Add(question);
        }

        private void _readSource()
        {
            // The list is handed this model's change handler along with the loaded questions.
            _ocQuestions = ModelCollection.Observe(getModelCollectionFromElement<QuestionModel>(nameof(Questions)), _changedEventHandler);
        }

        private void _writeSource()
        {
            setModelCollectionToElement(nameof(Questions), Questions);
        }
        #endregion

        #region Factories
        internal static XElement newElement(string name, int questions)
        {
            return new XElement("Category",
                new XAttribute(nameof(Name), name),
                new XElement(nameof(Questions), Enumerable.Range(0, questions).Select(I => QuestionModel.newElement("Question", string.Empty, QuestionModel.BlankAnswers))));
        }

        public static CategoryModel New() => new CategoryModel();
        #endregion
    }
}
