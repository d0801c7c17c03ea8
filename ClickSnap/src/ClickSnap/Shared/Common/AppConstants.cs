namespace ClickSnap.Shared.Common
{
    /// <summary>
    /// UI texts shared by the app's dialogs.
    /// </summary>
    public struct AppConstants
    {
        public static readonly string PleaseWaitMessage = "Please wait...";
        public static readonly string OkMessage = "OK";
        public static readonly string ErrorMessage = "Please try again.";
        public static readonly string SomethingWentWrongTitle = "Something went wrong";
    }
}
