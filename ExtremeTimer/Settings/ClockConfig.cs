/*
 * A single shared settings object, kept as XML, that drives the game clock: either one shared Time
 * or, in multi-clock mode, a list of ClockModel timers. Input comes from key commands, the
 * fake-buzzer digit keys, host remote buttons and clockHit, and each path ends in Run, Pause, Stop
 * or Hit. Those methods await the wireless LED update, then set State. Setting State to Running
 * enables a 200 ms DispatcherTimer whose _tick advances the time and ends the clock at Duration or
 * zero. Several setters keep each other consistent: counting down forces ImposeDuration on, and
 * turning ImposeDuration off forces counting up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;

using TorroNix;

using Transceiver;

using TriviaEngine;
using TriviaEngine.Abstract;

using ExtremeTimer.Models;

namespace ExtremeTimer.Settings
{
	public class ClockConfig:SettingsBase
	{
		#region Non-Public Members

		/// <summary>
		/// Filled by _readSource from the Clocks element; the default holds ten clocks, and Count
		/// picks how many of them are active.
		/// </summary>
		private List<ClockModel> _clocks;
		/// <summary>
		/// State for single-clock mode; in multi-clock mode State reports Running while any active
		/// clock runs and falls back to this otherwise.
		/// </summary>
		private ClockState _csState = ClockState.Stopped;
		
		private readonly DispatcherTimer _dtClockTimer;

		private InvokableCommand
			 _icHitCommand
			,_icPauseCommand
			,_icRunCommand
			,_icStopCommand
			,_icTogglePlayPauseCommand
			,_icToggleStartStopCommand;

		/// <summary>
		/// Static, so its handler always routes to Instance through clockHit rather than to a
		/// particular object.
		/// </summary>
		private static readonly InvokableCommand _icFakeBuzzerCommand;

		private static readonly string _fileName;
		private static readonly XDocument _xdDefault;
		/// <summary>
		/// Created last in the static constructor, after _fileName and _xdDefault are set, so
		/// Default and SettingsFileName already return them when it is built.
		/// </summary>
		private static readonly ClockConfig _instance;

		#endregion




		#region Constructors

		static ClockConfig()
		{
			_icFakeBuzzerCommand=new InvokableCommand(args => clockHit((int)args));
			// Zero maps to buzzer 10, so ten digit keys cover buzzers 1 to 10.
			_icFakeBuzzerCommand.AddKeyBinding(Key.D0,10);
			_icFakeBuzzerCommand.AddKeyBinding(Key.NumPad0,10);

			// For example, Key.D3 gives 3-1+1 = 3.
			for(var k=Key.D1;k<=Key.D9;k++)_icFakeBuzzerCommand.AddKeyBinding(k,(int)k-(int)Key.D1+1);
			for(var k=Key.NumPad1;k<=Key.NumPad9;k++)_icFakeBuzzerCommand.AddKeyBinding(k,(int)k-(int)Key.NumPad1+1);

			_fileName="Clocks";
			_xdDefault=new XDocument(XmlModel._XDocumentHeader,
				newClockSettingsElement()
			);
			_instance=New();
		}

		public ClockConfig():base()
		{_dtClockTimer=_createTimer();}
		public ClockConfig(XElement source):base(source)
		{_dtClockTimer=_createTimer();}

		#endregion

		#region Abstract/Override Properties

		protected override XDocument Default=>_xdDefault;

		protected override string SettingsFileName=>_fileName;

		#endregion




		/// <summary>
		/// Starts disabled; only the State setter turns it on or off.
		/// </summary>
		private DispatcherTimer _createTimer() =>
			new DispatcherTimer(TimeSpan.FromMilliseconds(200),DispatcherPriority.Send,
			async (S,E) =>
			{
				await Application.Current.InvokeIfNeeded(_tick);
			},
			Application.Current.Dispatcher)
			{IsEnabled=false};




		#region Public Methods/Properties

		/// <summary>
		/// Integers and tick counts are stored through ToBase64String; Time and Duration both
		/// default to five minutes, and ten clock elements numbered 1 to 10 are created.
		/// </summary>
		public static XElement newClockSettingsElement() =>
			new XElement(nameof(ClockConfig),
				new XElement(nameof(IsMultiClockMode),bool.FalseString),
				new XElement(nameof(Count),2.ToBase64String()),

				new XElement(nameof(HitPausesOtherClocks),bool.FalseString),
				new XElement(nameof(BuzzersStartClocks),bool.TrueString),
				new XElement(nameof(ClockStartBuzzerNumber),0.ToBase64String()),
				new XElement(nameof(BuzzersStopClock),bool.TrueString),
				new XElement(nameof(ClockStopBuzzerNumber),0.ToBase64String()),

				new XElement(nameof(ImposeDuration),bool.FalseString),
				new XElement(nameof(Duration),TimeSpan.FromMinutes(5).Ticks.ToBase64String()),
				new XElement(nameof(IsTickingUp),bool.TrueString),

				new XElement(nameof(Time),TimeSpan.FromMinutes(5).Ticks.ToBase64String()),

				new XElement(nameof(Clocks),
					Enumerable.Range(1,10).Select(ClockModel.newElement).ToArray()
				)
			);
		public static ClockConfig New()=>new ClockConfig();
		public static ClockConfig New(XElement source)=>new ClockConfig(source);



		#region Methods

		/// <summary>
		/// Yellow starts or stops, Red resumes or pauses, Green always restarts from Duration,
		/// White stops a playing video or otherwise plays the host-remote video if it exists.
		/// </summary>
		public static void hostRemote(Button hostRemoteButton)
		{
			switch(hostRemoteButton)
			{
				case Button.Yellow:
					if(Instance.State==ClockState.Running)
						Instance.Stop();
					else if(Instance.State==ClockState.Stopped)
						Instance.Run(Instance.Duration);
					break;
				case Button.Red:
					if(Instance.State==ClockState.Paused)
						Instance.Run(null);
					else if(Instance.State==ClockState.Running)
						Instance.Pause();
					break;
				case Button.Green:
					Instance.Run(Instance.Duration);
					break;
				case Button.White:
					if(VideoModel.Binder.IsPlaying)
					{
						VideoModel.Stop();
						break;
					}
					if(VideoModel.Binder.HostRemoteVideo.Exists)
					{
						VideoModel.Play(VideoModel.Binder.HostRemoteVideo);
						break;
					}
					break;
				case Button.Winner:
					Program.Winner();
					break;
			}
		}
		public static void clockHit(int clockNumber)
		{
			// Buzzers are numbered from 1, so _i is the zero-based index into the clock list.
			var _i=clockNumber-1;

			#region Start/Stop Clocks by Buzzer Control

			if(Instance.State!=ClockState.Running)
			{
				// When not running, a permitted buzzer starts the clock; a start number of 0 means
				// any buzzer, while 3 means only buzzer 3.
				if
				(
					Instance.BuzzersStartClocks==true&&
					(Instance.ClockStartBuzzerNumber==0||Instance.ClockStartBuzzerNumber==clockNumber)
				)
				{
					Instance.Run(Instance.Duration);
					return;
				}
			}
			else if(Instance.IsMultiClockMode==false)// Stop Clocks in Constant-Countdown Mode
			{
				// Reached only in single-clock mode while running; a matching buzzer hits the
				// shared clock and ends handling.
				if
				(
					Instance.BuzzersStopClock==true&&
					(Instance.ClockStopBuzzerNumber==0||Instance.ClockStopBuzzerNumber==clockNumber)
				)
				{
					Instance.Hit();
					return;
				}
			}

			#endregion



			// Otherwise the buzzer hits its own clock, but only if it is within Count and running;
			// with Count 2, buzzer 5 is ignored.
			if(clockNumber<=Instance.Count&&Instance.Clocks[_i].State==ClockState.Running)
				Instance.Clocks[_i].Hit(Instance.HitPausesOtherClocks);
		}

		#endregion

		#region Properties

		public static ClockConfig Instance=>_instance;
		
		public static InvokableCommand FakeBuzzerCommand=>_icFakeBuzzerCommand;
		
		public override Action WriteSource=>_writeSource;

		public override Action ReadSource=>_readSource;




		public bool IsMultiClockMode
		{
			get{return getFromElement<bool>();}
			set
			{
				// Switching modes first resets the times of the mode being entered, to zero when
				// counting up or to Duration when counting down.
				if(value==true)
				{
					foreach(var cm in _clocks)
						cm.Time=IsTickingUp==true?TimeSpan.Zero:Duration;
				}
				else
					Time=IsTickingUp==true?TimeSpan.Zero:Duration;

				InterfaceConfig.Instance.Background.AllowBrushImage=!value;

				// Turns off the option that has no effect in the new mode.
				if(value==true)
					BuzzersStopClock=false;
				else
					HitPausesOtherClocks=false;
				
				setToElement(value);
			}
		}
		public int Count
		{
			get{return getFromElement<int>();}
			set
			{
				setToElement(value);
				// Clocks is derived from Count, so its listeners are notified too.
				OnPropertyChanged(nameof(Clocks));
			}
		}



		public bool HitPausesOtherClocks
		{
			get{return getFromElement<bool>();}
			set{setToElement(value);}
		}
		public bool BuzzersStartClocks
		{
			get{return getFromElement<bool>();}
			set{setToElement(value);}
		}
		public int ClockStartBuzzerNumber
		{
			get{return getFromElement<int>();}
			set{setToElement(value);}
		}
		public bool BuzzersStopClock
		{
			get{return getFromElement<bool>();}
			set{setToElement(value);}
		}
		public int ClockStopBuzzerNumber
		{
			get{return getFromElement<int>();}
			set{setToElement(value);}
		}




		public bool ImposeDuration
		{
			get{return getFromElement<bool>();}
			set
			{
				setToElement(value);

				// Counting down needs a duration, so removing it forces counting up.
				if(value==false)
					IsTickingUp=true;// Duration Cannot be Turned off while Time Counts Down
				else
					OnPropertyChanged(nameof(Duration));
			}
		}
		public TimeSpan Duration
		{
			get
			{
				// Without an imposed duration, MaxValue is returned so a count-up never reaches
				// it; the stored value is kept.
				if(ImposeDuration==false)
					return TimeSpan.MaxValue;
				return getFromElement<TimeSpan>();
			}
			set
			{
				setToElement(value);
				
				// Update Current Time only if Clocks are Counting Down
				if(IsTickingUp==false)
				{
					if(IsMultiClockMode==true)
					{
						foreach(var cm in _clocks)
							cm.Time=value;
					}
					else
						Time=value;
				}
				
				OnPropertyChanged(nameof(Duration));
			}
		}
		public bool IsTickingUp
		{
			get{return getFromElement<bool>();}
			set
			{
				// Time Cannot Count Down without Duration
				if(value==false)
					ImposeDuration=true;
				
				if(IsMultiClockMode==true)
				{
					foreach(var cm in _clocks)
						cm.Time=value==true?TimeSpan.Zero:Duration;
				}
				else
					Time=value==true?TimeSpan.Zero:Duration;
				
				setToElement(value);
			}
		}



		public ClockState State
		{
			get=>IsMultiClockMode==true&&Clocks.Any(CS=>CS.State==ClockState.Running)?
				ClockState.Running:
				_csState;
			private set
			{
				// The timer runs only in Running; every other state stops ticking.
				_dtClockTimer.IsEnabled=value==ClockState.Running;
				_csState=value;
				OnPropertyChanged();
			}
		}
		public TimeSpan Time
		{
			get{return getFromElement<TimeSpan>();}
			set{setToElement(value);}
		}
		/// <summary>
		/// Returns a new list on each read; GetRange throws if Count is negative or larger than the
		/// stored clock list.
		/// </summary>
		public List<ClockModel> Clocks=>_clocks.GetRange(0,Count);



		#region InvokableCommands
		public InvokableCommand HitCommand
		{get
		{
			// Commands are created on first access along with their key bindings.
			if(_icHitCommand==null)
			{
				_icHitCommand=new InvokableCommand(Hit);
				_icHitCommand.AddKeyBinding(Key.H);
			}
			return _icHitCommand;
		}}
		public InvokableCommand PauseCommand
		{get{return _icPauseCommand??(_icPauseCommand=new InvokableCommand(Pause));}}
		public InvokableCommand RunCommand
		{get
		{
			if(_icRunCommand==null)
			{
				_icRunCommand=new InvokableCommand(Run);
				_icRunCommand.AddKeyBinding(Key.R);
				// Binds the R key's parameter to Duration, so R runs from the current duration.
				BindingOperations.SetBinding(_icRunCommand.KeyBindings.First(),InputBinding.CommandParameterProperty,
					new Binding(nameof(Duration)){Source=this});
			}
			return _icRunCommand;
		}}
		public InvokableCommand StopCommand
		{get{return _icStopCommand??(_icStopCommand=new InvokableCommand(Stop));}}
		public InvokableCommand TogglePlayPauseCommand
		{get
		{
			if(_icTogglePlayPauseCommand==null)
			{
				_icTogglePlayPauseCommand=new InvokableCommand(_togglePlayPause);
				_icTogglePlayPauseCommand.AddKeyBinding(Key.P);
			}
			return _icTogglePlayPauseCommand;
		}}
		public InvokableCommand ToggleStartStopCommand
		{get
		{
			if(_icToggleStartStopCommand==null)
			{
				_icToggleStartStopCommand=new InvokableCommand(_toggleStartStop);
				_icToggleStartStopCommand.AddKeyBinding(Key.S);
			}
			return _icToggleStartStopCommand;
		}}
		#endregion

		#region CommandBindings
		public CommandBinding[] ClockConfigCommandBindings=>
			new InvokableCommand[]{FakeBuzzerCommand,HitCommand,PauseCommand,RunCommand,StopCommand,TogglePlayPauseCommand,ToggleStartStopCommand}
			.GetCommandBindings().ToArray();
		/// <summary>
		/// Pause and Stop are left out here because they have no key bindings.
		/// </summary>
		public InputBinding[] ClockConfigInputBindings=>
			new InvokableCommand[]{FakeBuzzerCommand,HitCommand,RunCommand,TogglePlayPauseCommand,ToggleStartStopCommand}
			.GetInputBindings().ToArray();
		#endregion
		#endregion
		#endregion




		#region Non-Public Methods

		private void _readSource()
		{
			_clocks=getModelCollectionFromElement<ClockModel>(nameof(Clocks)).ToList();
			OnPropertyChanged(nameof(Clocks));
		}
		private void _writeSource()
		{
			setModelCollectionToElement<ClockModel>(nameof(Clocks),_clocks);
		}



		/// <summary>
		/// Time advances by the timer interval (200 ms) per tick, not by measured elapsed time.
		/// </summary>
		private async void _tick()
		{
			if(GameConfig.Instance.PlayTickingSound==true)
				Program.TickTock();
			
			var _tickTime=_dtClockTimer.Interval;
			await Program.Instance.Dispatcher.InvokeAsync(()=>
			{
				if(IsMultiClockMode==true)
				{
					foreach(var cm in Clocks.Where(CM=>CM.State==ClockState.Running))
						cm.Tick(IsTickingUp,_tickTime);
				}
				else if(IsTickingUp==true)
				{
					// The first check skips the increment once Duration is reached; with Duration
					// 5:00 and Time 4:59.9, Time becomes 5:00.1 and the clock ends.
					if(Time>=Duration||(Time=Time+_tickTime)>=Duration)
					{
						State=ClockState.TimeOver;
						Program.ClockEnd();
					}
				}
				else if(Time<=TimeSpan.Zero||(Time=Time-_tickTime)<=TimeSpan.Zero)
				{
					State=ClockState.TimeOver;
					Program.ClockEnd();
				}
			});
		}
		/// <summary>
		/// Called with a clock's new state; a non-running state pauses the whole set only once no
		/// active clock is still running.
		/// </summary>
		public void MatchClockState(ClockState CS)
		{
			if(CS==ClockState.Running)
				State=ClockState.Running;
			else if(!Clocks.Any(CM=>CM.State==ClockState.Running))
				State=ClockState.Paused;
		}



		private void _togglePlayPause()
		{
			// States other than Paused and Running are ignored.
			switch(State)
			{
				case ClockState.Paused:
					Run(null);
					break;
				case ClockState.Running:
					Pause();
					break;
			}
		}
		private void _toggleStartStop()
		{
			switch(State)
			{
				case ClockState.Stopped:
					Run(Duration);
					break;
				default:
					// Stop is reached only when State's bits fall within Paused|Running.
					if((ClockState.Paused|ClockState.Running).HasFlag(State))
						Stop();
					break;
			}
		}

		#endregion




		#region ICommand Methods

		public async void Hit()
		{
			await Wireless.SetLED(GameConfig.Instance.LEDs.Hit,1);
			// Setting Hit disables the timer, freezing Time where it stopped.
			State=ClockState.Hit;
			Program.Ding();
		}



		public async void Pause()
		{
			await Wireless.SetLED(GameConfig.Instance.LEDs.Paused,1);
			if(IsMultiClockMode==true)
			{
				// In multi-clock mode only running clocks are paused; the others keep their state.
				foreach(var cm in Clocks.Where(CM=>CM.State==ClockState.Running))
					cm.Pause();
			}
			State=ClockState.Paused;
		}


		/// Passing a Time to override normal clock running actions - ex: Extension Timer, Game Recap, etc.
		public async void Run(object args)
		{
			// A null args resumes from the current time; counting up restarts at zero whatever
			// args holds; otherwise args is the start time, so R with Duration 5:00 counting down
			// sets Time to 5:00.
			await Wireless.SetLED(GameConfig.Instance.LEDs.Running,1);
			
			VideoModel.Stop();

			if(IsMultiClockMode==true)
			{
				foreach(var cm in Clocks)
					cm.Run(args==null?cm.Time:IsTickingUp==true?TimeSpan.Zero:args);
			}
			else
				Time=(TimeSpan)(args==null?Time:IsTickingUp==true?TimeSpan.Zero:args);
			
			State=ClockState.Running;
		}


		
		public async void Stop()
		{
			await Wireless.SetLED(GameConfig.Instance.LEDs.Stopped,1);

			if(IsMultiClockMode==true)
			{
				// Every active clock is zeroed and stopped, and the shared Time is cleared too.
				foreach(var clockModel in Clocks)
				{
					clockModel.Time=TimeSpan.Zero;
					clockModel.Stop();
				}
			}
			Time=TimeSpan.Zero;
			State=ClockState.Stopped;
		}
		#endregion
	}
}
