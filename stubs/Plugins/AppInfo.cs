// Stand-in for Xamarin.Essentials' AppInfo, whose served package throws off a phone: the version is
// that of the running program's entry assembly.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static Version Version => Assembly.GetEntryAssembly().GetName().Version;
    }
}
