// Stand-in for Android.App.ActivityAttribute and ServiceAttribute: on Android the build writes
// them into the manifest; here the system (ActivityThread) reads them from the app's classes: the
// activity with MainLauncher = true is the one the launcher starts, and only classes marked
// [Service] can be started as services.
using System;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
    }
}
