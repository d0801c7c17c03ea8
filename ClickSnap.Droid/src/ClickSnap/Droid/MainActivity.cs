using Android.App;
using Android.Content;
using Android.OS;
using Autofac.Core;
using ClickSnap.Droid.Shared.Autofac.Modules;
using ClickSnap.Droid.Shared.Services;
using ClickSnap.Shared.Common;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ClickSnap.Droid
{
    /// <summary>
    /// The app's launcher activity: sets up Xamarin.Forms, loads the app with the Android services,
    /// and runs each receipt upload the app hands over in the background service.
    /// </summary>
    [Activity(Label = "ClickSnap", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);

            // The upload view model sends the message itself as the sender, with no argument.
            MessagingCenter.Subscribe<ReceiptUploadMessage>(this, MessageNames.ReceiptUpload, OnReceiptUpload);

            LoadApplication(new App(new IModule[] { new ServicesModule() }));
        }

        protected override void OnDestroy()
        {
            MessagingCenter.Unsubscribe<ReceiptUploadMessage>(this, MessageNames.ReceiptUpload);

            base.OnDestroy();
        }

        /// <summary>
        /// Hands the upload to the background service, which runs it and then clears the slot.
        /// </summary>
        private void OnReceiptUpload(ReceiptUploadMessage message)
        {
            BackgroundService.ReceiptUploadTask = message.ReceiptUploadTask;
            StartService(new Intent(this, typeof(BackgroundService)));
        }
    }
}
