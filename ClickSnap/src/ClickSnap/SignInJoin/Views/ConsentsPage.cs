/*
 * Builds a consent screen entirely in code and binds it to the ConsentsViewModel passed to the
 * constructor. The constructor lays out the controls first and then sets the binding context, so
 * every binding path, command and trigger created during layout resolves against that view model.
 * One shared helper builds all three consent rows, and each row gets its own visibility,
 * toggle-command and checked-state paths. Two of the rows also carry a transparent row button that
 * sends a SignInJoinType to a shared command. Colors and styles come from the application-wide
 * resource dictionary.
 */
using ApiServices;
using ClickSnap.Shared.Views;
using ClickSnap.SignInJoin.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ClickSnap.SignInJoin.Views
{
    public class ConsentsPage : BaseSingleContentPage
    {
        private Button _submitButton;

        /// <summary>
        /// Resolves to null when the binding context is not a ConsentsViewModel, so callers depend
        /// on the constructor having set it.
        /// </summary>
        private ConsentsViewModel ViewModel => BindingContext as ConsentsViewModel;

        public ConsentsPage(ConsentsViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
            // This must follow the BindingContext assignment because ViewModel reads it. A null
            // viewModel argument makes this line throw a NullReferenceException.
            ViewModel.Navigation = Navigation;
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        private void InitializeComponent()
        {
            BackgroundColor = (Color)GetStaticResource(ResourceStrings.GetString(20603));

            var content = new StackLayout
            {
                Margin = new Thickness(ResourceData.GetDouble(27))
            };

            content.Children.Add(CreateSeparator());

            content.Children.Add(CreateConsentGrid(
                ResourceStrings.GetString(24390),
                ResourceStrings.GetString(23683),
                CreateRowButton((SignInJoinType)ResourceData.GetInt(6)),
                ResourceStrings.GetString(24081),
                ResourceStrings.GetString(24183)));

            content.Children.Add(CreateConsentGrid(
                ResourceStrings.GetString(23808),
                ResourceStrings.GetString(24129),
                CreateRowButton((SignInJoinType)ResourceData.GetInt(21)),
                ResourceStrings.GetString(24365),
                ResourceStrings.GetString(24330)));

            content.Children.Add(CreateConsentGrid(
                ResourceStrings.GetString(24011),
                ResourceStrings.GetString(23556),
                null,
                ResourceStrings.GetString(23950),
                ResourceStrings.GetString(24040)));

            _submitButton = new Button();
            _submitButton.SetBinding(Button.CommandProperty, ResourceStrings.GetString(24097));
            _submitButton.Text = ResourceStrings.GetString(24425);
            _submitButton.BackgroundColor = Color.White;
            _submitButton.TextColor = new Color(ResourceData.GetDouble(13), ResourceData.GetDouble(14), ResourceData.GetDouble(15), ResourceData.GetDouble(0));
            _submitButton.BorderColor = new Color(ResourceData.GetDouble(17), ResourceData.GetDouble(18), ResourceData.GetDouble(19), ResourceData.GetDouble(0));
            _submitButton.BorderRadius = ResourceData.GetInt(6);
            _submitButton.BorderWidth = ResourceData.GetDouble(0);
            _submitButton.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(ResourceStrings.GetString(21992));
            _submitButton.FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(ResourceStrings.GetString(21402));
            _submitButton.HeightRequest = ResourceData.GetDouble(38);
            _submitButton.Margin = new Thickness(ResourceData.GetDouble(23), ResourceData.GetDouble(28), ResourceData.GetDouble(23), ResourceData.GetDouble(23));
            _submitButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            _submitButton.Opacity = ResourceData.GetDouble(36);
            _submitButton.IsEnabled = ResourceData.GetInt(0) != 0;

            var readyTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding(ResourceStrings.GetString(23831)),
                Value = ResourceStrings.GetString(22245)
            };
            readyTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.OpacityProperty,
                Value = ResourceData.GetDouble(0)
            });
            readyTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.IsEnabledProperty,
                Value = ResourceData.GetInt(4) != 0
            });
            _submitButton.Triggers.Add(readyTrigger);

            content.Children.Add(_submitButton);

            Content = content;
        }

        /// <summary>
        /// Builds one consent row as a grid with four column definitions and two row definitions.
        /// The label, the optional row button and the check image are placed by resource-supplied
        /// indices, and a separator is added last. Visibility, the tap command and the checked
        /// state each bind to the caller's path.
        /// </summary>
        private static Grid CreateConsentGrid(string isVisiblePath, string text, Button rowButton, string toggleCommandPath, string isCheckedPath)
        {
            var grid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = ResourceData.GetDouble(23)
            };
            grid.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(ResourceStrings.GetString(24363)) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(ResourceStrings.GetString(22397)) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(ResourceStrings.GetString(21331)) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength(ResourceStrings.GetString(24363)) });
            grid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength(ResourceStrings.GetString(24366)) });
            grid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength(ResourceStrings.GetString(20561)) });

            var label = new Label
            {
                Text = text,
                VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(ResourceStrings.GetString(20630)),
                Style = (Style)GetStaticResource(ResourceStrings.GetString(20729)),
                Margin = new Thickness(ResourceData.GetDouble(23), ResourceData.GetDouble(23), ResourceData.GetDouble(54), ResourceData.GetDouble(23))
            };
            Grid.SetRow(label, ResourceData.GetInt(0));
            Grid.SetColumn(label, ResourceData.GetInt(4));
            grid.Children.Add(label);

            // The third row passes null, so it has no tappable row button. A button that is passed
            // already has its cell placement set by CreateRowButton.
            if (rowButton != null)
            {
                grid.Children.Add(rowButton);
            }

            var checkImage = new CachedImage
            {
                HeightRequest = ResourceData.GetDouble(45),
                WidthRequest = ResourceData.GetDouble(45),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            checkImage.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(ResourceStrings.GetString(22514)));
            Grid.SetRow(checkImage, ResourceData.GetInt(0));
            Grid.SetColumn(checkImage, ResourceData.GetInt(3));

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, toggleCommandPath);
            checkImage.GestureRecognizers.Add(tapGesture);

            // While the bound checked value equals the resource string, the setter swaps the image
            // source. When the value stops matching, the trigger restores the source set above.
            var checkedTrigger = new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding(isCheckedPath),
                Value = ResourceStrings.GetString(22409)
            };
            checkedTrigger.Setters.Add(new Setter
            {
                Property = CachedImage.SourceProperty,
                Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(ResourceStrings.GetString(22505))
            });
            checkImage.Triggers.Add(checkedTrigger);
            grid.Children.Add(checkImage);

            var separator = CreateSeparator();
            Grid.SetRow(separator, ResourceData.GetInt(4));
            Grid.SetColumnSpan(separator, ResourceData.GetInt(6));
            grid.Children.Add(separator);

            return grid;
        }

        private static Button CreateRowButton(SignInJoinType signInJoinType)
        {
            // The button is transparent and spans several columns, so it works as a tap target
            // laid over the row's label area.
            var button = new Button
            {
                BackgroundColor = Color.Transparent,
                BorderRadius = ResourceData.GetInt(0),
                BorderWidth = ResourceData.GetDouble(23)
            };
            Grid.SetRow(button, ResourceData.GetInt(0));
            Grid.SetColumn(button, ResourceData.GetInt(0));
            Grid.SetColumnSpan(button, ResourceData.GetInt(3));
            button.SetBinding(Button.CommandProperty, ResourceStrings.GetString(24406));
            // Both row buttons bind the same command path, so this parameter is what tells their
            // taps apart.
            button.CommandParameter = signInJoinType;
            return button;
        }

        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                HeightRequest = ResourceData.GetDouble(0),
                BackgroundColor = (Color)GetStaticResource(ResourceStrings.GetString(21442))
            };
        }

        /// <summary>
        /// Accepts the XAML grid-length syntax, such as "Auto", "*" or an absolute number.
        /// </summary>
        private static GridLength ParseGridLength(string value)
        {
            return (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(value);
        }

        /// <summary>
        /// Reads the application-wide dictionary, so Application.Current must be set before this
        /// page is constructed.
        /// </summary>
        private static object GetStaticResource(string key)
        {
            return Application.Current.Resources[key];
        }
    }
}
