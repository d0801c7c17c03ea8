/*
 * Pairs a list of help topics with a help version string.
 */
using System.Collections.Generic;

namespace ClickSnap.Help.Models
{
	public class HelpTopicsWrapperModel
	{
		public IList<HelpTopicModel> HelpTopics { get; set; }

		public string HelpVersion { get; set; }
	}
}
