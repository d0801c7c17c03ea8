/*
 * Navigation page that takes its bar, text and background colors from app resources when built,
 * and shows the bar again on the current page whenever it appears.
 */
using Xamarin.Forms;

namespace ClickSnap.Shared.Views
{
    public class BaseNavigationPage : NavigationPage
    {
        public BaseNavigationPage(Page root) : base(root)
        {
            InitStyle();
        }

        private void InitStyle()
        {
            // Each key must exist and hold a Color, or construction throws.
            BarBackgroundColor = (Color)Application.Current.Resources["NavigationBarColor"];
            BarTextColor = (Color)Application.Current.Resources["PageSelectedTitleColor"];
            BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"];
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrentPage != null)
            {
                NavigationPage.SetHasNavigationBar(CurrentPage, true);
            }
        }
    }
}
