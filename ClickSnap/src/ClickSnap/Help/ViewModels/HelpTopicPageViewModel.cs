/*
 * Backs the page for a single help topic, which it receives when constructed. LoadCommand places
 * the topic's Content into the shared Html.HtmlFormat template as an HtmlWebViewSource for a
 * WebView to show. Load runs synchronously and needs connectivity. IsBusy is set and cleared
 * within that one call.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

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


    public class HelpTopicPageViewModel
		: BasePageViewModel
    {
		public Command LoadCommand
		{
			get
			{
				return loadCommand ?? (loadCommand = new Command (
					() =>
					{
						Load();
					})
				);
			}
		}
		private readonly IDialogService dialogs;
		protected Command loadCommand;

        public HelpTopicModel HelpTopic
        {
			get
			{
				return helpTopic;
			}
			set
			{
				helpTopic = value;
				OnPropertyChanged("HelpTopic");
			}
        }
		private HelpTopicModel helpTopic;

        public HtmlWebViewSource HtmlContent
        {
			get
			{
				return htmlContent;
			}
			set
			{
				htmlContent = value;
				OnPropertyChanged("HtmlContent");
			}
        }
		protected HtmlWebViewSource htmlContent;

        public HelpTopicPageViewModel(
			HelpTopicModel topic,
			IDialogService dialogs)
        {
			this.dialogs = dialogs;
			Title = Constants.TitleHelp;
			HelpTopic = topic;
        }

		protected void Load()
		{
			if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected) {
				dialogs.ShowNoInternetMessage();
				IsBusy = false;
				return;
			}

			if (IsBusy)
				return;
			IsBusy = true;

			// With no topic, HtmlContent keeps its last value, which starts as null.
			if (HelpTopic != null) {
				// string.Format puts Content where the template's format placeholder sits. Any
				// literal braces in the template must therefore be doubled.
				HtmlContent = new HtmlWebViewSource {
					Html = string.Format(Html.HtmlFormat, HelpTopic.Content)
				};
			}

			IsBusy = false;
		}
	}
}
