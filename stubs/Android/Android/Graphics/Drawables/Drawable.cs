// Stand-in for Android.Graphics.Drawables.Drawable: a drawable resource as its XML file describes
// it (a shape, a selector, ...), kept with its resource name.
using System.Xml.Linq;

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        internal Drawable(string name, XElement definition)
        {
            Name = name;
            Definition = definition;
        }

        /// <summary>The resource name, e.g. "entrybackground".</summary>
        internal string Name { get; }

        /// <summary>The root element of the resource file, e.g. &lt;shape&gt;.</summary>
        internal XElement Definition { get; }

        public override string ToString() => $"@drawable/{Name} ({Definition.Name.LocalName})";
    }
}
