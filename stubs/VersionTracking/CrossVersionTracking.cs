// Replacement for the package Xam.Plugin.VersionTracking, which is not served here: only the
// current version of the running program, which MDPage shows on its build line.
using System.Reflection;

namespace Plugin.VersionTracking
{
    public static class CrossVersionTracking
    {
        public static VersionTracking Current { get; } = new VersionTracking();
    }

    public class VersionTracking
    {
        public string CurrentVersion
        {
            get
            {
                var programa = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                return programa.GetName().Version.ToString();
            }
        }
    }
}
