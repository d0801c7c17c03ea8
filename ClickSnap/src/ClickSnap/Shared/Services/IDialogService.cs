/*
 * Contract for showing and hiding a loading indicator, alerts with the defaults "Loading" and
 * "OK", and a no-internet message.
 */
namespace ClickSnap.Shared.Services
{
    public interface IDialogService
    {
        void ShowLoading(string title = "Loading");
        void HideLoading();
        void ShowAlert(string title, string text, string ok = "OK");
        void ShowNoInternetMessage();
    }
}
