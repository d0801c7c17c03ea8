// Stand-in for FFImageLoading.Forms' image source converter: hands on to Xamarin.Forms' own.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        private readonly Xamarin.Forms.ImageSourceConverter _converter = new Xamarin.Forms.ImageSourceConverter();

        public override object ConvertFromInvariantString(string value)
        {
            return _converter.ConvertFromInvariantString(value);
        }
    }
}
