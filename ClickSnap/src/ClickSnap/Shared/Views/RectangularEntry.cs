/*
 * A plain Entry subclass with no state or behaviour of its own.
 */
using Xamarin.Forms;

namespace ClickSnap.Shared.Views
{
    public class RectangularEntry : Entry
    {
        public RectangularEntry() { }
    }
}
