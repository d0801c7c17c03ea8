/*
 * Retailer tile that toggles its selected state when tapped and raises SelectionHandler after each
 * accepted toggle. Taps less than 500 ms after the previous tap, or after construction, are
 * ignored. It binds to itself so the XAML can read Model and Selected. HideAnimation records the
 * height that ShowAnimation restores, so HideAnimation must run first.
 */
using System;
using System.ComponentModel;
using ClickSnap.Deals.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.Upload.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class RetailerSelectorView : ContentView, INotifyPropertyChanged
	{
        /// <summary>
        /// Set at construction and updated on every tap, including ignored ones, so a steady run of
        /// rapid taps stays ignored.
        /// </summary>
        protected DateTime selectedTime;

        protected RetailerModel model;

        protected bool selected;

        public bool Selected
        {
            get => selected;
            set
            {
                selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        public RetailerModel Model
        {
            get => model;
            set
            {
                model = value;
                OnPropertyChanged(nameof(Model));
            }
        }

        private double originalHeight;

        public double OriginalHeight
        {
            get => originalHeight;
            set => originalHeight = value;
        }

        public event EventHandler SelectionHandler;

		public RetailerSelectorView (RetailerModel model)
		{
		    selectedTime = DateTime.UtcNow;
			InitializeComponent ();
		    var gestureRecognizer = new TapGestureRecognizer();
		    gestureRecognizer.Tapped += (sender, args) =>
		    {
		        var now = DateTime.UtcNow;

		        var diff = now.Subtract(selectedTime);
		        // Example: taps at 600, 900 and 1300 ms after construction give diffs of 600, 300
		        // and 400, so only the first toggles.
		        if (diff.TotalMilliseconds >= 500)
		        {
		            Selected = !Selected;
		            SelectionHandler?.Invoke(this, EventArgs.Empty);
		        }

		        selectedTime = now;
            };
		    GestureRecognizers.Add(gestureRecognizer);
		    Model = model;
		    IsClippedToBounds = true;
		    BindingContext = this;
		}

        public Animation HideAnimation()
        {
            // Until this runs, OriginalHeight is 0, so ShowAnimation would animate the height to
            // zero.
            OriginalHeight = Height;
		    var anim = new Animation();
		    anim.Add(0, 1, new Animation(height => HeightRequest = height, Height, 0, Easing.CubicOut));
		    // Opacity fades out over the first 23% of the run, while the height shrinks over the
		    // whole run.
		    anim.Add(0,0.23, new Animation(opacity => Opacity = opacity, Opacity, 0, Easing.CubicOut));
		    return anim;
        }


	    public Animation ShowAnimation()
	    {
		    var anim = new Animation();
		    anim.Add(0, 1, new Animation(height => HeightRequest = height, Height, OriginalHeight, Easing.CubicOut));
		    anim.Add(0, 0.23, new Animation(opacity => Opacity = opacity, Opacity, 1, Easing.CubicOut));
		    return anim;
	    }
	}
}
