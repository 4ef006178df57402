/*
 * Models a whole round and its file on disk. The name is a root attribute. Categories and the
 * final question are child models: ReadSource loads them and WriteSource writes them back, and
 * SaveRound calls WriteSource before saving. LoadRound reads Round.xml from a folder, and
 * SaveRound writes it into the folder derived from the name. The static Commands gathers the
 * editor's command bindings for a window to register.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    /// <summary>
    /// A trivia set: categories of questions and a final question, saved as one file in the set's
    /// folder under ApplicationTriviaDirectory.
    /// </summary>
    public class RoundModel : XmlModel
    {
        #region Members
        public const string RoundFileName = "Round.xml";
        /// <summary>
        /// Default: named "New Round", one empty category called "Category 1", and a final question
        /// with one blank answer.
        /// </summary>
        private static readonly XDocument _xdDefault = new XDocument(_XDocumentHeader, newElement("New Round", 1, 0));

        private ObservableCollection<CategoryModel> _ocCategories;
        private QuestionModel _qmFinalQuestion;
        #endregion

        #region Constructors
        public RoundModel() : base() { }
        public RoundModel(XElement source) : base(source) { }
        #endregion

        #region Overrides
        protected override XDocument Default => _xdDefault;
        public override Action ReadSource => _readSource;
        public override Action WriteSource => _writeSource;
        #endregion

        #region Static Properties
        public static DirectoryInfo ApplicationTriviaDirectory { get; set; }

        /// <summary>
        /// A fresh array is built on every read, from the same shared commands.
        /// </summary>
        public static CommandBinding[] Commands => new[]
        {
            RoundCommands.AddCategoryCommand, RoundCommands.RemoveCategoryCommand,
            RoundCommands.AddQuestionCommand, RoundCommands.RemoveQuestionCommand,
            RoundCommands.AddAnswerCommand, RoundCommands.RemoveAnswerCommand
        }.GetCommandBindings().ToArray();
        #endregion

        #region Properties
        public string Name
        {
            get { return getFromRootAttribute<string>(); }
            set { setToRootAttribute(value); }
        }

        public ObservableCollection<CategoryModel> Categories => _ocCategories;

        /// <summary>
        /// No setter; this is the object ReadSource loaded, edited in place.
        /// </summary>
        public QuestionModel FinalQuestion => _qmFinalQuestion;

        /// <summary>
        /// Named after Name as the editor names a new set's folder, and created if missing.
        /// </summary>
        public DirectoryInfo TriviaDirectory => Directory.CreateDirectory(Path.Combine(ApplicationTriviaDirectory.FullName,
            new string(Name.Select(C => Path.GetInvalidPathChars().Contains(C) ? '_' : C).ToArray())));
        #endregion

        #region Source
        private void _readSource()
        {
            _ocCategories = ModelCollection.Observe(getModelCollectionFromElement<CategoryModel>(nameof(Categories)), _changedEventHandler);
            _qmFinalQuestion = getModelFromElement<QuestionModel>(nameof(FinalQuestion));
        }

        private void _writeSource()
        {
            setModelCollectionToElement(nameof(Categories), Categories);
            setModelToElement(nameof(FinalQuestion), FinalQuestion);
        }
        #endregion

        #region Load/Save
        /// <summary>
        /// A folder without a saved round gives a new round named after the folder.
        /// </summary>
        public static RoundModel LoadRound(DirectoryInfo directory)
        {
            FileInfo file = new FileInfo(Path.Combine(directory.FullName, RoundFileName));
            // The new round gets one empty category.
            if (!file.Exists) return New(directory.Name, 1, 0);
            using (XmlReader reader = CreateXmlReader(file.OpenRead()))
                return new RoundModel(XDocument.Load(reader).Root);
        }

        /// <summary>
        /// Saves into the TriviaDirectory of the round's current Name.
        /// </summary>
        public static void SaveRound(RoundModel round)
        {
            // Copies the live categories and final question back into Source before saving.
            round.WriteSource();
            // Any Round.xml already in that folder is overwritten.
            new XDocument(_XDocumentHeader, round.Source).Save(Path.Combine(round.TriviaDirectory.FullName, RoundFileName));
        }
        #endregion

        #region Factories
        private static XElement newElement(string name, int categories, int questionsPerCategory)
        {
            return new XElement("Round",
                new XAttribute(nameof(Name), name),
                new XElement(nameof(Categories), Enumerable.Range(1, categories).Select(I => CategoryModel.newElement($"Category {I}", questionsPerCategory))),
                QuestionModel.newElement(nameof(FinalQuestion), string.Empty, 1));
        }

        public static RoundModel New() => new RoundModel();

        public static RoundModel New(string name, int categories, int questionsPerCategory) => new RoundModel(newElement(name, categories, questionsPerCategory));
        #endregion
    }
}
