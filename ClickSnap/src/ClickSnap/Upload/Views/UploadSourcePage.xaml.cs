/*
 * Lets the user collect up to MAX_UPLOAD_COUNT receipt photos from the camera or the photo library
 * into the injected ReceiptUploadModel, and previews them in four fixed image slots. Both capture
 * commands run on the main thread and stop once Count reaches the limit. Each returned file goes
 * to SelectImage, which fills the next free slot, raises Count and appends the file to
 * Model.FilePaths. RemoveImage clears every slot and refills them from the remaining files so the
 * previews stay packed from the first slot, and UploadClicked hands the same Model to
 * UploadProgressPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClickSnap.Deals.ViewModels;
using ClickSnap.Shared;
using ClickSnap.Shared.Api.Models.ClickSnap.StaticContent;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Helpers;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Views;
using ClickSnap.Upload.Models;
using CommonServiceLocator;
using FFImageLoading.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace ClickSnap.Upload.Views
{
    public partial class UploadSourcePage : BaseContentPage
    {
        public const int MAX_UPLOAD_COUNT = 4;

        protected Command cameraCommand;

        /// <summary>
        /// Each command is created on first read and cached, so a binding that reads the property
        /// again gets the same instance.
        /// </summary>
        public Command CameraCommand => cameraCommand ?? (cameraCommand = new Command(async () => await HandleCamera()));

        protected Command libraryCommand;

        public Command LibraryCommand => libraryCommand ?? (libraryCommand = new Command(async () => await HandleLibrary()));

        protected Command openTipsCommand;

        public Command OpenTipsCommand => openTipsCommand ?? (openTipsCommand = new Command(async () => await ShowTermsAndConditionsView()));
		
		protected Command<CachedImage> removeImageCommand;

		/// <summary>
		/// Exposed as the non-generic Command, but the handler receives the command parameter as a
		/// CachedImage; RemoveImage ignores a null one.
		/// </summary>
		public Command RemoveImageCommand => removeImageCommand ?? (removeImageCommand = new Command<CachedImage>(RemoveImage));

        protected ToolbarItem UploadToolbarItem;

        protected int count;

        /// <summary>
        /// Setting Count also raises a change for CountFormatted, since that label is computed from
        /// Count and has no setter of its own.
        /// </summary>
        public int Count {
            get {
                return count;
            }
            set {
                count = value;
                OnPropertyChanged(nameof(Count));
                OnPropertyChanged(nameof(CountFormatted));
            }
        }

        /// <summary>
        /// One photo reads "UPLOAD (1)"; any other count gets a plus sign, so 3 reads "UPLOAD (+3)"
        /// and 0 reads "UPLOAD (+0)".
        /// </summary>
        public string CountFormatted {
            get {
                if (Count == 1) {
                    return string.Format("UPLOAD ({0})", Count);
                } else {
                    return string.Format("UPLOAD (+{0})", Count);
                }
            }
        }

        private readonly IDialogService _dialogs;

        private readonly IApiStaticContentService _staticApi;

        protected ReceiptUploadModel Model;

        public UploadSourcePage(IApiStaticContentService staticApi, IDialogService dialogs, ReceiptUploadModel model) {
            // Both capture paths compress at quality 50, and camera shots are not saved to the
            // device album.
            StoreMediaOptions = new StoreCameraMediaOptions {
                SaveToAlbum = false,
                CompressionQuality = 50
            };
            PickMediaOptions = new PickMediaOptions {
                CompressionQuality = 50
            };
			
            _dialogs = dialogs;
			
			InitializeComponent();
			
			BindingContext = this;
            _staticApi = staticApi;
            Model = model;
            // The model is injected and may carry uploads from an earlier visit; clearing it keeps
            // FilePaths in step with Count, which starts at 0.
            Model.ClearImages();
        }

        protected StoreCameraMediaOptions StoreMediaOptions;

        protected PickMediaOptions PickMediaOptions;

        protected async Task HandleCamera() {
            await Device.InvokeOnMainThreadAsync(async () => {
                // Permissions are checked before the limit, so the prompt can appear even when
                // four photos are already held; a denial ends the command with nothing added.
                if (await CheckCameraPermissions()) {
                    await CrossMedia.Current.Initialize();

                    if (!CrossMedia.Current.IsCameraAvailable || Count >= MAX_UPLOAD_COUNT) {
                        return;
                    }

                    var file = await CrossMedia.Current.TakePhotoAsync(StoreMediaOptions);
                    // A null file adds nothing, so Count and FilePaths stay unchanged.
                    if (file != null) {
                        SelectImage(file);
                    }
                }
            });
        }

        protected async Task HandleLibrary() {
            await Device.InvokeOnMainThreadAsync(async () => {
                await CrossMedia.Current.Initialize();

                // Same limit check as the camera path; without it a fifth pick would be added to
                // FilePaths with no slot to show it.
                if (!CrossMedia.Current.IsPickPhotoSupported || Count >= MAX_UPLOAD_COUNT) {
                    return;
                }

                ServiceLocator.Current.GetInstance<IStatusBarHelper>().ShowStatusBar();

                var file = await CrossMedia.Current.PickPhotoAsync(PickMediaOptions);
                if (file != null) {
                    SelectImage(file);
                }
            });
        }

        private async Task<bool> CheckCameraPermissions() {
            var camStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            if (camStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted) {
                // If either permission is missing, both are requested in one call, and the method
                // returns true only when the answer grants both.
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                camStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }
            return camStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted;
        }

        protected void SelectImage(MediaFile file) {
            if (file == null) {
                return;
            }

            var imageSource = ImageSource.FromStream(() => file.GetStream());
            // The current Count is the index of the first empty slot. With two photos held, index
            // is 2, so the new image goes to image3 and Count becomes 3. An index past 3 fills no
            // slot, but HandleCamera and HandleLibrary stop at MAX_UPLOAD_COUNT before that.
            var index = Count;
            Count = index + 1;
            switch (index) {
                case 0:
                    image1.Source = imageSource;
                    image1View.IsVisible = MAX_UPLOAD_COUNT >= 1;
                    break;
                case 1:
                    image2.Source = imageSource;
                    image2View.IsVisible = MAX_UPLOAD_COUNT >= 2;
                    break;
                case 2:
                    image3.Source = imageSource;
                    image3View.IsVisible = MAX_UPLOAD_COUNT >= 3;
                    break;
                case 3:
                    image4.Source = imageSource;
                    image4View.IsVisible = MAX_UPLOAD_COUNT >= 4;
                    break;
            }

            // FilePaths order must match slot order, since RemoveImage removes by slot index.
            Model.FilePaths.Add(file);
        }

        protected void UploadClicked(object sender, EventArgs args) {
            // With no photos this does nothing; otherwise the progress page's view model receives
            // this same Model instance, including its FilePaths.
            if (Count > 0) {
                var uploadProgressPage = ServiceLocator.Current.GetInstance<UploadProgressPage>();
                uploadProgressPage.ViewModel.Model = Model;
                Navigation.PushAsync(uploadProgressPage);
            }
        }

        protected async Task ShowTermsAndConditionsView() {
            TermsAndConditionsViewModel viewModel = new TermsAndConditionsViewModel(_staticApi, _dialogs, StaticContentTypes.UploadReciptTips);
            // The tips content opens as a modal page without animation.
            await Navigation.PushModalAsync(new TermsAndConditions(viewModel), false);
        }

        protected void RemoveImage(CachedImage image) {
            if (image == null) {
                return;
            }

            if (Model.FilePaths.Count <= 0) {
                return;
            }

            // The three lists are indexed in parallel by slot, and imageSources is a snapshot
            // taken before the slots are cleared, so it still holds the previews to move.
            var cachedImages = new List<CachedImage> { image1, image2, image3, image4 };
            var imageSources = new List<ImageSource> { image1.Source, image2.Source, image3.Source, image4.Source };
            var views = new List<Image> { image1View, image2View, image3View, image4View };

            var i = 0;

            // Every slot is blanked and hidden while the tapped image's slot index is found.
            foreach (var img in cachedImages.Select((cachedImage, index) => new { cachedImage, index })) {
                if (image == img.cachedImage) {
                    i = img.index;
                }

                cachedImages[img.index].Source = null;
                views[img.index].IsVisible = false;
            }

            if (Model.FilePaths.Count > i) {
                Model.FilePaths.RemoveAt(i);
            }

            if (imageSources.Count > i) {
                imageSources.RemoveAt(i);
            }

            // Worked example: with A, B and C held and image2 tapped, i is 1, FilePaths becomes A,
            // C and the snapshot becomes A, C, empty. This loop then puts A back in image1 and C
            // in image2, leaving image3 and image4 hidden.
            foreach (var file in Model.FilePaths.Select((upload, index) => new { upload, index })) {
                cachedImages[file.index].Source = imageSources[file.index];
                views[file.index].IsVisible = true;
            }
            // Count is re-synced from FilePaths rather than decremented, so the label and triggers
            // match whatever was actually removed.
            Count = Model.FilePaths.Count;
        }
    }
}
