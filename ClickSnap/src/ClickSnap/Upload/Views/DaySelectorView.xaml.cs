/*
 * A date tile that flips a selected flag and raises SelectionHandler when tapped, ignoring taps
 * that come under 300 ms after the previous one. It binds to itself, so the XAML can read Date,
 * FormattedDate and Selected. HideAnimation records the current height before collapsing, and
 * ShowAnimation and Show use that recorded height, so HideAnimation has to run first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.Upload.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DaySelectorView : ContentView
    {
        /// <summary>
        /// Starts at construction, so a tap within 300 ms of creating the tile is ignored.
        /// </summary>
        protected DateTime selectedTime = DateTime.UtcNow;
        protected DateTime date;
        protected bool selected;
        public event EventHandler SelectionHandler;
        private double originalHeight;

        public string FormattedDate => date.Date == DateTime.Now.Date ? "Today" : date.ToString("MMM dd");

        public DateTime Date
        {
            get => date;
            set
            {
                date = value;
                // FormattedDate is derived from date, so both properties are notified.
                OnPropertyChanged("Date");
                OnPropertyChanged("FormattedDate");
            }
        }

        public bool Selected
        {
            get => selected;
            set
            {
                selected = value;
                OnPropertyChanged("Selected");
            }
        }

        public double OriginalHeight
        {
            get => originalHeight;
            set
            {
                originalHeight = value;
            }
        }

        public DaySelectorView(DateTime date)
        {
            InitializeComponent();

            Date = date;
            BindingContext = this;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnDayTapped;
            GestureRecognizers.Add(tapGestureRecognizer);

            // Clipping keeps the content from drawing outside the view while HeightRequest shrinks
            // toward 0.
            IsClippedToBounds = true;
        }

        public Animation HideAnimation()
        {
            OriginalHeight = Height;
            var animation = new Animation();
            // Both child animations span 0 to 1, so height and opacity fade together.
            animation.Add(0, 1, new Animation(f => HeightRequest = f, Height, 0, Easing.CubicOut));
            animation.Add(0, 1, new Animation(f => Opacity = f, Opacity, 0, Easing.CubicOut));

            return animation;
        }

        public Animation ShowAnimation()
        {
            var animation = new Animation();
            animation.Add(0, 1, new Animation(f => HeightRequest = f, Height, OriginalHeight, Easing.CubicOut));
            animation.Add(0, 1, new Animation(f => Opacity = f, Opacity, 1, Easing.CubicOut));

            return animation;
        }

        public void Show()
        {
            // Restores at once only when the tile is collapsed (height under 1) and a height was
            // recorded.
            if (Math.Abs(Height) < 1)
            {
                if (OriginalHeight > 0)
                {
                    HeightRequest = OriginalHeight;
                    Opacity = 1;
                }
            }
        }

        private void OnDayTapped(object sender, EventArgs e)
        {
            var time = DateTime.UtcNow;
            var diff = time.Subtract(selectedTime);
            if (diff.TotalMilliseconds >= 300)
            {
                Selected = !Selected;
                if (SelectionHandler != null)
                    SelectionHandler(this, EventArgs.Empty);
            }
            // Updated even for ignored taps: taps at 0, 200 and 400 ms toggle only once, because
            // each gap is 200 ms.
            selectedTime = time;
        }
    }
}
