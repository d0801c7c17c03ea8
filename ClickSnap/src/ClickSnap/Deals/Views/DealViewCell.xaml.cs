using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;

using ClickSnap.Deals.Models;

using ApiServices;
namespace ClickSnap.Deals.Views
{	
	public partial class DealViewCell : ViewCell
	{

		public DealViewCell ()
		{
        this.InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			// Clears the old picture first so a reused row never shows the previous deal's image
			// while the new one loads.
			DealImage.Source = null;

			var deal = BindingContext as DealModel;
			// A non-deal context leaves the image empty; the child bindings still follow it.
			if (deal == null)
			{
				base.OnBindingContextChanged();
				return;
			}

			DealImage.Source = (ImageSource)deal.ImageUrl;

			base.OnBindingContextChanged();
		}
	}
}
