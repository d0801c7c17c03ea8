/*
 * Sets process-wide default cultures, builds one AutoMapper mapper exposed through a factory, and
 * assembles an Autofac container whose service locator later resolves the start page. Lifecycle
 * overrides keep a foreground flag current, and resuming also triggers a static resume handler.
 */
using System.Globalization;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Extras.CommonServiceLocator;
using AutoMapper;
using ClickSnap.Main.Views;
using ClickSnap.Shared.Autofac.Modules;
using ClickSnap.Shared.AutoMapper.Extensions;
using ClickSnap.Shared.ViewModels;
using ClickSnap.Shared.Views;
using CommonServiceLocator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap
{
    public partial class App
    {
        #region Constant Fields

        private readonly IMapper _mapper;

        #endregion // Constant Fields


        #region Fields

        private bool _isAppInForeground;

        #endregion // Fields


        #region Properties

        public static App Instance => Current as App;

        public MainPage MasterPage
        {
            // Yields null once the root page has been replaced by another page type, such as
            // ClientDeprecatedPage.
            get { return MainPage as MainPage; }
            private set { MainPage = value; }
        }

        public bool IsAppInForeground
        {
            get { return _isAppInForeground; }
        }

        #endregion // Properties


        #region Constructors

        public App(IModule[] modules = null)
        {
            // These defaults apply to threads that have no culture of their own, so formatting
            // does not follow the device locale.
            var culture = new CultureInfo("en-US");
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            InitializeComponent();

            _mapper = AutoMapperExtensions.CreateMapper();
            // The factory hands back this same instance, so every consumer shares one mapper.
            AutoMapperExtensions.Configuration.Factory = () => _mapper;

            // Must run before OnStart, which resolves MainPage through the locator this installs.
            SetupDependencyInjection(modules);
        }

        #endregion // Constructors

        #region Public Methods

        public static void ShowClientDeprecatedMessage()
        {
            // Replaces the root page instead of navigating, so there is no page to go back to, and
            // MasterPage then returns null.
            Instance.MainPage = new ClientDeprecatedPage();
        }

        #endregion // Public Methods


        #region Overriden Methods

        protected override void OnStart()
        {
            _isAppInForeground = true;

            MasterPage = ServiceLocator.Current.GetInstance<MainPage>();
        }

        protected override void OnSleep()
        {
            _isAppInForeground = false;
        }

        protected override void OnResume()
        {
            _isAppInForeground = true;

            AndroidApiLevelServerDescription.HandleOnResume();
        }

        #endregion // Overriden Methods


        #region Methods

        protected void SetupDependencyInjection(IModule[] modules)
        {
            var builder = new ContainerBuilder();

            if (modules != null)
            {
                foreach (var module in modules)
                {
                    // Autofac resolves the last registration by default, so the shared modules
                    // below win over same-service registrations made here.
                    builder.RegisterModule(module);
                }
            }

            builder.RegisterModule<ServicesModule>();
            builder.RegisterModule<ViewsModule>();
            builder.RegisterModule<ViewModelsModule>();
            
            var container = builder.Build(ContainerBuildOptions.None);
            // The provider captures this container, so later lookups anywhere go to it.
            ServiceLocator.SetLocatorProvider(() => new AutofacServiceLocator(container));
        }

        #endregion // Methods
    }
}
