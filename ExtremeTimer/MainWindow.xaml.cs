using System;
using System.Windows.Controls;
using System.Windows.Input;

using Transceiver;

using ExtremeTimer.Models;
using ExtremeTimer.Settings;

namespace ExtremeTimer
{
	/// <summary>
	/// The operator's window: clocks, buzzer rules, video, LEDs and header. Opens the audience
	/// window.
	/// </summary>
	public partial class MainWindow:AwareWindow
	{
		#region Constructors

		public MainWindow()
		{
			CommandBindings.AddRange(ClockConfig.Instance.ClockConfigCommandBindings);
			CommandBindings.AddRange(ClockModel.CommandBindings);
			CommandBindings.AddRange(VideoModel.CommandBindings);
			CommandBindings.AddRange(GameConfig.GameConfigCommandBindings);
			InputBindings.AddRange(ClockConfig.Instance.ClockConfigInputBindings);
			// The number keys are the fake buzzers everywhere but in a text box, where the key goes on
			// to be typed.
			ClockConfig.FakeBuzzerCommand.CanRun+=(S,E)=>
			{
				E.CanExecute=!(Keyboard.FocusedElement is TextBox);
				E.ContinueRouting=!E.CanExecute;
			};
			InitializeComponent();
			_grdMain.Children.Add(VideoModel.MainParent);
			new AudienceWindow().Show();
		}

		#endregion




		#region Non-Public Methods

		protected override void OnSourceInitialized(EventArgs e)
		{
			// The base call opens the transceiver; LED frames sent before it are dropped.
			base.OnSourceInitialized(e);
			Wireless.SetLED(GameConfig.Instance.LEDs.Idle,1);
		}

		#endregion
	}
}
