using System.Diagnostics.CodeAnalysis;
using ClickSnap.SignInJoin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ClickSnap.Shared.Views;

namespace ClickSnap.SignInJoin.Views
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling", Justification = "Cannot change because of inheritance")]

    public partial class SignInJoinPage : BaseSingleContentPage
    {
        /// <summary>
        /// Null when BindingContext is unset or another type.
        /// </summary>
        BaseSignInJoinViewModel ViewModel => BindingContext as BaseSignInJoinViewModel;
        public SignInJoinPage(BaseSignInJoinViewModel model)
        {
            InitializeComponent();

            BindingContext = model;
            // Navigation must be assigned after BindingContext, because ViewModel reads it back; if
            // the model isn't a BaseSignInJoinViewModel, ViewModel is null and this line throws.
            ViewModel.Navigation = Navigation;
        }
    }
}
