/*
 * Backs the help list page. LoadCommand runs Load, which checks connectivity, fetches topics from
 * the static content service and swaps in a new HelpTopics collection. IsBusy stops overlapping
 * loads, and the command's Error handler clears it if a load fails.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace ClickSnap.Help.ViewModels
{
	using Models;
	using Common;
	using Helpers;
	using Shared.Api.Models.Services;
	using Shared.Commands;
	using Shared.ViewModels;
	using Shared.Services;
	using Shared.Common;


    public class HelpPageViewModel
		: BasePageViewModel
    {
		public RelayCommand LoadCommand
		{
			get
			{
				// Created once on first access. The constructor reads this property to attach its
				// Error handler, so that handler stays on the same instance the view later binds
				// to.
				return loadCommand ?? (loadCommand = new RelayCommand(
					(ct) =>
					{
						return Load();
					})
				);
			}
		}
		protected readonly IApiStaticContentService ApiStaticContentService;
		private readonly IDialogService dialogs;
		protected RelayCommand loadCommand;

        public ObservableCollection<HelpTopicModel> HelpTopics
        {
			get
			{
				return helpTopics;
			}
			set
			{
				helpTopics = value;
				OnPropertyChanged("HelpTopics");
			}
        }
		private ObservableCollection<HelpTopicModel> helpTopics = new ObservableCollection<HelpTopicModel>();

        public HelpPageViewModel(
			IApiStaticContentService staticContent,
			IDialogService dialogs)
        {
			ApiStaticContentService = staticContent;
			this.dialogs = dialogs;
			Title = Constants.TitleHelp;

			// If Load throws, IsBusy would otherwise stay true, and the guard in Load would then
			// skip every later load.
			LoadCommand.Error += (et) =>
			{
				IsBusy = false;
			};
        }

		protected async Task Load()
		{
			// When offline, the message is shown and IsBusy is cleared before the busy guard, so
			// the service is never called.
			if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected) {
				dialogs.ShowNoInternetMessage();
				IsBusy = false;
				return;
			}

			if (IsBusy)
				return;
			IsBusy = true;

			// If the service returns null or no topics list, the previous list stays in place.
			var response = await ApiStaticContentService.GetHelpTopicsAsync();
			if (response?.HelpTopics != null) {
				// Replacing the whole collection raises a single HelpTopics change, so the bound
				// list redraws once instead of once per item.
				HelpTopics = new ObservableCollection<HelpTopicModel>(response.HelpTopics);
			}

			IsBusy = false;
		}

		public bool ShowLoader
		{
			get
			{
				return showLoader;
			}
			set
			{
				showLoader = value;
				OnPropertyChanged("ShowLoader");
			}
		}
		private bool showLoader;
	}
}
