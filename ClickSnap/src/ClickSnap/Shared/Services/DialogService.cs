/*
 * Shows loading indicators and alerts through Acr.UserDialogs. Every call goes through
 * RunOnMainThread, which waits 300 ms on a background task and then runs on the main thread.
 * Before each action runs, the loading flag is reset and any spinner is hidden, so a new alert or
 * spinner replaces whatever was on screen. Any exception from the action is swallowed.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace ClickSnap.Shared.Services
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Static, so every DialogService instance shares it; it is set true on show and false in
        /// ResetLoading.
        /// </summary>
        private static bool _isLoading = false;

        public void ShowLoading(string title = "Loading")
        {
            RunOnMainThread(dialogs =>
            {
                _isLoading = true;
                dialogs.ShowLoading(title);

            }, hideLoading: true);
        }

        public void HideLoading()
        {
            RunOnMainThread(dialogs => { dialogs.HideLoading(); }, hideLoading: true);
        }

        public void ShowAlert(string title, string text, string ok = "OK")
        {
            RunOnMainThread(dialogs => { dialogs.Alert(text, title, ok); });
        }

        public void ShowNoInternetMessage()
        {
            RunOnMainThread(NoInternetMessage);
        }

        private static void ResetLoading(IUserDialogs dialogs)
        {
            _isLoading = false;
            dialogs.HideLoading();
        }

        private static void RunOnMainThread(Action<IUserDialogs> action, bool hideLoading = true)
        {
            Task.Run(async () =>
            {
                // Because of this delay and the fire-and-forget Task.Run, callers return before
                // the dialog changes and cannot await it.
                await Task.Delay(300);
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        if (hideLoading)
                            ResetLoading(UserDialogs.Instance);

                        action(UserDialogs.Instance);
                    }
                    catch
                    {
                        // ignored
                    }
                });
            });
        }

        private void NoInternetMessage(IUserDialogs dialogs)
        {
            // This goes through ShowAlert, so it is dispatched a second time, and the alert
            // appears roughly 600 ms after ShowNoInternetMessage is called.
            ShowAlert("No Internet Connection", "Please check your internet connection and try again.", "OK");
        }
    }
}
