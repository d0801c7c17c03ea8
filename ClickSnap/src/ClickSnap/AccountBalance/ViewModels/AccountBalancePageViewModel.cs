/*
 * Fetches the user's cashback balance and account link and exposes them as bindable properties for
 * a page. The command runs the load. The load first checks connectivity and shows a dialog when
 * offline. Otherwise it fetches one request at a time, guarded by IsBusy, and copies the result
 * into Amount and AccountUrl so change notifications fire.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ClickSnap.AccountBalance.Models;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Commands;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.ViewModels;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace ClickSnap.AccountBalance.ViewModels
{
    public class AccountBalancePageViewModel : BasePageViewModel
    {
        private readonly IApiAccountService accountService;
        private readonly IDialogService dialogService;
        protected AccountBalanceModel accountBalanceModel;
        protected decimal amount;
        protected string accountUrl;
        protected RelayCommand loadAccountBalanceCommand;

        public decimal Amount
        {
            get => amount;
            set
            {
                amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }
        public string AccountUrl
        {
            get => accountUrl;
            set
            {
                accountUrl = value;
                OnPropertyChanged(nameof(AccountUrl));
            }
        }

        /// <summary>
        /// Created on first access and then reused, so every binding sees the same command
        /// instance.
        /// </summary>
        public RelayCommand LoadAccountBalanceCommand => loadAccountBalanceCommand ??= new RelayCommand(CheckForLoadAccountBalance);

        public AccountBalancePageViewModel(IApiAccountService account, IDialogService dialogs)
        {
            accountService = account;
            dialogService = dialogs;
        }

        protected async Task LoadAccountBalance()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // When offline, the fetch is skipped and IsBusy is still cleared rather than left
                // as it was.
                dialogService.ShowNoInternetMessage();
                IsBusy = false;
            }
            else if (!IsBusy)
            {
                // While a load is running, further calls return without fetching, so requests
                // never overlap.
                IsBusy = true;
                try
                {
                    accountBalanceModel = await accountService.GetUserDetailsAsync();
                    // Setting through the properties raises change notifications, and a failed
                    // fetch leaves the previous values in place.
                    Amount = accountBalanceModel.TotalCashback;
                    AccountUrl = accountBalanceModel.AccountUrl;
                }
                finally
                {
                    // Cleared when the call fails too, so a later load is not skipped.
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Adapts LoadAccountBalance to the delegate shape that RelayCommand takes.
        /// </summary>
        private async Task CheckForLoadAccountBalance(CancellationToken token) => await LoadAccountBalance();
    }
}
