// Stand-in for the FFImageLoading.Forms package (not served here): CachedImage is a Xamarin.Forms
// Image with the caching and downsampling settings the XAML sets; images are not cached.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public TimeSpan? CacheDuration { get; set; }

        public double DownsampleHeight { get; set; }

        public bool DownsampleToViewSize { get; set; }
    }
}
