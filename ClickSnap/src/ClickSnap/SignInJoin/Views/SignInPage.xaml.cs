/*
 * Binds the page to a SignInViewModel, passes it the page's navigation, and adds a Cancel toolbar
 * item that runs the view model's cancel command.
 */
using ClickSnap.Shared.Views;
using ClickSnap.SignInJoin.ViewModels;
using Xamarin.Forms;

namespace ClickSnap.SignInJoin.Views
{
    public partial class SignInPage : BaseSingleContentPage
    {
        private SignInViewModel ViewModel => BindingContext as SignInViewModel;
        public SignInPage(SignInViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;

            // ViewModel reads BindingContext, so this must follow the assignment above or it would
            // be null.
            ViewModel.Navigation = Navigation;

            ToolbarItems.Add(new ToolbarItem("Cancel", null, OnCancelClicked, ToolbarItemOrder.Primary, 0));
        }

        private void OnCancelClicked()
        {
            // Passes null because the command is run with no parameter.
            ViewModel.CancelCommand.Execute(null);
        }
    }
}
