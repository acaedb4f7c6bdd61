// Stand-in for the host program (InstallerLib.Registration): the installed program's version.
using System.Reflection;

namespace InstallerLib.Registration
{
    public static class RegistrationTools
    {
        private static readonly System.Version Version = typeof(RegistrationTools).Assembly.GetName().Version;

        /// <summary>Major.minor version of the program.</summary>
        public static string FTMProductVersion => $"{Version.Major}.{Version.Minor}";

        /// <summary>Build number of the program.</summary>
        public static string FTMBuild => Version.Build.ToString();
    }
}
