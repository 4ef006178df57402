/*
 * Builds each editing command once, as a static field, from a small delegate that checks the
 * parameter's type and does nothing when the type is wrong. All three removals share one adapter
 * that unpacks and type-checks the pair. RoundModel.Commands gathers their command bindings.
 */
using System;

namespace TriviaEngine.Models
{
    /// <summary>
    /// The trivia editor's edits of a round, apart from RoundModel so that its fields hold no WPF
    /// type. Each add takes the parent; each remove takes object[] {parent, item}.
    /// </summary>
    public static class RoundCommands
    {
        #region Members
        private static readonly InvokableCommand _icAddCategory = new InvokableCommand(_addCategory);
        private static readonly InvokableCommand _icRemoveCategory = new InvokableCommand(_onPair<RoundModel, CategoryModel>((RM, CM) => RM.Categories.Remove(CM)));
        /// <summary>
        /// New questions get the four blank answers; a parameter that is not a CategoryModel does
        /// nothing.
        /// </summary>
        private static readonly InvokableCommand _icAddQuestion = new InvokableCommand(P => (P as CategoryModel)?.AddQuestion(QuestionModel.New("Question", string.Empty, QuestionModel.BlankAnswers)));
        private static readonly InvokableCommand _icRemoveQuestion = new InvokableCommand(_onPair<CategoryModel, QuestionModel>((CM, QM) => CM.Questions.Remove(QM)));
        /// <summary>
        /// New answers are empty and incorrect, and the number of answers is not capped.
        /// </summary>
        private static readonly InvokableCommand _icAddAnswer = new InvokableCommand(P => (P as QuestionModel)?.Answers.Add(AnswerModel.New(string.Empty, false)));
        private static readonly InvokableCommand _icRemoveAnswer = new InvokableCommand(_onPair<QuestionModel, AnswerModel>((QM, AM) => QM.Answers.Remove(AM)));
        #endregion

        #region Commands
        public static InvokableCommand AddCategoryCommand => _icAddCategory;
        public static InvokableCommand RemoveCategoryCommand => _icRemoveCategory;
        public static InvokableCommand AddQuestionCommand => _icAddQuestion;
        public static InvokableCommand RemoveQuestionCommand => _icRemoveQuestion;
        public static InvokableCommand AddAnswerCommand => _icAddAnswer;
        public static InvokableCommand RemoveAnswerCommand => _icRemoveAnswer;
        #endregion

        #region Methods
        private static void _addCategory(object round)
        {
            if (round is RoundModel RM)
                RM.Categories.Add(new CategoryModel(CategoryModel.newElement($"Category {RM.Categories.Count + 1}", 0)));
        }

        private static Action<object> _onPair<TParent, TItem>(Action<TParent, TItem> action)
        {
            return args =>
            {
                // Anything else is ignored without error: a wrong length, a null entry or
                // mismatched types.
                if (args is object[] pair && pair.Length == 2 && pair[0] is TParent parent && pair[1] is TItem item)
                    action(parent, item);
            };
        }
        #endregion
    }
}
