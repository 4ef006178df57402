/*
 * Runs a one-shot WPF application that gathers facts about this machine and emails them as an HTML
 * report. It checks a text file, several registry keys, the values under one key and a recursive
 * file listing with last-access times, and attaches log files. Main creates and runs the
 * application, and OnStartup does all the work; every path through OnStartup ends in Shutdown,
 * with exit code 0 on success and -1 when offline or on failure. The static fields are resolved
 * once, when the type initializes, and the properties at the bottom expose them to the message
 * builder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using TriviaEngine;
using TriviaEngine.Coms;
using TriviaEngine.UI;
using Environment = System.Environment;

namespace EBDC
{
	public partial class Program : Application
	{

		/// <summary>
		/// On a 64-bit OS this uses the 32-bit Program Files folder; on a 32-bit OS it uses the
		/// ordinary Program Files folder.
		/// </summary>
		private static readonly DirectoryInfo _diProgramFilesDirectory = 
			new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles),
			"MelleLix", "Extreme Bingo"));

		/// <summary>
		/// Same root as the directory above, with app and logs beneath it, so it lies inside that
		/// install directory.
		/// </summary>
		private static readonly DirectoryInfo _diLogsDirectory =
			new DirectoryInfo(Path.Combine(new[]{Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles),
			"MelleLix", "Extreme Bingo", "app", "logs"}));

		/// <summary>
		/// Built on the root of the drive holding the system directory; for example, a system
		/// directory of C:\Windows\System32 gives C:\ as the start of the path.
		/// </summary>
		private static readonly FileInfo _fiDeregFile =
			new FileInfo(Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), "Trivia Production Suite Data", "EBD.txt"));

		/// <summary>
		/// Opened read-only; the null-conditional chain leaves this null if any level is missing,
		/// which the report shows as KEY NOT FOUND.
		/// </summary>
		private static readonly RegistryKey _rkDeregKey =
			Registry.CurrentUser.OpenSubKey("SOFTWARE", false)?.OpenSubKey("MivelixEBD", false);

		/// <summary>
		/// A null result at any of the four levels makes the report print NOT FOUND instead of
		/// listing values.
		/// </summary>
		private static readonly RegistryKey _rkEBKey =
			Registry.CurrentUser.OpenSubKey("SOFTWARE", false)?.OpenSubKey("JavaSoft", false)?.OpenSubKey("Prefs", false)?.OpenSubKey("com", false);

		private static readonly RegistryKey _rkCUMivelixEB =
			Registry.CurrentUser.OpenSubKey("SOFTWARE", false)?.OpenSubKey("MivelixEB", false);

		private static readonly RegistryKey _rkLMMivelixEB =
			Registry.LocalMachine.OpenSubKey("SOFTWARE", false)?.OpenSubKey("MivelixEB", false);

		protected override void OnStartup(StartupEventArgs e)
		{
			// Base startup runs before the work so that normal Application startup handling
			// happens first.
			base.OnStartup(e);

			SimpleMessage.ShowAsync("Please Wait...");

			if (Extensions.IsOnline)
			{
				try
				{
					// The report is built inside the try, so errors while reading directories or
					// attaching files are handled the same way as send errors.
					Email.SendMail(_createDeregistrationCheckResultMessage());
				}
				catch (Exception ex)
				{
					Exceptions.LogException(ex);

					MessageBox.Show($"There was a problem.\r\n\t\t\t\t\t\t\tPlease check file {Exceptions.ExceptionDirectory.GetFiles().Last().FullName}\r\n\t\t\t\t\t\t\tto see what went wrong.", "Something Went Wrong...", MessageBoxButton.OK, MessageBoxImage.Hand);
					// The wait message is closed before shutting down so it does not stay on
					// screen.
					SimpleMessage.CloseAsync();
					Shutdown(-1);
					// Shutdown does not end this method, so without the return the success message
					// and Shutdown(0) would also run.
					return;
				}

				SimpleMessage.CloseAsync();

				MessageBox.Show(@"All finished. You should hear from us soon...", "Everything Went Swell", MessageBoxButton.OK, MessageBoxImage.Asterisk);

				Shutdown(0);
			}
			else
			{
				MessageBox.Show("You must have an active internet connection \r\nto use this program Please check your network\r\nconnection and try again.", "Cannot Run Offline.", MessageBoxButton.OK, MessageBoxImage.Hand);

				SimpleMessage.CloseAsync();
				Shutdown(-1);
			}

		}

		[STAThread]
		private static void Main(string[] args)
		{
			// Catches anything that escapes InitializeComponent or the application's run loop.
			try
			{
				Program app = new Program();
				app.InitializeComponent();
				app.Run();
			}
			catch (Exception e)
			{
				Exceptions.LogCrash(e);

				// Orders the crash files by LastWriteTime so the newest one is named.
				MessageBox.Show($"Failed. Please check {Exceptions.CrashDirectory.GetFiles().OrderBy(FI => FI.LastWriteTime).Last().FullName} for details.", "There was a problem...",
							MessageBoxButton.OK, MessageBoxImage.Hand);

				Environment.Exit(-1);
			}
		}

		/// <summary>
		/// Each line is an HTML fragment ending in a br tag; IsBodyHtml below makes the bold tags
		/// and line breaks render.
		/// </summary>
		private static MailMessage _createDeregistrationCheckResultMessage()
		{
			StringBuilder sbMessageBody = new StringBuilder();
			sbMessageBody.AppendLine($"Extreme Bingo Deregistration Check for System : <b>{Environment.MachineName}</b><br/>");

			sbMessageBody.AppendLine($"EBD.txt : <b>{(DeregistrationFile.Exists ? $"Created On {DeregistrationFile.CreationTime}" : $"FILE NOT FOUND.")}</b><br/>");
			sbMessageBody.AppendLine($"Registry Key HKCU/SOFTWARE/MivelixEBD : <b>{(DeregistrationKey == null ? "KEY NOT FOUND" : "KEY FOUND")}</b><br/>");
			sbMessageBody.AppendLine($"Registry Key HKCU/SOFTWARE/MivelixEB : <b>{(CUMivelixEB == null ? "KEY NOT FOUND" : "KEY FOUND")}</b><br/>");
			sbMessageBody.AppendLine($"Registry Key HKLM/SOFTWARE/MivelixEB : <b>{(LMMivelixEB == null ? "KEY NOT FOUND" : "KEY FOUND")}</b><br/>");
			if (ExtremeBingoKey == null) sbMessageBody.AppendLine($"Extreme Bingo Key : NOT FOUND<br/>");
			else
			{
				sbMessageBody.AppendLine($"<b>Begin Extreme Bingo Registry Key Data</b><br/>");
				// The "NOT PRESENT" default covers a value that disappears between listing the
				// names and reading the value.
				foreach (string strValueName in ExtremeBingoKey.GetValueNames())
				{
					sbMessageBody.AppendLine($"Name : {strValueName}; Value : {ExtremeBingoKey.GetValue(strValueName, "NOT PRESENT")}<br/>");
				}
			}

			if (!ProgramFilesDirectory.Exists) sbMessageBody.AppendLine($"DIRECTORY {ProgramFilesDirectory.FullName} <b>NOT FOUND</b> </br>");
			else
			{
				sbMessageBody.AppendLine($"FILE LIST FOR DIRECTORY <b>{ProgramFilesDirectory.FullName}</b> : <br/>");

				// Top-level files are listed here because GetDirectories returns only
				// subdirectories, which the next loop walks recursively.
				foreach (FileInfo fiFile in ProgramFilesDirectory.GetFiles())
				{
					sbMessageBody.AppendLine($"FILE : <b>{fiFile.Name}</b>; LAST ACCESS TIME : <b>{fiFile.LastAccessTime}</b><br/>");
				}

				foreach (DirectoryInfo diSearchDir in ProgramFilesDirectory.GetDirectories("*.*", SearchOption.AllDirectories))
				{
					sbMessageBody.AppendLine($"FILE LIST FOR DIRECTORY <b>{diSearchDir.FullName}</b> : <br/>");

					foreach (FileInfo fiFile in diSearchDir.GetFiles())
					{
						sbMessageBody.AppendLine($"FILE : <b>{fiFile.Name}</b>; LAST ACCESS TIME : <b>{fiFile.LastAccessTime}</b><br/>");
					}
				}
			}

			MailMessage msgResults = new MailMessage(new MailAddress("support@mail.example", "Extreme Bingo Deregistration Checker"),
				new MailAddress("owner@mail.example", "Boss Man"))
			{
				IsBodyHtml = true, Subject = $"{Environment.MachineName} Extreme Bingo Deregistration Checker Results"
			};

			msgResults.CC.Add(new MailAddress("support@mail.example", "Boss Man"));
			msgResults.CC.Add(new MailAddress("trivia@mail.example", "Boss Man"));

			// Only files directly in the log directory are attached; if it is missing, a warning
			// goes at the end of the body instead.
			if (LogDirectory.Exists)
			{
				foreach (FileInfo fiLogFile in LogDirectory.GetFiles())
				{
					msgResults.Attachments.Add(new Attachment(fiLogFile.FullName));
				}
			}
			else sbMessageBody.Append($"<b>WARNING : LOG DIRECTORY NOT FOUND.</b>");

			// The body is assigned last so that the log-directory warning appended above is
			// included.
			msgResults.Body = sbMessageBody.ToString();
			return msgResults;
		}

		public static DirectoryInfo LogDirectory => _diLogsDirectory;

		public static DirectoryInfo ProgramFilesDirectory => _diProgramFilesDirectory;

		public static FileInfo DeregistrationFile => _fiDeregFile;

		public static RegistryKey DeregistrationKey => _rkDeregKey;

		public static RegistryKey ExtremeBingoKey => _rkEBKey;

		public static RegistryKey CUMivelixEB => _rkCUMivelixEB;

		public static RegistryKey LMMivelixEB => _rkLMMivelixEB;

	}
}
