/*
 * Adds the common page properties Title, Subtitle, Icon and IsBusy, plus a settable INavigation,
 * on top of the notifying base view model.
 */
using Xamarin.Forms;

namespace ClickSnap.Shared.ViewModels
{
    public class BasePageViewModel : BaseViewModel
    {
        public const string TitlePropertyName = "Title";
        public const string SubtitlePropertyName = "Subtitle";
        public const string IconPropertyName = "Icon";

        /// <summary>
        /// Title and Subtitle start as empty strings, so bindings get text rather than null; Icon
        /// starts null.
        /// </summary>
        string _title = string.Empty;
        string _subtitle = string.Empty;

        string _icon;
        bool _isBusy;

        public INavigation Navigation { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value, TitlePropertyName);
        }

        public string Subtitle
        {
            get => _subtitle;
            set => SetProperty(ref _subtitle, value, SubtitlePropertyName);
        }

        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value, IconPropertyName);
        }

        public bool IsBusy
        {
            get => _isBusy;
            // Unlike the other properties, IsBusy skips SetProperty, so it raises PropertyChanged
            // on every set, even when the value is unchanged.
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }
    }
}
