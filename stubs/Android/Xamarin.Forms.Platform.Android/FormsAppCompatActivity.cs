// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts a
// Xamarin.Forms application. LoadApplication makes the application current and shows its page
// through the (headless) platform; the activity's lifecycle is passed on to the application as
// Android's does: the first start sends Start, a stop after a pause sends Sleep, and a start
// after a restart sends Resume. The back key goes to the page on top first.
using System;
using System.ComponentModel;
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        private enum LifecycleState
        {
            Uninitialized,
            OnCreate,
            OnStart,
            OnResume,
            OnPause,
            OnStop,
            OnRestart,
            OnDestroy,
        }

        public delegate bool BackButtonPressedEventHandler(object sender, EventArgs e);

        public static event BackButtonPressedEventHandler BackPressed;

        private Application _application;
        private bool _activityCreated;
        private bool _needMainPageAssign;
        private LifecycleState _previousState = LifecycleState.Uninitialized;
        private LifecycleState _currentState = LifecycleState.Uninitialized;

        /// <summary>The headless platform that shows the application's pages (null before LoadApplication).</summary>
        public Platform Platform { get; private set; }

        public override void OnBackPressed()
        {
            if (BackPressed == null || !BackPressed(this, EventArgs.Empty))
                base.OnBackPressed();
        }

        protected void LoadApplication(Application application)
        {
            if (!_activityCreated)
                throw new InvalidOperationException("Activity OnCreate was not called prior to loading the application. Did you forget a base.OnCreate call?");

            if (_application != null)
                _application.PropertyChanged -= AppOnPropertyChanged;

            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            application.PropertyChanged += AppOnPropertyChanged;
            SetMainPage();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _activityCreated = true;
            base.OnCreate(savedInstanceState);
            Application.ClearCurrent();
            SetState(LifecycleState.OnCreate);
        }

        protected override void OnStart()
        {
            base.OnStart();
            SetState(LifecycleState.OnStart);
        }

        protected override void OnResume()
        {
            base.OnResume();
            _previousState = _currentState;
            _currentState = LifecycleState.OnResume;
            if (_needMainPageAssign)
            {
                _needMainPageAssign = false;
                SetMainPage();
            }
            OnStateChanged();
        }

        protected override void OnPause()
        {
            base.OnPause();
            SetState(LifecycleState.OnPause);
        }

        protected override void OnStop()
        {
            base.OnStop();
            SetState(LifecycleState.OnStop);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            SetState(LifecycleState.OnRestart);
        }

        protected override void OnDestroy()
        {
            if (_application != null)
                _application.PropertyChanged -= AppOnPropertyChanged;
            Platform?.Dispose();
            base.OnDestroy();
        }

        private void SetState(LifecycleState state)
        {
            _previousState = _currentState;
            _currentState = state;
            OnStateChanged();
        }

        private void OnStateChanged()
        {
            if (_application == null)
                return;

            if (_previousState == LifecycleState.OnCreate && _currentState == LifecycleState.OnStart)
                _application.SendStart();
            else if (_previousState == LifecycleState.OnRestart && _currentState == LifecycleState.OnStart)
                _application.SendResume();
            else if (_previousState == LifecycleState.OnPause && _currentState == LifecycleState.OnStop)
                _application.SendSleep();
        }

        private void AppOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != nameof(Application.MainPage))
                return;

            // While the activity is in the background the page is shown when it resumes.
            if (_currentState >= LifecycleState.OnPause)
                _needMainPageAssign = true;
            else
                SetMainPage();
        }

        private void SetMainPage()
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before this");

            // Only the headless Platform is made here; Xamarin.Forms' activity also puts the
            // page's native views on the activity's screen.
            if (Platform == null)
                Platform = new Platform(this);
            Platform.SetPage(_application.MainPage);
        }
    }
}
