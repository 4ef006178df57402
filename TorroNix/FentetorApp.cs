using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using TriviaEngine;

namespace TorroNix
{
    /// <summary>
    /// A program of the platform: it shows the window AppWindowUri names, and is Unlocked only
    /// when the licence server accepts this copy.
    /// </summary>
    public class FentetorApp : Application, INotifyPropertyChanged
    {
        private readonly Status _status;

        public FentetorApp()
        {
            _status = LicenseServer.LicenseServer.IsLicensed(GetType().Assembly.GetName().Name, Environment.MachineName) ? Status.Unlocked : Status.Demo;
        }

        public static bool IsRegistrable { get; set; } = true;

        public static Uri AppWindowUri { get; set; }

        public Status Status => _status;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Shows the main window and runs until the program shuts down.
        /// </summary>
        public new Task Run()
        {
            StartupUri = AppWindowUri;
            base.Run();
            return Task.CompletedTask;
        }

        public static void manageCrash(Exception exception)
        {
            Exceptions.LogCrash(exception);
            Dialogues.Error($"The program stopped because of an error.\r\nDetails were written to {Exceptions.CrashDirectory.FullName}.", "Crash");
        }
    }
}
