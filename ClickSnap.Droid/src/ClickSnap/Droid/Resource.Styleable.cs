/*
 * Silences missing-XML-comment warning 1591 around a nested Styleable class that cannot be
 * constructed.
 */
#pragma warning disable 1591

namespace ClickSnap.Droid
{
	public partial class Resource
	{
		public partial class Styleable
		{
			
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
