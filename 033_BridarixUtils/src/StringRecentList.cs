using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Bridarix.Utils
{
	/// <summary>
	/// A most-recently-used list of strings (recent projects, servers, search texts): the latest
	/// is first, and the list keeps at most MaxItems. XML-serializable for the user settings.
	/// </summary>
	[Serializable]
	public class StringRecentList : RecentList<string>
	{
		/// <summary>
		/// For the XML serializer; the loader sets MaxItems afterwards.
		/// </summary>
		public StringRecentList()
		{
		}

		public StringRecentList(int maxItems)
			: base(maxItems)
		{
		}

		/// <summary>
		/// The texts, most recent first: the list that Items holds.
		/// </summary>
		[XmlIgnore]
		public List<string> Strings
		{
			get { return Items; }
			set { Items = value; }
		}

		/// <summary>
		/// Any text, null too, is kept as an entry.
		/// </summary>
		protected override bool isNullOrEmpty(string item)
		{
			return false;
		}
	}
}
