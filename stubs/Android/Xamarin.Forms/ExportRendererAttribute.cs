// Stand-in for Xamarin.Forms.ExportRendererAttribute (from Xamarin.Forms' Android platform): names
// the renderer for a view type; Forms.Init registers every one found in the app's assemblies, and
// the platform creates that renderer for each such view it shows.
using System;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target)
            : base(handler, target)
        {
        }
    }
}
