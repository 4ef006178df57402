/*
 * Describes the sound settings of a captains round on top of SoundModelBase: six on/off flags kept
 * as attributes and six sound files kept as child elements. Each file property reads and writes
 * through the base indexer with its element name as key, and the same six names key the fallback
 * table, so a name must match in the property, in newElement and in _dctFallbackSounds. A shared
 * default instance and the fallback file names reach the base class through the DefaultSoundSet
 * and FallbackSounds overrides.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;

using TriviaEngine.Models;
using TriviaEngine.Abstract;
using static TriviaEngine.Extensions;

namespace ExtremeAudiencePolling
{
   public class SoundsModel : SoundModelBase
   {
      /// <summary>
      /// One shared instance marked IsDefault, returned by DefaultSoundSet for every SoundsModel.
      /// </summary>
      private static readonly SoundsModel _smDefault;
      /// <summary>
      /// Maps each sound key to a fallback file name; its keys are the six element names in
      /// newElement.
      /// </summary>
      private static readonly Dictionary<string, string> _dctFallbackSounds;
      private static readonly XDocument _xdDefault;
      protected override XDocument Default
      {
         get
         {
            return _xdDefault;
         }
      }
      protected override SoundModelBase DefaultSoundSet
      {
         get
         {
            return _smDefault;
         }
      }
      protected override Dictionary<string, string> FallbackSounds
      {
         get
         {
            return _dctFallbackSounds;
         }
      }

      /// <summary>
      /// No extra state of its own: reading and writing are left entirely to the base class.
      /// </summary>
      public override Action ReadSource
      {
         get
         {
            return base.ReadSource;
         }
      }

      public override Action WriteSource
      {
         get
         {
            return base.WriteSource;
         }
      }

      public SoundsModel() : base()
      {
         ;
      }

      public SoundsModel(XElement source) : base(source)
      {
         ;
      }

      /// <summary>
      /// Defaults to true, as do the other five flags, as seeded by newElement.
      /// </summary>
      public bool UseNextQuestionSound
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public bool UseAnswerRevealSound
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public bool UseThinkMusicSound
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public bool UseBuzzerResponseSound
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public bool UseDecisionTickSound
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public bool UseQuestionSummarySound
      {
         get
         {
            return getFromRootAttribute<bool>();
         }
         set
         {
            setToRootAttribute<bool>(value);
         }
      }

      public FileInfo NextQuestionSound
      {
         get
         {
            // The key is this sound's element name; the other five file properties follow the same
            // pattern.
            return this["NextQuestionSound"];
         }
         set
         {
            this["NextQuestionSound"] = value;
         }
      }

      public FileInfo AnswerRevealSound
      {
         get
         {
            return this["AnswerRevealSound"];
         }
         set
         {
            this["AnswerRevealSound"] = value;
         }
      }

      public FileInfo ThinkMusicSound
      {
         get
         {
            return this["ThinkMusicSound"];
         }
         set
         {
            this["ThinkMusicSound"] = value;
         }
      }

      public FileInfo BuzzerResponseSound
      {
         get
         {
            return this["BuzzerResponseSound"];
         }
         set
         {
            this["BuzzerResponseSound"] = value;
         }
      }

      public FileInfo DecisionTickSound
      {
         get
         {
            return this["DecisionTickSound"];
         }
         set
         {
            this["DecisionTickSound"] = value;
         }
      }

      public FileInfo QuestionSummarySound
      {
         get
         {
            return this["QuestionSummarySound"];
         }
         set
         {
            this["QuestionSummarySound"] = value;
         }
      }

      static SoundsModel()
      {
         _xdDefault = new XDocument(_XDocumentHeader, newElement());
         // Keys match the element names in newElement exactly; a sound whose key is missing here
         // has no fallback entry.
         _dctFallbackSounds = new Dictionary<string, string>()
         {
                  {"NextQuestionSound", "NextQuestion.wav"},
                  {"AnswerRevealSound", "AnswerReveal.wav"},
                  {"ThinkMusicSound", "Think.mp3"},
                  {"BuzzerResponseSound", "BuzzerResponse.wav"},
                  {"DecisionTickSound", "TickTock.mp3"},
                  {"QuestionSummarySound", "Drumroll.mp3"},
               };
         // Created last so that Default and FallbackSounds already return their filled static
         // fields if constructing this instance reads them.
         _smDefault = new SoundsModel() { IsDefault = true };
      }

      public static XElement newElement()
      {
         // Every flag starts true and every sound element holds the text DEFAULT rather than a
         // file name.
         return new XElement("Sounds",
            new XAttribute("UseNextQuestionSound", bool.TrueString),
            new XAttribute("UseAnswerRevealSound", bool.TrueString),
            new XAttribute("UseThinkMusicSound", bool.TrueString),
            new XAttribute("UseBuzzerResponseSound", bool.TrueString),
            new XAttribute("UseDecisionTickSound", bool.TrueString),
            new XAttribute("UseQuestionSummarySound", bool.TrueString),
            new XElement("NextQuestionSound", "DEFAULT"),
            new XElement("AnswerRevealSound", "DEFAULT"),
            new XElement("ThinkMusicSound", "DEFAULT"),
            new XElement("BuzzerResponseSound", "DEFAULT"),
            new XElement("DecisionTickSound", "DEFAULT"),
            new XElement("QuestionSummarySound", "DEFAULT"));
      }

      public static SoundsModel New()
      {
         return new SoundsModel();
      }
   }
}
