using ClickSnap.Shared.Views;
using ClickSnap.SettingsSection.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.SettingsSection.Views
{
    [XamlFilePath("SettingsSection\\Views\\SettingsPage.xaml")]
    public partial class SettingsPage : BaseMenuContentPage
    {
        SettingsPageViewModel ViewModel { get { return BindingContext as SettingsPageViewModel; } }

        public SettingsPage(SettingsPageViewModel viewModel)
        {
            InitializeComponent();
            // Set before binding so the view model can navigate from this page.
            viewModel.Navigation = Navigation;
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // ViewModel is null when BindingContext was replaced by a non-SettingsPageViewModel;
            // with no selected section there is nothing to open, so appearing does nothing.
            if (this.ViewModel == null || this.ViewModel.SelectedSettingSection == null) return;
            this.ViewModel.SelectedSettingSection.Execute(null);
        }
    }
}
