/*
 * Contract for platform code that darkens, hides or shows the status bar.
 */
namespace ClickSnap.Shared.Helpers
{
    public interface IStatusBarHelper
    {
        void SetDarkStatusBar();
        void HideStatusBar();
        void ShowStatusBar();
    }
}
