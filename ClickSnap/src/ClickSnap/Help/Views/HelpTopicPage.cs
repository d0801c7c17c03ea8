/*
 * Shows one help topic: a title bar and a subtitle above a web view, each bound to the view model
 * through a resource-string path, with thin separator lines between them. The constructor builds
 * the controls, then sets the binding context, then hooks link handling. OnAppearing runs the view
 * model's load command each time the page appears.
 */
using System;
using Xamarin.Forms;
using ApiServices;
using ClickSnap.Help.ViewModels;
using ClickSnap.Shared.Views;

namespace ClickSnap.Help.Views
{
    public class HelpTopicPage : BaseSingleContentPage
    {
        /// <summary>
        /// Created by InitializeComponent; both the Navigating handler and the source binding
        /// depend on this instance.
        /// </summary>
        private WebView webview;

        /// <summary>
        /// Null when the binding context is not a HelpTopicPageViewModel.
        /// </summary>
        private HelpTopicPageViewModel ViewModel => BindingContext as HelpTopicPageViewModel;

        public HelpTopicPage(HelpTopicPageViewModel vm)
        {
            // Must run before the Navigating subscription below, since webview stays null until
            // this builds it.
            InitializeComponent();
            BindingContext = vm;

            // Links whose URL starts with the configured prefix are opened in the device browser
            // and cancelled in the web view, so the help page stays loaded; other links navigate
            // inside the web view.
            webview.Navigating += (sender, e) =>
            {
                if (e.Url.StartsWith(ResourceStrings.GetString(20949)))
                {
                    try
                    {
                        // A URL that Uri cannot parse, or a failed launch, is swallowed so the
                        // cancel below still runs.
                        Device.OpenUri(new Uri(e.Url));
                    }
                    catch (Exception)
                    {
                    }

                    e.Cancel = true;
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loading is skipped when there is no view model, when the flag check is true, or when
            // the command is null.
            if (ViewModel == null || ViewModel.IsBusy || ViewModel.LoadCommand == null)
            {
                return;
            }

            ViewModel.LoadCommand.Execute(null);
        }

        /// <summary>
        /// Returning true consumes the back press, so the page is never popped by the hardware back
        /// button.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            return true;
        }

        private void InitializeComponent()
        {
            BackgroundColor = (Color)FindStaticResource(ResourceStrings.GetString(21453));

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = ResourceData.GetDouble(23),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(ResourceData.GetDouble(27)),
                BackgroundColor = Color.White
            };

            var titleLabel = new Label
            {
                HeightRequest = ResourceData.GetDouble(59),
                HorizontalTextAlignment = ParseTextAlignment(ResourceStrings.GetString(21990)),
                VerticalTextAlignment = ParseTextAlignment(ResourceStrings.GetString(20630)),
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(ResourceStrings.GetString(21090)),
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(ResourceStrings.GetString(21402)),
                TextColor = new Color(ResourceData.GetDouble(13), ResourceData.GetDouble(14), ResourceData.GetDouble(15), ResourceData.GetDouble(0))
            };
            titleLabel.SetBinding(Label.TextProperty, ResourceStrings.GetString(20947));

            var titleView = new ContentView
            {
                Padding = new Thickness(ResourceData.GetDouble(27), ResourceData.GetDouble(23)),
                BackgroundColor = new Color(ResourceData.GetDouble(6), ResourceData.GetDouble(29), ResourceData.GetDouble(30), ResourceData.GetDouble(0)),
                HeightRequest = ResourceData.GetDouble(59),
                Content = titleLabel
            };
            layout.Children.Add(titleView);

            layout.Children.Add(new BoxView
            {
                HeightRequest = ResourceData.GetDouble(0),
                BackgroundColor = (Color)FindStaticResource(ResourceStrings.GetString(21442))
            });

            var subtitleLabel = new Label
            {
                VerticalTextAlignment = ParseTextAlignment(ResourceStrings.GetString(20630)),
                Style = (Style)FindStaticResource(ResourceStrings.GetString(20670))
            };
            subtitleLabel.SetBinding(Label.TextProperty, ResourceStrings.GetString(29243));

            var subtitleView = new ContentView
            {
                Padding = new Thickness(ResourceData.GetDouble(27), ResourceData.GetDouble(23)),
                HeightRequest = ResourceData.GetDouble(60),
                Content = subtitleLabel
            };
            layout.Children.Add(subtitleView);

            layout.Children.Add(new BoxView
            {
                HeightRequest = ResourceData.GetDouble(0),
                BackgroundColor = (Color)FindStaticResource(ResourceStrings.GetString(21442))
            });

            webview = new WebView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            webview.SetBinding(WebView.SourceProperty, ResourceStrings.GetString(29227));
            layout.Children.Add(webview);

            Content = layout;
        }

        private static object FindStaticResource(string key)
        {
            // Returns the stored object as it is; the casts at the call sites throw
            // InvalidCastException if the entry is not a Color or a Style.
            return Application.Current.Resources[key];
        }

        private static TextAlignment ParseTextAlignment(string value)
        {
            // Turns names such as "Center" into TextAlignment values.
            return (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(value);
        }
    }
}
