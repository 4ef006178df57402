using System;
using System.Windows.Threading;
using System.Xml.Linq;

using TriviaEngine;
using TriviaEngine.Abstract;
using Transceiver;

using static TriviaEngine.Abstract.SoundModelBase;

namespace ExtremeAudiencePolling
{
   /// <summary>
   /// The answer timer of the game or of a captains' round: counts Length down once a question is
   /// asked, with the think music and the decision tick, and locks the remotes when it runs out.
   /// Only Length is persisted, under a "Timers" root element.
   /// </summary>
   public class TimersModel : XmlModel
   {
      private readonly DispatcherTimer _dtCountdown = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
      private TimeSpan _remaining;
      private Action _aStopThinkMusic;
      private static readonly XDocument _xdDefault;
      protected override XDocument Default
      {
         get
         {
            return _xdDefault;
         }
      }

      public TimersModel() : base()
      {
         _dtCountdown.Tick += _Tick;
      }

      public TimersModel(XElement source) : base(source)
      {
         _dtCountdown.Tick += _Tick;
      }

      public TimeSpan Length
      {
         get
         {
            return getFromElement<TimeSpan>();
         }
         set
         {
            setToElement(value);
         }
      }

      /// <summary>
      /// Raises only a change notice, so the settings are not saved at every tick.
      /// </summary>
      public TimeSpan Remaining
      {
         get
         {
            return _remaining;
         }
         set
         {
            _remaining = value;
            OnPropertyChanged("Remaining");
         }
      }

      public bool IsRunning
      {
         get
         {
            return _dtCountdown.IsEnabled;
         }
      }

      private void _Start()
      {
         Remaining = Length;
         _dtCountdown.Start();
         OnPropertyChanged("IsRunning");
         if (Program.Settings.Sounds.UseThinkMusicSound)
         {
            _aStopThinkMusic = PlaySound(Program.Settings.Sounds.ThinkMusicSound);
         }
      }

      private void _Stop()
      {
         _dtCountdown.Stop();
         _aStopThinkMusic?.Invoke();
         _aStopThinkMusic = null;
         OnPropertyChanged("IsRunning");
      }

      private void _Tick(object sender, EventArgs e)
      {
         Remaining -= _dtCountdown.Interval;
         if (Remaining > TimeSpan.Zero)
         {
            if (Program.Settings.Sounds.UseDecisionTickSound)
            {
               PlaySound(Program.Settings.Sounds.DecisionTickSound);
            }
         }
         else
         {
            _Stop();
            Wireless.AreRemotesLocked = true;
         }
      }

      public static void Start(TimersModel timers) => timers._Start();

      public static void Stop(TimersModel timers) => timers?._Stop();

      static TimersModel()
      {
         _xdDefault = new XDocument(_XDocumentHeader, newElement());
      }

      public static XElement newElement()
      {
         return new XElement("Timers",
            new XElement("Length", TimeSpan.FromSeconds(30).Ticks.ToBase64String()));
      }

      public static TimersModel New()
      {
         return new TimersModel();
      }
   }
}
