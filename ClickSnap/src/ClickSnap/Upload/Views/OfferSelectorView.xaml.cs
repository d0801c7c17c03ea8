/*
 * Shows one deal as a tappable offer. Each tap toggles Selected and raises SelectionHandler. The
 * first tap also builds a row of numbered quantity labels; their size is computed from the view's
 * width at that moment. Numbers up to the deal's MaxReceiptRedemptions can be tapped. Tapping one
 * clears the highlight on the other enabled labels, highlights the tapped one and stores its
 * number in SelectedQuantity.
 */
using Xamarin.Forms;
using ClickSnap.Deals.Models;
using System;

namespace ClickSnap.Upload.Views
{
    public partial class OfferSelectorView : ContentView
    {
		public event EventHandler SelectionHandler;

        /// <summary>
        /// Labels that share the view's width. It is also the minimum label count: with
        /// MaxReceiptRedemptions 3 there are still 7 labels, 4 of them disabled.
        /// </summary>
        public const int QuantityPageSize = 7;

        protected DealModel deal;

        protected bool selected;
        protected bool quantityInitialized;
        protected int quantity;

        private double originalHeight;

        public bool Selected
        {
            set
            {
                selected = value;
                OnPropertyChanged("Selected");
            }
            get { return selected; }
        }

        public DealModel Deal
        {
            set
            {
                deal = value;
                OnPropertyChanged("Deal");
            }
            get { return deal; }
        }

		public int SelectedQuantity
        {
            set
            {
                quantity = value;
                OnPropertyChanged("SelectedQuantity");
            }
            get { return quantity; }
        }

        public double OriginalHeight
        {
            set { originalHeight = value; }
            get { return originalHeight; }
        }

        public OfferSelectorView(DealModel deal)
		{
            // Starts at 1 to match label "1", which InitializeQuantity highlights without setting
            // the quantity.
            quantity = 1;

			InitializeComponent();

			Deal = deal;

            var tap = new TapGestureRecognizer();
            tap.Tapped += TapOffer;

			GestureRecognizers.Add(tap);
			// Bindings resolve against this view's own properties, which raise change
			// notifications when set.
			BindingContext = this;
			IsClippedToBounds = true;
		}

        protected void InitializeQuantity()
        {
            if (quantityInitialized)
                return;

			// Compute the width of each Label
            var width = this.Width / QuantityPageSize - 1;
            var labelCount = QuantityPageSize;

            if (deal.MaxReceiptRedemptions > labelCount)
            {
                labelCount = deal.MaxReceiptRedemptions;
            }

            for (var i = 0; i < labelCount; i++)
            {
                var label = new Label();
                label.Resources = new ResourceDictionary();
                // HighlightQuantity reads this number back and casts it to int to get the selected
                // quantity.
                label.Resources.Add("value", i + 1);
                
                // Setup the Label
                label.HorizontalTextAlignment = TextAlignment.Center;
                label.VerticalTextAlignment = TextAlignment.Center;
                label.WidthRequest = width;
                label.HeightRequest = width;
                label.Text = string.Format("{0}", i + 1);
                label.TextColor = Color.FromHex("#cb3535");
                label.FontSize = 16;
                label.FontAttributes = FontAttributes.Bold;

				// Numbers above MaxReceiptRedemptions stay visible but disabled and grey, with no tap
				// handler, so they can never become the selected quantity.
				if (i > deal.MaxReceiptRedemptions - 1)
				{
					label.IsEnabled = false;
					label.TextColor = Color.FromHex("#444444");
				}
				else
				{
					var tap = new TapGestureRecognizer();
					tap.Tapped += QuantityTapped;

					label.GestureRecognizers.Add(tap);
				}

                // The return value is ignored here because quantity is already 1.
                if (i == 0)
                    HighlightQuantity(label);
                
				// Setup the Grey border
				var greyBorder = new BoxView();
				greyBorder.HeightRequest = width;
				greyBorder.BackgroundColor = Color.FromHex("#444444");
                greyBorder.WidthRequest = 1;

				QuantityStackLayout.Children.Add(label);
				QuantityStackLayout.Children.Add(greyBorder);
            }

			quantityInitialized = true;
        }

        protected void QuantityTapped(object sender, EventArgs e)
        {
            foreach (var child in QuantityStackLayout.Children)
            {
                if (child is Label label)
                {
                    // Disabled labels are skipped so they keep their grey colour.
                    if (!label.IsEnabled) continue;

                    label.TextColor = Color.FromHex("#cb3535");
                    label.BackgroundColor = Color.Transparent;
                    
                }
            }

            SelectedQuantity = HighlightQuantity(sender as Label);
        }

        protected int HighlightQuantity(Label label)
        {
            // A sender that is not a Label leads to a SelectedQuantity of 0.
            if (label == null) return 0;

            label.BackgroundColor = Color.FromHex("#4c991d");
			label.TextColor = Color.White;
            return (int) label.Resources["value"];
        }

        private void TapOffer(object sender, EventArgs e)
        {
            // The row is built on the first tap whichever way selection flips. Later taps never
            // rebuild it, so label sizes stay fixed from that first tap.
            Selected = !Selected;

            InitializeQuantity();

            // Subscribers run after Selected has changed and the quantity row exists.
            if (SelectionHandler != null)
                SelectionHandler(this, EventArgs.Empty);
        }
    }
}
