/*
 * Implements IStatusBarHelper on Android with empty methods, so status-bar calls from shared code
 * change nothing.
 */
using ClickSnap.Shared.Helpers;

namespace ClickSnap.Droid.Helpers
{
    public class StatusBar : IStatusBarHelper
    {
        public void SetDarkStatusBar()
        {
        }

        public void HideStatusBar()
        {
        }

        public void ShowStatusBar()
        {
        }
    }
}
