/*
 * Backs a settings page with one marketing-consent switch: LoadCommand reads the stored consent
 * from the consents API, and each change made through the MarketingConsent setter updates the
 * field and at once runs SaveCommand to send it. Loads and saves share IsBusy, so one that starts
 * while another is running is skipped. A skipped, offline or failed save flips the local value
 * back. The page can also push a terms-and-conditions page built on the static-content service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ClickSnap.Deals.ViewModels;
using ClickSnap.Shared.Api.Models.ClickSnap.StaticContent;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Commands;
using ClickSnap.Shared.Services;
using ClickSnap.SignInJoin.Models;
using ClickSnap.SignInJoin.ViewModels;
using ClickSnap.Shared.ViewModels;
using ClickSnap.Shared.Api.Models.Services;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace ClickSnap.SettingsSection.ViewModels
{
    public class SettingsPageViewModel : BasePageViewModel
    {
        private readonly IDialogService dialogService;

        private readonly IApiConsentsService apiConsentsService;

        private readonly IApiStaticContentService apiStaticContentService;

        private RelayCommand loadCommand;

        private RelayCommand saveCommand;

        private Command<SignInJoinType> openViewCommand;

        private bool marketingConsent;

        private bool marketingConsentLoaded;

        /// <summary>
        /// Commands are created on first access and then reused, so the Error handlers attached in
        /// the constructor stay on the instances that later run.
        /// </summary>
        public RelayCommand LoadCommand => loadCommand ?? (loadCommand = new RelayCommand((CancellationToken token) => OnLoadCommand(token)));

        public RelayCommand SaveCommand => saveCommand ?? (saveCommand = new RelayCommand((CancellationToken token) => OnSaveCommand(token)));

        public Command<SignInJoinType> OpenViewCommand => openViewCommand ?? (openViewCommand = new Command<SignInJoinType>(OnOpenViewCommand));

        public bool MarketingConsent
        {
            get
            {
                return marketingConsent;
            }
            set
            {
                if (marketingConsent != value)
                {
                    // The value is stored before saving, so SaveConsent sends the new value and
                    // any revert is a plain negation.
                    SetMarketingConsent(value);
                    SaveCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Changes the value and notifies bindings without going through the public setter, so
        /// loads and reverts never start another save.
        /// </summary>
        private void SetMarketingConsent(bool propertyValue)
        {
            marketingConsent = propertyValue;
            OnPropertyChanged(nameof(MarketingConsent));
        }

        public bool MarketingConsentLoaded
        {
            get
            {
                return marketingConsentLoaded;
            }
            set
            {
                if (marketingConsentLoaded != value)
                {
                    marketingConsentLoaded = value;
                    OnPropertyChanged(nameof(MarketingConsentLoaded));
                }
            }
        }

        public SettingsPageViewModel(
            IApiConsentsService consents,
            IDialogService dialogs,
            IApiStaticContentService staticApi)
        {
            apiConsentsService = consents;

            Title = "Settings";

            dialogService = dialogs;
            apiStaticContentService = staticApi;

            // Reading the properties here creates both commands. A load failure only clears
            // IsBusy, while a save failure also reverts the switch and shows an alert.
            LoadCommand.Error += LoadError;
            SaveCommand.Error += SaveError;
        }

        private async Task LoadConsents()
        {
            // Offline, the load shows the message and leaves the switch at its current value.
            if (!CrossConnectivity.Current.IsConnected)
            {
                dialogService.ShowNoInternetMessage();
                IsBusy = false;
                return;
            }

            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            var consent = await apiConsentsService.GetMarketingConsent();

            // Uses SetMarketingConsent so the loaded value is not saved straight back to the
            // server.
            SetMarketingConsent(consent);

            IsBusy = false;
        }

        private void LoadError(Exception ex)
        {
            IsBusy = false;
        }

        private async Task SaveConsent()
        {
            // When offline this returns after the toast and reverts the switch, since nothing was
            // saved.
            if (!CrossConnectivity.Current.IsConnected)
            {
                dialogService.ShowNoInternetMessage();
                SetMarketingConsent(!MarketingConsent);
                IsBusy = false;
                return;
            }

            // A save that starts while a load or another save is running returns without saving,
            // and the switch goes back to the value it had.
            if (IsBusy)
            {
                SetMarketingConsent(!MarketingConsent);
                return;
            }

            IsBusy = true;
            // Waits 105 ms with IsBusy already set, so any save requested in this window is
            // refused by the busy check above and reverted.
            await Task.Delay(105);
            // Only the marketing consent is sent; the other two consent fields are left null.
            await apiConsentsService.OptInUser(new ConsentsModel
            {
                ClicksnapGdprConsent = null,
                ZalmevoTermsConditionsAndPrivacy = null,
                MarketingConsent = MarketingConsent
            });
            IsBusy = false;
        }

        private void SaveError(Exception ex)
        {
            // The switch already holds the value that failed to save, so negating it restores the
            // previous value; for example, turning it on and failing leaves it off.
            SetMarketingConsent(!MarketingConsent);

            // Clearing IsBusy keeps later loads and saves from being skipped.
            IsBusy = false;

            dialogService.ShowAlert(null, "Failed to change value, please try again later.", "Ok");
        }

        private async Task OnLoadCommand(CancellationToken token)
        {
            await LoadConsents();
        }

        private async Task OnSaveCommand(CancellationToken token)
        {
            await SaveConsent();
        }

        /// <summary>
        /// Async void so it can serve as the Command&lt;T&gt; callback, which takes a non-returning
        /// action.
        /// </summary>
        private async void OnOpenViewCommand(SignInJoinType view)
        {
            await OpenViewCommandClick(view);
        }

        private async Task OpenViewCommandClick(SignInJoinType view)
        {
            ContentPage page = null;

            // Only TermsAndConditions maps to a page; any other value returns without navigating.
            switch (view)
            {
                case SignInJoinType.TermsAndConditions:
                    page = new TermsAndConditions(new TermsAndConditionsViewModel(apiStaticContentService, dialogService, StaticContentTypes.ClickSnapTermsAndConditions));
                    break;
                default:
                    return;
            }

            if (page != null)
            {
                // The second argument turns off the push animation.
                await Navigation.PushAsync(page, false);
            }
        }
    }
}
