/*
 * Sets up the side menu's login-dependent controls and reacts to login, join and logout. The
 * constructor reads the session once to show either CheckOut or CheckIn and to style the settings
 * and favorites labels. While the page is visible, it listens for session messages. Each handler
 * repeats that toggle on the main thread, then navigates through the view model's NavigationParent
 * and may show an alert. Messages sent while the page is hidden are not reflected, because the
 * session is otherwise read only in the constructor.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ClickSnap.Main.ViewModels;
using ClickSnap.Main.Models;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Models;
using ClickSnap.Shared.Common;

namespace ClickSnap.Main.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : ContentPage
	{
		private readonly ISessionService _sessionService;
		private readonly IDialogService _dialogService;

		/// <summary>
		/// Yields null when BindingContext is not a MenuViewModel, so the handlers below depend on
		/// the constructor having set it.
		/// </summary>
		private MenuViewModel _vm => BindingContext as MenuViewModel;

		public MenuPage(MenuViewModel vm, ICanNavigate parent, ISessionService session, IDialogService dialogs)
		{
			_sessionService = session;
			_dialogService = dialogs;

			// Must run before InitializeLogin, which touches the named controls that this call
			// creates.
			InitializeComponent();

			BindingContext = vm;
			// The login and join handlers use this parent to pop to the root and read the current
			// page.
			vm.NavigationParent = parent;

			Title = "Menu";
			Icon = "hamburger.png";
			InitializeLogin();
		}

		private void InitializeLogin()
		{
			var isloggedin = _sessionService.IsUserLoggedIn();

			CheckOut.IsVisible = isloggedin;
			CheckIn.IsVisible = isloggedin != true;

			// Logged in selects smallSpecialButtonStyle; logged out selects
			// rectangularInvertedButton.
			var style = isloggedin ? Application.Current.Resources["smallSpecialButtonStyle"] as Style : Application.Current.Resources["rectangularInvertedButton"] as Style;

			SettingsLabel.Style = style;
			FavoritesLabel.Style = style;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Each message callback is marshalled onto the main thread because it changes visible
			// controls.
			MessagingCenter.Subscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserLoggedIn, (args) => { Device.BeginInvokeOnMainThread(OnLoggedInHandler); });
			MessagingCenter.Subscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserJoined, (args) => { Device.BeginInvokeOnMainThread(OnJoinedHandler); });
			MessagingCenter.Subscribe<MessageModel<bool>>(this, MessageNames.UserLoggedOut, (args) => { Device.BeginInvokeOnMainThread(() => {
				CheckOut.IsVisible = false;
				CheckIn.IsVisible = true;

				var style = Application.Current.Resources["rectangularInvertedButton"] as Style;
				SettingsLabel.Style = style;
				FavoritesLabel.Style = style;

				_vm.OpenCommand.Execute(MenuItemType.Deals);

				// The boolean payload picks the alert: true shows the farewell message, false
				// shows the error message.
				if(args.Parameter)
					_dialogService.ShowAlert("Hi there!", "Thanks for visiting! Before you go, is there anything we could of done better?", "OK");
				else
					_dialogService.ShowAlert("Hmm...", "Looks like something went wrong!", "OK");

			}); });
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Each call matches the message type and name of a subscription in OnAppearing, so
			// nothing is delivered after the page hides.
			MessagingCenter.Unsubscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserJoined);
			MessagingCenter.Unsubscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserLoggedIn);
			MessagingCenter.Unsubscribe<MessageModel<bool>>(this, MessageNames.UserLoggedOut);
		}

		private async void OnLoggedInHandler()
		{
			CheckOut.IsVisible = true;
			CheckIn.IsVisible = false;

			var style = Application.Current.Resources["smallSpecialButtonStyle"] as Style;
			SettingsLabel.Style = style;
			FavoritesLabel.Style = style;

			// The pop must finish before the check below, so CurrentPage is read after the
			// stack returns to root.
			await _vm.NavigationParent.PopToRootAsync();

			// When the root page is ReceiptUpload, the user is left there instead of being sent to
			// Deals.
			if(_vm.NavigationParent.CurrentPage != MenuItemType.ReceiptUpload)
				_vm.OpenCommand.Execute(MenuItemType.Deals);
		}

		private async void OnJoinedHandler()
		{
			CheckOut.IsVisible = true;
			CheckIn.IsVisible = false;

			var style = Application.Current.Resources["smallSpecialButtonStyle"] as Style;
			SettingsLabel.Style = style;
			FavoritesLabel.Style = style;

			await _vm.NavigationParent.PopToRootAsync();

			if(_vm.NavigationParent.CurrentPage != MenuItemType.ReceiptUpload)
				_vm.OpenCommand.Execute(MenuItemType.Deals);

			// The alert appears only after the navigation above has finished.
			_dialogService.ShowAlert("Hmm...", "Thanks for joining! Your account is all set up.", "OK");
		}
	}
}
