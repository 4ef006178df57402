/*
 * Models one clock whose Text and Time live in an XML element, while State is kept only in memory
 * and raises a change notice. Four static commands wrap private handlers. Each handler sets an LED
 * over the wireless transceiver for the clock's index in ClockConfig.Instance.Clocks, changes the
 * clock's state and then calls MatchClockState. Tick moves Time up or down and marks TimeOver at
 * the configured Duration or at zero. newElement builds the XML, storing Time as the base64 form
 * of its tick count.
 */
#region Using Directives

using ExtremeTimer.Settings;
using System;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using TriviaEngine;
using TriviaEngine.Abstract;
using static ExtremeTimer.Program;

#endregion Using Directives

namespace ExtremeTimer.Models
{
    public class ClockModel : XmlModel
    {
        protected override XDocument Default => _xdDefault;

        /// <summary>
        /// Built once in the static constructor and shared by every instance through Default.
        /// </summary>
        private static readonly XDocument _xdDefault;

        private static readonly InvokableCommand _icHitCommand;
        private static readonly InvokableCommand _icPauseCommand;
        private static readonly InvokableCommand _icRunCommand;
        private static readonly InvokableCommand _icStopCommand;

        /// <summary>
        /// Not written to XML, so a clock rebuilt from an element always starts Stopped.
        /// </summary>
        private ClockState _csState = ClockState.Stopped;

        #region Ctors

        public ClockModel()
        : base()
        { }

        public ClockModel(XElement source)
        : base(source)
        { }

        #endregion Ctors

        #region Static Ctor

        static ClockModel()
        {
            _icHitCommand = new InvokableCommand(_hit);
            _icPauseCommand = new InvokableCommand(_pause);
            _icRunCommand = new InvokableCommand(_run);
            _icStopCommand = new InvokableCommand(_stop);
            // The default document holds "Clock 0" with five minutes.
            _xdDefault = new XDocument(_XDocumentHeader, newElement());
        }

        #endregion Static Ctor

        #region Public Methods

        public void Pause()
        => State = ClockState.Paused;

        public void Run(object args)
        {
            // A null argument keeps the current Time. Any other argument must be a boxed TimeSpan,
            // or the cast throws.
            Time = (TimeSpan?)args ?? Time;
            State = ClockState.Running;
        }

        public void Stop()
        => State = ClockState.Stopped;

        public void Hit(object pauseOnHit)
        {
            // pauseOnHit must be a boxed bool. When it is true, the configuration pauses before
            // this clock turns Hit.
            if ((bool)pauseOnHit)
                ClockConfig.Instance.Pause();
             
            State = ClockState.Hit;
            ClockConfig.Instance.MatchClockState(ClockState.Hit);
            Ding();
        }

        public void Tick(bool tickUp, TimeSpan tickValue)
        {
            if (tickUp)
            {
                // Short-circuit: once Time has reached Duration, nothing more is added and the
                // clock reports TimeOver again. Example: Duration 5:00, Time 4:59, tick 1s gives
                // Time 5:00, so TimeOver and ClockEnd.
                if (Time >= ClockConfig.Instance.Duration
                 || (Time += tickValue) >= ClockConfig.Instance.Duration)
                {
                    ClockConfig.Instance.MatchClockState(State = ClockState.TimeOver);
                    ClockEnd();
                }
            }
            else
                if (Time <= TimeSpan.Zero
                 || (Time -= tickValue) <= TimeSpan.Zero)
                {
                    ClockConfig.Instance.MatchClockState(State = ClockState.TimeOver);
                    ClockEnd();
                }
        }
        #endregion Public Methods

        #region Public Properties

        public string Text
        {
            // Text is stored and returned in upper case, so setting "Clock 1" stores "CLOCK 1".
            get { return getFromElement<string>(nameof(Text)).ToUpper(); }
            set { setToElement(nameof(Text), value.ToUpper()); }
        }

        public TimeSpan Time
        {
            get { return getFromElement<TimeSpan>(nameof(Time)); }
            set { setToElement(nameof(Time), value); }
        }

