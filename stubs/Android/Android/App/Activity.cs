// Stand-in for Android.App.Activity: a screen of the app, driven through its lifecycle (create,
// start, resume, pause, stop, restart, destroy) by the system (ActivityThread) on the main thread.
namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        /// <summary>True once the activity has finished (left, or destroyed by the system).</summary>
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// The back key, when nothing in the activity handled it. As on Android 12 and later, the
        /// app's launcher activity is not finished but moved to the background with its task.
        /// </summary>
        public virtual void OnBackPressed()
        {
            ActivityThread.MoveTaskToBack();
        }

        /// <summary>Ends the activity: it is paused, stopped and destroyed.</summary>
        public void Finish()
        {
            ActivityThread.Finish(this);
        }

        internal void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformStart() => OnStart();

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformRestart() => OnRestart();

        internal void PerformDestroy()
        {
            IsFinishing = true;
            OnDestroy();
        }
    }
}
