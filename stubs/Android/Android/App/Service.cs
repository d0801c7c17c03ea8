// Stand-in for Android.App.Service: a component that runs work without a screen. The system
// (ActivityThread) creates one instance of each service class on its first start and calls
// OnStartCommand on the main thread for every start.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public abstract class Service : Context
    {
        public virtual void OnCreate()
        {
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public virtual void OnDestroy()
        {
        }
    }

    /// <summary>What the system should do if it kills the started service.</summary>
    public enum StartCommandResult
    {
        Sticky = 1,
    }

    /// <summary>How a start command is delivered: 0 for a plain start, the only kind here.</summary>
    [System.Flags]
    public enum StartCommandFlags
    {
    }
}
