/*
 * Binds the given JoinViewModel to the page, passes it the page's navigation, and adds a primary
 * toolbar button that runs the view model's back command.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ClickSnap.SignInJoin.ViewModels;
using ClickSnap.SignInJoin.Resources;
using ClickSnap.Shared.Views;

namespace ClickSnap.SignInJoin.Views
{
    public partial class JoinPage : BaseSingleContentPage
    {
        public JoinPage(JoinViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
            // PageViewModel reads BindingContext, so this must follow the assignment above.
            PageViewModel.Navigation = Navigation;
            ToolbarItems.Add(new ToolbarItem(Strings._16324, null, OnBack, ToolbarItemOrder.Primary, 0));
        }
        private JoinViewModel PageViewModel => BindingContext as JoinViewModel;

        private void OnBack() => PageViewModel.BackCommand.Execute(null);
    }
}
