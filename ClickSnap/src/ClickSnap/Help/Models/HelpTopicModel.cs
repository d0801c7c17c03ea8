/*
 * Holds one help topic's fields as strings; Content becomes the topic page's body.
 */
namespace ClickSnap.Help.Models
{
	public class HelpTopicModel
	{
		public string Id { get; set; }

		public string Title { get; set; }

		public string Ordinal { get; set; }

		public string HasChildren { get; set; }

		public string Content { get; set; }
	}
}
