using System;
using System.Collections.Generic;

namespace Bridarix.Utils
{
	/// <summary>
	/// A most-recently-used list of strings (recent projects, servers, search texts): the latest
	/// is first, and the list keeps at most MaxItems. XML-serializable for the user settings.
	/// </summary>
	[Serializable]
	public class StringRecentList
	{
		private List<string> strings = new List<string>();
		private int maxItems;

		/// <summary>
		/// For the XML serializer; the loader sets MaxItems afterwards.
		/// </summary>
		public StringRecentList()
			: this(10)
		{
		}

		public StringRecentList(int maxItems)
		{
			this.maxItems = maxItems;
		}

		public List<string> Strings
		{
			get { return strings; }
			set { strings = value ?? new List<string>(); }
		}

		/// <summary>
		/// Lowering it drops the oldest entries above the limit.
		/// </summary>
		public int MaxItems
		{
			get { return maxItems; }
			set
			{
				maxItems = value;
				trim();
			}
		}

		public int Count
		{
			get { return strings.Count; }
		}

		/// <summary>
		/// Makes the text the most recent one: it moves (or is added) to the front.
		/// </summary>
		public void AddAndSetLast(string text)
		{
			strings.Remove(text);
			strings.Insert(0, text);
			trim();
		}

		public bool Remove(string text)
		{
			return strings.Remove(text);
		}

		private void trim()
		{
			if (maxItems >= 0 && strings.Count > maxItems)
				strings.RemoveRange(maxItems, strings.Count - maxItems);
		}
	}
}
