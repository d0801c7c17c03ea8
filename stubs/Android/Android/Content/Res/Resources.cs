// Stand-in for Android.Content.Res.Resources: the app's resources. An id is looked up by value in
// the app's Resource classes (Resource.Drawable.EntryBackground names the drawable
// "entrybackground"), and the resource is read from the file of that name installed with the app
// (Resources/drawable/entrybackground.xml beside the app).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics.Drawables;

namespace Android.Content.Res
{
    public class Resources
    {
        private readonly Assembly _app;

        internal Resources(Assembly app)
        {
            _app = app;
        }

        public Drawable GetDrawable(int id, Theme theme)
        {
            var name = FindName("Drawable", id);
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable");
            var file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                : null;
            if (file == null)
                throw new NotFoundException($"Drawable resource {name} (0x{id:x8}) is not installed with the app.");

            return new Drawable(name.ToLowerInvariant(), XDocument.Load(file).Root);
        }

        /// <summary>
        /// The name of the resource of this kind (Resource.Drawable, ...) whose id is given.
        /// </summary>
        private string FindName(string kind, int id)
        {
            var field = _app.GetTypes()
                .Where(t => t.Name == "Resource" && !t.IsNested)
                .Select(t => t.GetNestedType(kind))
                .Where(t => t != null)
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetRawConstantValue() == id);
            if (field == null)
                throw new NotFoundException($"Resource ID #0x{id:x8}");
            return field.Name;
        }

        public class Theme
        {
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message)
                : base(message)
            {
            }
        }
    }
}
