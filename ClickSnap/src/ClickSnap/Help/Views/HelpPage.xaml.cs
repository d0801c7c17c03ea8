/*
 * Lists help topics from a view model fetched through the service locator, loads them when the
 * page appears, and pushes a topic detail page on tap.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ClickSnap.Help.ViewModels;
using CommonServiceLocator;
using ClickSnap.Help.Models;
using ClickSnap.Shared.Views;
using ClickSnap.Shared.Services;

namespace ClickSnap.Help.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HelpPage : BaseMenuContentPage
	{
		readonly IDialogService _dialogs;

		HelpPageViewModel _viewModel
		{
			get { return this.BindingContext as HelpPageViewModel; }
		}

		public HelpPage(IDialogService dialogs)
		{
			_dialogs = dialogs;
			InitializeComponent();
			this.BindingContext = ServiceLocator.Current.GetInstance<HelpPageViewModel>();
			_view.ItemTapped += async (sender, args) =>
			{
				if (!(_view.SelectedItem is HelpTopicModel topic))
					return;
				if (!IsEnabled)
					return;
				try
				{
					// Disabling the page while the push is awaited makes the IsEnabled check above
					// drop further taps, and finally re-enables it even if navigation throws.
					IsEnabled = false;
					var detailPage = new HelpTopicPage(new HelpTopicPageViewModel(topic, _dialogs));
					await this.Navigation.PushAsync(detailPage, false);
					_view.SelectedItem = null;
				}
				finally
				{
					IsEnabled = true;
				}
			};
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (_viewModel == null)
				return;

			if (_viewModel.IsBusy)
				return;

			// Skips loading when topics are already present, so coming back from a detail page
			// keeps the existing list.
			if (_viewModel.HelpTopics != null && _viewModel.HelpTopics.Count > 0)
				return;

			_viewModel.LoadCommand.Execute(null);
		}
	}
}
