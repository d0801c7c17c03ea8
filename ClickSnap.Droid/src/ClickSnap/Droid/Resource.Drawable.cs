/*
 * Exposes the entry background drawable's resource ID; the private constructor prevents instances.
 */
#pragma warning disable 1591

namespace ClickSnap.Droid
{
	public partial class Resource
	{
		public partial class Drawable
		{
			// Resources/drawable/entrybackground.xml
			public const int EntryBackground = 2130837504;

			private Drawable()
			{
			}
		}
	}
}
#pragma warning restore 1591
