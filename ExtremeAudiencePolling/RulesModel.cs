/*
 * Stores the scoring rules and two graphics of a captains round as attributes of a Rules element
 * with no child elements of its own, so reading and writing are left to the base class. The
 * indexer maps a key string to one of the graphic properties, which lets the single static
 * SelectGraphicCommand update either graphic after the user picks an image.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using TriviaEngine;
using TriviaEngine.Abstract;
using TriviaEngine.Models;

using static TriviaEngine.Extensions;

namespace ExtremeAudiencePolling
{
   public class RulesModel : XmlModel
   {
      private static readonly InvokableCommand _icSelectGraphicCommand;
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

      public RulesModel() : base()
      {
         ;
      }

      public RulesModel(XElement source) : base(source)
      {
         ;
      }

      public bool PenalizeWrongAnswers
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

      /// <summary>
      /// Default 10, written in newElement in the form ToBase64String produces.
      /// </summary>
      public int QuestionValue
      {
         get
         {
            return getFromRootAttribute<int>();
         }
         set
         {
            setToRootAttribute<int>(value);
         }
      }

      public FileInfo HeaderGraphic
      {
         get
         {
            // Stores only a file name, resolved against the program's graphics directory on each
            // read; defaults to Default.png.
            return new FileInfo(Path.Combine(Program.GraphicsDirectory.FullName, getFromRootAttribute<string>()));
         }
         set
         {
            // The chosen file and its target path in the graphics directory go to
            // MediaModel.EnsureFile before the bare name is saved.
            MediaModel.EnsureFile(value, new FileInfo(Path.Combine(Program.GraphicsDirectory.FullName, value.Name)));
            setToRootAttribute<string>(value.Name);
         }
      }

      public FileInfo QuestionGraphic
      {
         get
         {
            // Same storage as HeaderGraphic, defaulting to DefaultQB.png.
            return new FileInfo(Path.Combine(Program.GraphicsDirectory.FullName, getFromRootAttribute<string>()));
         }
         set
         {
            MediaModel.EnsureFile(value, new FileInfo(Path.Combine(Program.GraphicsDirectory.FullName, value.Name)));
            setToRootAttribute<string>(value.Name);
         }
      }

      protected FileInfo this[string key]
      {
         get
         {
            // Keys must match the property names exactly; any other key reads as null, and a write
            // with it is ignored.
            switch (key)
            {
               case "HeaderGraphic": return HeaderGraphic;
               case "QuestionGraphic": return QuestionGraphic;
               default: return null;
            }
         }
         set
         {
            switch(key)
            {
               case "HeaderGraphic":
                  HeaderGraphic = value;
                  break;
               case "QuestionGraphic":
                  QuestionGraphic = value;
                  break;
               default:
                  break;
            }
         }
      }

      static RulesModel()
      {
         // The argument is expected to be an array whose first item is the RulesModel and whose
         // last item names the graphic, for example {rules, "QuestionGraphic"}; a first item that
         // is not a RulesModel makes the call do nothing.
         _icSelectGraphicCommand = new InvokableCommand(
            args => _SelectGraphic((args as object[]).First() as RulesModel, (args as object[]).Last().ToString()));
         
         _xdDefault = new XDocument(_XDocumentHeader, newElement());
      }

      public static XElement newElement()
      {
         return new XElement("Rules",
            new XAttribute("PenalizeWrongAnswers", bool.FalseString),
            new XAttribute("QuestionValue", 10.ToBase64String()),
            new XAttribute("HeaderGraphic", "Default.png"),
            new XAttribute("QuestionGraphic", "DefaultQB.png")
            );
      }

      public static RulesModel New()
      {
         return new RulesModel();
      }

      private static void _SelectGraphic(RulesModel rulesModel, string key)
      {
         if (rulesModel != null)
         {
            // A cancelled dialog (false or null result) leaves the graphic unchanged.
            if(Program.ImageBrowser.ShowDialog() ?? false)
            {
               rulesModel[key] = new FileInfo(Program.ImageBrowser.FileName);
            }
         }
      }

      public static InvokableCommand SelectGraphicCommand
      {
         get
         {
            return _icSelectGraphicCommand;
         }
      }
   }
}
