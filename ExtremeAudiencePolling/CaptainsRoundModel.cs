/*
 * Describes one captains round as an XML-backed model: its name, standby graphic, nested Rules,
 * Timers and Sounds models, a queue of questions and the current question. _ReadSource rebuilds
 * the nested models and the queue from child elements, and _WriteSource writes the same five
 * children back. Questions are consumed one at a time through GetNextQuestion, while the static
 * SelectStandbyGraphicCommand lets a view pick a new standby image for a given round.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;

using TriviaEngine;
using TriviaEngine.Models;
using TriviaEngine.Abstract;

using static TriviaEngine.Extensions;

namespace ExtremeAudiencePolling
{
   public class CaptainsRoundModel : XmlModel
   {
      /// <summary>
      /// Filled by CaptainsModeModel.Prepare or from the saved Questions element, and emptied by
      /// GetNextQuestion.
      /// </summary>
      private Queue<QuestionModel> _questions;
      private QuestionModel _currentQuestion;
      private RulesModel _rules;
      private TimersModel _timers;
      private SoundsModel _sounds;

      private static readonly InvokableCommand _icSelectStandbyGraphic;
      private static readonly XDocument _xdDefault;
      protected override XDocument Default
      {
         get
         {
            return _xdDefault;
         }
      }

      public override Action ReadSource
      {
         get
         {
            return _ReadSource;
         }
      }
      public override Action WriteSource
      {
         get
         {
            return _WriteSource;
         }
      }

      public CaptainsRoundModel() : base()
      {
         ;
      }

      public CaptainsRoundModel(XElement source) : base(source)
      {
         ;
      }

      private void _ReadSource()
      {
         Rules = this.getModelFromElement<RulesModel>("Rules");
         Timers = this.getModelFromElement<TimersModel>("Timers");
         Sounds = this.getModelFromElement<SoundsModel>("Sounds");
         // The stored question list becomes a queue in saved order, so the first stored question
         // is the next one handed out.
         Questions = new Queue<QuestionModel>(this.getModelCollectionFromElement<QuestionModel>("Questions"));
         CurrentQuestion = this.getModelFromElement<QuestionModel>("CurrentQuestion");
      }

      private void _WriteSource()
      {
         this.setModelToElement<RulesModel>("Rules", Rules);
         this.setModelToElement<TimersModel>("Timers", Timers);
         this.setModelToElement<SoundsModel>("Sounds", Sounds);
         this.setModelCollectionToElement<QuestionModel>("Questions", Questions);
         this.setModelToElement<QuestionModel>("CurrentQuestion", CurrentQuestion);
      }

      public QuestionModel GetNextQuestion()
      {
         // Returns null when the queue is empty or null instead of throwing; it does not touch
         // CurrentQuestion.
         QuestionModel  question = ((QuestionsRemaining > 0) ? Questions.Dequeue() : null);
         // Raised even when nothing was dequeued, since the count is derived from the queue.
         OnPropertyChanged("QuestionsRemaining");
         return question;
      }

      public string RoundName
      {
         get
         {
            return getFromRootAttribute<string>();
         }
         set
         {
            setToRootAttribute<string>(value);
         }
      }

      public RulesModel Rules
      {
         get
         {
            return _rules;
         }
         set
         {
            _rules = value;
            OnPropertiesChanged(new string[]{"Rules"});
         }
      }

      public TimersModel Timers
      {
         get
         {
            return _timers;
         }
         set
         {
            _timers = value;
            OnPropertyChanged("Timers");
         }
      }

      public SoundsModel Sounds
      {
         get
         {
            return _sounds;
         }
         set
         {
            SetValue(ref _sounds, value);
         }
      }

      public FileInfo StandbyGraphic
      {
         get
         {
            // The attribute holds only a file name, resolved against the program's graphics
            // directory on every read; the default is StandBy.jpg.
            return new FileInfo(Path.Combine(Program.GraphicsDirectory.FullName, getFromRootAttribute<string>()));
         }
         set
         {
            // The chosen file and its target path inside the graphics directory go to
            // MediaModel.EnsureFile first; only the bare name is then stored, which the getter
            // resolves against that same directory.
            MediaModel.EnsureFile(value, new FileInfo(Path.Combine(Program.GraphicsDirectory.FullName, value.Name)));
            setToRootAttribute<string>(value.Name);
         }
      }

      public int QuestionsRemaining
      {
         get
         {
            // Zero when no queue has been assigned yet.
            return Questions?.Count ?? 0;
         }
      }

      public Queue<QuestionModel> Questions
      {
         get
         {
            return _questions;
         }
         set
         {
            _questions = value;
            OnPropertiesChanged(new string[]{"Questions", "QuestionsRemaining"});
         }
      }

      public QuestionModel CurrentQuestion
      {
         get
         {
            return _currentQuestion;
         }
         set
         {
            _currentQuestion = value;
            OnPropertyChanged("CurrentQuestion");
         }
      }

      static CaptainsRoundModel()
      {
         // One shared command for all rounds: its argument is the round to change, and anything
         // that is not a CaptainsRoundModel becomes null and is ignored.
         _icSelectStandbyGraphic = new InvokableCommand(args => _SelectStandbyGraphic(args as CaptainsRoundModel));
         _xdDefault = new XDocument(_XDocumentHeader, newElement());
      }

      public static XElement newElement()
      {
         return newElement("CaptainsRound");
      }

      public static XElement newElement(string elementName)
      {
         return newElement(elementName, "Default");
      }

      /// <summary>
      /// Both shorter overloads end here, with element name CaptainsRound and round name Default
      /// when not given; CaptainsModeModel uses New(roundName) to create rounds named like "Round
      /// 3".
      /// </summary>
      public static XElement newElement(string elementName, string roundName)
      {
         return new XElement(elementName, 
            new XAttribute("RoundName", roundName),
            new XAttribute("StandbyGraphic", "StandBy.jpg"),
            RulesModel.newElement(),
            TimersModel.newElement(),
            SoundsModel.newElement(),
            new XElement("Questions"),
            QuestionModel.newElement("CurrentQuestion")
         );
      }

      public static CaptainsRoundModel New(string roundName)
      {
         return new CaptainsRoundModel(newElement("CaptainsRound", roundName));
      }

      public static CaptainsRoundModel New()
      {
         return new CaptainsRoundModel();
      }

      private static void _SelectStandbyGraphic(CaptainsRoundModel roundModel)
      {
         if(roundModel != null)
         {
            // ShowDialog returns a nullable bool; a cancelled or undecided dialog counts as no
            // selection and leaves the graphic unchanged.
            if(Program.ImageBrowser.ShowDialog() ?? false)
            {
               roundModel.StandbyGraphic = new FileInfo(Program.ImageBrowser.FileName);
            }
         }
      }

      public static InvokableCommand SelectStandbyGraphicCommand
      {
         get
         {
            return _icSelectStandbyGraphic;
         }
      }
   }
}
