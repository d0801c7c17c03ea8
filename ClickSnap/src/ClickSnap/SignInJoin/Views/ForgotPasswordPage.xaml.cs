/*
 * Shows a page bound to the given view model, passes it this page's navigation and adds a primary
 * toolbar item that runs the view model's go-back command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ApiServices;
using ClickSnap.Shared.Views;
using ClickSnap.SignInJoin.ViewModels;
using ClickSnap.SignInJoin.Resources;

namespace ClickSnap.SignInJoin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : BaseSingleContentPage
    {
        /// <summary>
        /// Yields null when the binding context is not a ForgotPasswordViewModel.
        /// </summary>
        private ForgotPasswordViewModel ViewModel
        {
            get { return BindingContext as ForgotPasswordViewModel; }
        }

        public ForgotPasswordPage(ForgotPasswordViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
            // Must come after setting BindingContext, since ViewModel reads it back.
            ViewModel.Navigation = Navigation;

            // The toolbar item has no icon.
            ToolbarItems.Add(new ToolbarItem(Strings.Forgot, null, () => ViewModel.GoBackCommand.Execute(null), ToolbarItemOrder.Primary));
        }
    }
}
