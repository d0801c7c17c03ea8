// Stand-in for the Plugin.Media package (a device part): taking or picking a photo asks the
// device screen for an image file's path (FileRequested) and returns that file; no answer, or
// an empty one, is a cancelled pick.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public class Media
    {
        /// <summary>
        /// Set by the device screen: given what is asked ("take photo" or "pick photo"), answers
        /// an image file's path.
        /// </summary>
        public Func<string, Task<string>> FileRequested { get; set; }

        public bool IsCameraAvailable => true;

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Ask("take photo");

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Ask("pick photo");

        private async Task<MediaFile> Ask(string what)
        {
            var path = FileRequested == null ? null : await FileRequested(what);
            if (string.IsNullOrWhiteSpace(path))
                return null;
            if (!File.Exists(path))
                throw new FileNotFoundException("No image file at this path.", path);
            return new MediaFile(path);
        }
    }

    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }
}
