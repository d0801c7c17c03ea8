/*
 * Code-behind for a XAML content page whose constructor only builds its layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.Upload.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPage : ContentPage
    {
        public CameraPage ()
        {
            // Creates the XAML-declared elements; any element field is null until this runs.
            InitializeComponent ();
        }
    }
}
