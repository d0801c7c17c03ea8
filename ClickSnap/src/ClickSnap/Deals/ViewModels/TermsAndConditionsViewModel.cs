/*
 * Loads a piece of static HTML content and exposes it as a web view source, with the page title
 * chosen by the requested content type. The constructor sets the content type through its
 * property, so Title is assigned before any load. LoadCommand then runs Load, which fetches all
 * static content in one call, picks the field for that type and wraps it in the shared HTML
 * template. IsBusy guards against overlapping loads and is cleared when each attempt ends.
 */
using System;
using System.Threading.Tasks;
using ClickSnap.Shared.Api.Models.ClickSnap.StaticContent;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.ViewModels;
using Plugin.Connectivity;
using Plugin.Settings;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Services;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace ClickSnap.Deals.ViewModels
{
    public class TermsAndConditionsViewModel : BasePageViewModel
    {
        protected readonly IApiStaticContentService ApiStaticContentService;
        private readonly IDialogService dialogs;

        protected Command loadCommand;
        protected HtmlWebViewSource html;
        protected StaticContentTypes staticContentType;

        public Command LoadCommand
        {
            get
            {
                // Created on first read and reused afterwards, so bindings always get the same
                // command instance.
                return this.loadCommand ?? (this.loadCommand = new Command(async () => await Load()));
            }
        }

        public HtmlWebViewSource TermsAndConditions
        {
            get
            {
                return this.html;
            }

            set
            {
                this.html = value;
                this.OnPropertyChanged("TermsAndConditions");
            }
        }

        public StaticContentTypes StaticContentType
        {
            get
            {
                return this.staticContentType;
            }

            set
            {
                this.staticContentType = value;

                // Types not listed here leave Title as it was, though the notification below is
                // still raised.
                switch (staticContentType)
                {
                    case StaticContentTypes.ClickSnapTermsAndConditions:
                        Title = "Terms & Conditions";
                        break;

                    case StaticContentTypes.ZalmevoTermsAndConditions:
                        Title = "Zalmevo's Terms and Privacy policy";
                        break;

                    case StaticContentTypes.UploadReciptTips:
                        Title = "How to photograph your shopping";
                        break;
                }

                this.OnPropertyChanged("Title");

            }
        }

        public TermsAndConditionsViewModel(IApiStaticContentService api, IDialogService dialogs, StaticContentTypes staticContent)
        {
            this.ApiStaticContentService = api;
            this.StaticContentType = staticContent;
            this.dialogs = dialogs;
        }

        protected async Task Load()
        {
            // Connectivity is checked before the busy guard, so with no connection the message is
            // shown and IsBusy is reset before returning.
            if (!CrossConnectivity.Current.IsConnected)
            {
                this.dialogs.ShowNoInternetMessage();
                this.IsBusy = false;
                return;
            }
            else if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            try
            {
                var terms = await this.ApiStaticContentService.GetStaticContentAsync();

                // A null result leaves TermsAndConditions unchanged.
                if (terms != null)
                {
                    var htmlString = string.Empty;

                    switch (staticContentType)
                    {
                        case StaticContentTypes.ClickSnapTermsAndConditions:
                            htmlString = terms.ClickSnapTermsAndConditions;
                            break;

                        case StaticContentTypes.ZalmevoTermsAndConditions:
                            htmlString = terms.ZalmevoTermsAndConditions;
                            break;

                        case StaticContentTypes.UploadReciptTips:
                            htmlString = terms.UploadReciptTips;
                            break;

                        // Any other content type shows the main terms text.
                        default:
                            htmlString = terms.ClickSnapTermsAndConditions;
                            break;
                    }

                    // The fetched fragment is passed as a format argument to Html.HtmlFormat, so
                    // braces inside it are not parsed as placeholders.
                    TermsAndConditions = new HtmlWebViewSource { Html = string.Format(Html.HtmlFormat, htmlString) };
                } 
            }
            catch (Exception)
            {
            }
            finally
            {
                // The catch discards any exception, so a failed fetch keeps the previous content,
                // and this finally block still clears IsBusy.
                this.IsBusy = false;
            }
        }
    }
}
