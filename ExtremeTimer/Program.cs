using System;
using System.IO;
using System.Windows;

using TorroNix;

using Transceiver;

using TriviaEngine.Abstract;
using TriviaEngine.Models;

using ExtremeTimer.Settings;

namespace ExtremeTimer
{
	/// <summary>
	/// Starts the timer: passes the remotes' presses to ClockConfig and plays the program's sounds.
	/// </summary>
	public class Program:FentetorApp
	{
		#region Non-Public Members

		private const Button _bHostRemote=Button.Yellow|Button.Red|Button.Green|Button.White|Button.Winner;

		#endregion




		#region Startup

		[STAThread]
		public static void Main(string[] args)
		{
			AppWindowUri=new Uri("MainWindow.xaml",UriKind.Relative);
			// InterfaceConfig's first Background picture is Default.png in the current directory.
			Environment.CurrentDirectory=AppDomain.CurrentDomain.BaseDirectory;
			try
			{
				var app=new Program(){ShutdownMode=ShutdownMode.OnMainWindowClose};
				// Also loads GameConfig, and with it VideoModel.Binder, before the windows bind to them.
				MediaModel.EnsureFile(new FileInfo("Default.png"),GameConfig.Instance.HeaderGraphic);
				Wireless.ButtonPressed+=(remote,button)=>app.Dispatcher.InvokeAsync(()=>
				{
					if(_bHostRemote.HasFlag(button))
						ClockConfig.hostRemote(button);
					else
						ClockConfig.clockHit(remote);
				});
				app.Run();
			}
			catch(Exception ex)
			{
				manageCrash(ex);
			}
		}

		#endregion




		#region Public Methods/Properties

		public static Program Instance=>Current as Program;

		public static void Ding()=>_play("Ding.wav");
		public static void ClockEnd()=>_play("ClockEnd.wav");
		public static void TickTock()=>_play("TickTock.wav");
		public static void Winner()=>_play("Winner.wav");

		#endregion




		#region Non-Public Methods

		private static void _play(string fileName)=>
			SoundModelBase.PlaySound(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Sounds",fileName)));

		#endregion
	}
}
