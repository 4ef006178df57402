using System;
using System.IO;
using System.Reflection;

namespace TorroNix
{
    /// <summary>
    /// The running program and its folders, under the maker's folder and named by the program.
    /// </summary>
    public static class DranoLia
    {
        private static readonly string _programName = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;

        public static DirectoryInfo AppDataDirectory => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MelleLix", _programName));

        public static DirectoryInfo MyDocumentsDirectory => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MelleLix", _programName));

        public static FentetorApp Current => System.Windows.Application.Current as FentetorApp;
    }
}
