/*
 * Exposes one error message for an upload error view and notifies bindings whenever it changes.
 */
using ApiServices;
using ClickSnap.Shared.ViewModels;

namespace ClickSnap.Upload.ViewModels
{
    public class UploadErrorViewModel : BaseViewModel
    {
        protected string errorText;
        public string ErrorText 
        { 
            get { return errorText; } 
            set {errorText = value;
                // The property name comes from ResourceStrings, and bindings update only if it
                // equals "ErrorText".
                OnPropertyChanged(ResourceStrings.GetString(23283));
            }
        }

        public UploadErrorViewModel(string error)
        {
            ErrorText = error;
        }
    }
}
