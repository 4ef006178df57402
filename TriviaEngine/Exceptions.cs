using System;
using System.IO;
using System.Reflection;

namespace TriviaEngine
{
    /// <summary>
    /// Writes each logged exception or crash into a file of its own, under the user's local
    /// application data, in the running program's folder.
    /// </summary>
    public static class Exceptions
    {
        private static readonly DirectoryInfo _diProgramDirectory = new DirectoryInfo(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MelleLix",
            (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name));

        public static DirectoryInfo ExceptionDirectory => _diProgramDirectory.CreateSubdirectory("Exceptions");

        public static DirectoryInfo CrashDirectory => _diProgramDirectory.CreateSubdirectory("Crashes");

        public static void LogException(Exception exception)
        {
            _write(ExceptionDirectory, exception);
        }

        public static void LogCrash(Exception exception)
        {
            _write(CrashDirectory, exception);
        }

        private static void _write(DirectoryInfo directory, Exception exception)
        {
            File.WriteAllText(Path.Combine(directory.FullName, $"{DateTime.Now:yyyy-MM-dd_HH-mm-ss-fff}.txt"), exception.ToString());
        }
    }
}
