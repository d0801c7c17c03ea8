/*
 * Binds the page to the settings view model it is given, hands that view model the page's
 * navigation, and runs the view model's load command every time the page appears.
 */
using ClickSnap.Shared.Views;
using ClickSnap.SettingsSection.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.SettingsSection.Views
{
    public partial class SettingsPage : BaseMenuContentPage
    {
        SettingsPageViewModel ViewModel { get { return BindingContext as SettingsPageViewModel; } }

        public SettingsPage(SettingsPageViewModel viewModel)
        {
            InitializeComponent();
            // The view model receives this page's navigation stack before it becomes the binding
            // context.
            viewModel.Navigation = Navigation;
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // ViewModel is null when BindingContext was replaced by a non-SettingsPageViewModel;
            // otherwise appearing loads the settings.
            if (this.ViewModel == null || this.ViewModel.LoadCommand == null) return;
            // This runs on every appearance, including a return from another page, so settings
            // reload each time.
            this.ViewModel.LoadCommand.Execute(null);
        }
    }
}