        public ClockState State
        {
            get { return _csState; }
            // Raises the change notice on every assignment, even when the value is the same.
            set
            {
                _csState = value;
                OnPropertyChanged(nameof(State));
            }
        }

        #region Commands

        public static InvokableCommand HitCommand
        => _icHitCommand;

        public static InvokableCommand PauseCommand
        => _icPauseCommand;

        public static InvokableCommand RunCommand
        => _icRunCommand;

        public static InvokableCommand StopCommand
        => _icStopCommand;

        /// <summary>
        /// Builds a new array on each read.
        /// </summary>
        public static CommandBinding[] CommandBindings =>
        new InvokableCommand[] { HitCommand, PauseCommand, RunCommand, StopCommand }.GetCommandBindings().ToArray();

        #endregion Commands

        #endregion Public Properties

        #region Public Static Methods

        public static XElement newElement()
        => newElement(0, TimeSpan.FromMinutes(5));

        public static XElement newElement(int clockNumber)
        => newElement(clockNumber, TimeSpan.FromMinutes(5));

        public static XElement newElement(TimeSpan time)
        => newElement(default, time);

        /// <summary>
        /// For example, newElement(2) gives Text "Clock 2" and five minutes. The overload that
        /// takes only a TimeSpan uses clock number 0.
        /// </summary>
        public static XElement newElement(int clockNumber, TimeSpan time)
        => new XElement("Clock",
           new XElement(nameof(Text), string.Format("Clock {0}", clockNumber)),
           new XElement(nameof(Time), time.Ticks.ToBase64String()));

        public static ClockModel New()
        => new ClockModel();

        public static ClockModel New(XElement source)
        => new ClockModel(source);

        #endregion Public Static Methods

        #region Private Static Methods

        /// <summary>
        /// args is an object array with the clock first and the pauseOnHit flag last. The LED is
        /// set before Hit runs. MatchClockState(Hit) then runs a second time after Hit's own call.
        /// </summary>
        private static async void _hit(object args)
        {
            await Transceiver.Wireless.SetLED(GameConfig.Instance.LEDs.Hit,
                ClockConfig.Instance.Clocks.IndexOf((args as object[]).First() as ClockModel), 1);

            ((args as object[]).First() as ClockModel).Hit((args as object[]).Last());
            ClockConfig.Instance.MatchClockState(ClockState.Hit);
        }

        private static async void _pause(object args)
        {
            // Takes a lone ClockModel. The LED is set before the state changes.
            await Transceiver.Wireless.SetLED(GameConfig.Instance.LEDs.Paused,
                ClockConfig.Instance.Clocks.IndexOf(args as ClockModel), 1);

            (args as ClockModel).Pause();
            ClockConfig.Instance.MatchClockState(ClockState.Paused);
        }

        private static async void _run(object args)
        {
            // There are two call shapes. A lone clock resumes from its current Time, and its LED
            // is set afterwards. An array [clock, time] sets the LED first, then runs from zero
            // when ticking up, or from the given time otherwise.
            if (args is ClockModel clock)
            {
                clock.Run(null);

                await Transceiver.Wireless.SetLED(GameConfig.Instance.LEDs.Running,
                    ClockConfig.Instance.Clocks.IndexOf(clock), 1);
            }
            else
            {
                var _args = args as object[];
                await Transceiver.Wireless.SetLED(GameConfig.Instance.LEDs.Running,
                    ClockConfig.Instance.Clocks.IndexOf(_args.First() as ClockModel), 1);

                (_args.First() as ClockModel)
                .Run(ClockConfig.Instance.IsTickingUp ? TimeSpan.Zero : _args.Last());
            }

            ClockConfig.Instance.MatchClockState(ClockState.Running);
        }

        private static async void _stop(object args)
        {
            // Takes a lone ClockModel. The LED is set before the clock stops.
            await Transceiver.Wireless.SetLED(GameConfig.Instance.LEDs.Stopped,
                ClockConfig.Instance.Clocks.IndexOf(args as ClockModel), 1);

            (args as ClockModel).Stop();
            ClockConfig.Instance.MatchClockState(ClockState.Stopped);
        }

        #endregion Private Static Methods
    }
}
