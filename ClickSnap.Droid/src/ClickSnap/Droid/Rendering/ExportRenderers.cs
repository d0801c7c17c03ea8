using ClickSnap.Droid.Rendering;
using ClickSnap.Shared.Views;
using Xamarin.Forms;

// Rectangular entries are drawn by the app's own entry renderer.
[assembly: ExportRenderer(typeof(RectangularEntry), typeof(CustomEntryRenderer))]
