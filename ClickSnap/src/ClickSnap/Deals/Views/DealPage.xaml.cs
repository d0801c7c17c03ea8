/*
 * Shows one deal: the constructor wraps the deal in a DealPageViewModel as the binding context,
 * keeps the full retailer list and renders only the retailers named by the deal. A toolbar camera
 * button sends the user to the receipt upload screen through the app's master page. Collapse
 * toggles the retailer table of contents, animating its height and opacity together, and uses two
 * fields shared across calls to remember the expanded height and to block overlapping animations.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using ClickSnap.Shared.Views;
using ClickSnap.Shared.ViewModels;
using ClickSnap.Shared.Fontello;
using ClickSnap.Main.Models;
using ClickSnap.Deals.ViewModels;
using ClickSnap.Deals.Models;

namespace ClickSnap.Deals.Views
{
    public partial class DealPage : BaseSingleContentPage
    {
        private IEnumerable<RetailerModel> _retailers;
        public IEnumerable<RetailerModel> AllRetailers
        {
            get { return _retailers; }
            set { _retailers = value; }
        }
        /// <summary>
        /// Expanded height of retailerTOC, captured on the first Collapse call and reused as the
        /// target height whenever the list is expanded again.
        /// </summary>
        protected double? TOCHeight;
        /// <summary>
        /// True while a toggle animation runs, so taps are ignored until the animation's finished
        /// callback clears it.
        /// </summary>
        protected bool animating = false;

        private DealPageViewModel _localBindingContext
        {
            get { return BindingContext as DealPageViewModel; }
        }

        public DealPage(DealModel deal, IEnumerable<RetailerModel> retailers) : base()
        {
            InitializeComponent();
            BindingContext = new DealPageViewModel(deal);
            // AllRetailers has to be set before LoadRetailers runs, because that method filters
            // this list.
            AllRetailers = retailers;
            LoadRetailers(deal.DealRetailers);
            ToolbarItems.Add(new ToolbarItem("", "Camera", async () => await HandleCamera(), ToolbarItemOrder.Default, 0));
        }

        public void LoadRetailers(string[] filter)
        {
            var wrapper = new WrapLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 46
            };
            // Only retailers whose RetailerId appears in the deal's DealRetailers are
            // shown.
            foreach (var retailer in AllRetailers.Where(r => filter.Contains(r.RetailerId)))
            {
                var label = new Label()
                {
                    Text = retailer.RetailerName,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex(retailer.TextColour),
                };
                wrapper.Children.Add(label);
            }            
            // Assigning replaces any earlier content, so a second call rebuilds the list instead
            // of adding to it.
            retailers.Content = wrapper;
        }

        protected void Collapse(object sender, EventArgs e)
        {
            // Read before any animation changes HeightRequest, so it holds the laid-out height;
            // later calls keep this first value.
            if (!TOCHeight.HasValue)
            {
                TOCHeight = retailerTOC.Height;
            }
            if (animating)
            {
                return;
            }
            animating = true;
            double startHeight = 0;
            double endHeight;
            (int, int) tocOpacity;
            // A height of zero or less counts as collapsed, so the list grows from 0 to the cached
            // height and fades in; otherwise it shrinks from its current height to 0 and fades
            // out. For a 120-unit list, one tap animates 120 to 0 and the next 0 to 120.
            if (retailerTOC.Height <= 0)
            {
                endHeight = TOCHeight.Value;
                collapseTOC.Source = FontelloService.AngleUp;
                tocOpacity = (0, 1);
            }
            else
            {
                startHeight = retailerTOC.Height;
                endHeight = 0;
                collapseTOC.Source = FontelloService.AngleDown;
                tocOpacity = (1, 0);
            }
            Animation animation = new Animation();
            animation.Add(0, 1, new Animation(r => retailerTOC.HeightRequest = r, startHeight, endHeight, Easing.CubicOut));
            animation.Add(0, 1, new Animation(r => retailerTOC.Opacity = r, (double)tocOpacity.Item1, (double)tocOpacity.Item2, Easing.CubicOut));
            // Both child animations cover the full 0 to 1 span, so height and opacity change
            // together over 300 ms, and the finished callback re-enables toggling.
            animation.Commit(retailerTOC, "expand-shadow", 1, 300, Easing.CubicOut, (r, g) => animating = false);
        }

        protected async Task HandleCamera()
        {
            await App.Instance.MasterPage.Navigate(MenuItemType.ReceiptUpload);
        }
    }
}
