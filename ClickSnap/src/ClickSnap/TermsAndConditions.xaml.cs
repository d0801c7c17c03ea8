/*
 * Shows the terms and conditions page bound to the given view model. Its web view hands mailto and
 * tel links to the operating system and cancels navigation to them. Each time the page appears it
 * runs the view model's load command.
 */
using System;
using ClickSnap.Shared.Views;
using Xamarin.Forms;

namespace ClickSnap
{
    public partial class TermsAndConditions : BaseSingleContentPage
    {
        public TermsAndConditions(Deals.ViewModels.TermsAndConditionsViewModel viewmodel)
        {
            InitializeComponent();
            BindingContext = viewmodel;
            this.TermsWebView.Navigating += (sender, e) =>
            {
                // The prefixes are compared case-insensitively, so "MAILTO:" also matches.
                if (e.Url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase)
                    || e.Url.StartsWith("tel:", StringComparison.OrdinalIgnoreCase)) {
                    try {
                        // Errors from opening the link, including a malformed URI, are swallowed.
                        Device.OpenUri(new Uri(e.Url));
                    } catch {}
                    // Cancelled even when opening failed, so the web view never navigates to these
                    // links.
                    e.Cancel = true;
                }
            };
        }

        public Deals.ViewModels.TermsAndConditionsViewModel ViewModel
        {
            get
            {
                // Returns null if the binding context is replaced with an object of another type.
                return BindingContext as Deals.ViewModels.TermsAndConditionsViewModel;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skips loading when there is no view model or command, so the page stays as bound.
            if (ViewModel == null || ViewModel.LoadCommand == null)
                return;
            // Runs on every appearance, not only the first one.
            ViewModel.LoadCommand.Execute(null);
        }
    }
}
