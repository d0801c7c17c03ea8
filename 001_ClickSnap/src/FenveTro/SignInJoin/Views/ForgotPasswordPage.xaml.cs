using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ApiServices;
using FenveTro.Shared.Views;
using FenveTro.SignInJoin.ViewModels;

namespace FenveTro.SignInJoin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : BaseSingleContentPage
    {
        /// <summary>
        /// Yields null whenever BindingContext holds something other than a
        /// ForgotPasswordViewModel.
        /// </summary>
        private ForgotPasswordViewModel ViewModel
        {
            get { return BindingContext as ForgotPasswordViewModel; }
        }

        public ForgotPasswordPage(ForgotPasswordViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
            // This must follow the BindingContext assignment, because ViewModel reads
            // BindingContext and would be null before it.
            ViewModel.Navigation = Navigation;

            // The command is built anew on each tap, from the view model current at that moment.
            ToolbarItems.Add(new ToolbarItem(Strings.Forgot, null, () => InstanceHolder059.GoBackCommand(ViewModel).Execute(null), ToolbarItemOrder.Primary));
        }
    }
}
