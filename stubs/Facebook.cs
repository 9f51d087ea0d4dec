// Stand-in for the Facebook SDK for Unity (analytics), which can't be had here: it reports
// nothing anywhere, it writes a line where the SDK would send an app event.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() => Console.WriteLine("FB: app activated");
    }
}
