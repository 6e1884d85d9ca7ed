using System;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.SegmentationRules.Legacy
{
	/// <summary>
	/// Holds rules for segmenting texts into sentences during preprocessing/manual segmentation of a translation document
	/// </summary>
	[Serializable]
	public class SegmentationRuleCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// To access a SegmentationRule
		/// </summary>
		public SegmentationRule this [int index]
		{
			get{ return (SegmentationRule)List[index]; }
			set{ List[index]=value; }
		}

		/// <summary>
		/// Adds a SegmentationRule object to the collection
		/// </summary>
		/// <param name="value">The SegmentationRule to add</param>
		/// <returns>The index position of the new item</returns>
		public int Add(SegmentationRule value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Returns the index position of a SegmentationRule
		/// </summary>
		/// <param name="value">The SegmentationRule to look for</param>
		/// <returns>Index of the matching SegmentationRule
		/// </returns>
		public int IndexOf(SegmentationRule value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts a SegmentationRule to the specified index
		/// </summary>
		/// <param name="index">The index of the List at which to insert the item</param>
		/// <param name="value">The SegmentationRule to insert</param>
		public void Insert(int index, SegmentationRule value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes a SegmentationRule from the collection
		/// </summary>
		/// <param name="value">The SegmentationRule to remove</param>
		public void Remove(SegmentationRule value)
		{
			List.Remove(value);
		}
		/// <summary>
		/// Does a SegmentationRule collection contain a given SegmentationRule
		/// </summary>
		/// <param name="value">The SegmentationRule to verify for presence in the collection</param>
		/// <returns>True if found, False otherwise</returns>
		public bool Contains(SegmentationRule value)
		{
			// Compares by reference, not by value, so an equal but distinct rule is not found.
			foreach(SegmentationRule sr in List)
			{
				if(sr==value)
				{
					return(true);
				}
			}
			return(false);
		}

		/// <summary>
		/// Override called before an item is inserted into the collection
		/// </summary>
		protected override void OnInsert(int index, Object value) 
		{
			// Requires the exact type, so subclasses of SegmentationRule are rejected as well; a
			// null value throws before the check.
			if(value.GetType()!= typeof(SegmentationRule))
			{
				throw new ArgumentException("value must be of type SegmentationRule.", "value");
			}
		}

		/// <summary>
		/// Override called before an item is removed from the collection
		/// </summary>
		protected override void OnRemove(int index, Object value) 
		{
			if(value.GetType()!= typeof(SegmentationRule))
			{
				throw new ArgumentException("value must be of type SegmentationRule.", "value");
			}
		}

		protected override void OnSet(int index, Object oldValue, Object newValue) 
		{
			if(newValue.GetType()!= typeof(SegmentationRule))
			{
				throw new ArgumentException("value must be of type SegmentationRule.", "newValue");
			}
		}

		/// <summary>
		/// Override called to validate an item of the collection
		/// </summary>
		protected override void OnValidate(Object value)
		{
			if(value.GetType()!= typeof(SegmentationRule))
			{
				throw new ArgumentException("value must be of type SegmentationRule.", "value");
			}
		}
	}

	/// <summary>
	/// Defines a rule for segmenting text in the translation process-to find
	/// named entities within sentences
	/// </summary>
	[Serializable]
	public class SegmentationRule
	{
		/// <summary>
		/// Backs the Dummy property only; the field carries no rule data.
		/// </summary>
		string dummy = null;
		private const string DivisionPattern = "#!#";

		/// <summary>
		/// Constructor
		/// </summary>
		public SegmentationRule()
		{
		}

		/// <summary>
		/// Dummy field, only for use in DataGrid in conjunction with ListSegm.CurrentItem
		/// </summary>
		public string Dummy
		{
			get{ return dummy; }
			set{ dummy=value; }
		}

		/// <summary>
		/// Verifies if a string has the syntax of this class
		/// </summary>
		/// <param name="input">String to be tested</param>
		/// <returns>TRUE if the string has syntax of this class</returns>
		internal static bool IsValidExpression(string input)
		{
			// A rule string is recognised only by the "#!#" marker that splits the text before the
			// break point from the text after it.
			return (input.Contains(DivisionPattern));
		}
	}

	/// <summary>
	/// Class which contains the segmentation rule settings (segmentation regexes),
	/// for the overall segmentation and save/retrieve options
	/// </summary>
	[Serializable]
	public class SegmentationRulesData : RentaZo.Common.IDataWithTimestamp
	{
		/// <summary>
		/// Each entry here is a container named by a break pattern, whose items are the exception
		/// patterns where that break must not happen.
		/// </summary>
		ListContainer sentenceMatchPatterns = null;
		ListContainer segmentationRegexExtensionNames = null;

		[System.Runtime.Serialization.OptionalField]
		public bool CaseSensitiveAbbr = true;

		[System.Runtime.Serialization.OptionalField]
		public string SampleText = "";

		/// <summary>
		/// Language-neutral rules: break after an end mark followed by whitespace and a capital
		/// letter, or followed by whitespace and a digit, with no exceptions.
		/// </summary>
		public static SegmentationRulesData CreateDefault()
		{
			ListContainer container;
			SegmentationRulesData ret;

			ret = new SegmentationRulesData();
			ret.sentenceMatchPatterns = new ListContainer();

			container = new ListContainer();
			// "#end#" and "#cap#" are placeholders filled from the extension lists below, so the
			// names here must match those container names exactly.
			container.Name = @"#end##!#[\s]+#cap#";
			ret.sentenceMatchPatterns.Add(container, container.Name);

			container = new ListContainer();
			container.Name = @"#end##!#[\s]+[\d]";
			ret.sentenceMatchPatterns.Add(container, container.Name);

			ret.segmentationRegexExtensionNames = new ListContainer();

			container = new ListContainer();
			container.Name = @"#cap#";
			// Alternatives are joined by "|" inside one item, so each placeholder expands to a
			// single alternation.
			container.Add(@"A|B|C|D|E|F|G|H|I|J|K|L|M|N|O|P|Q|R|S|T|U|V|W|X|Y|Z");
			ret.segmentationRegexExtensionNames.Add(container, container.Name);

			container = new ListContainer();
			container.Name = @"#end#";
			container.Add(".|?|!|:");
			ret.segmentationRegexExtensionNames.Add(container, container.Name);

			return ret;
		}

		/// <summary>
		/// Returns built-in rules for "cze", "eng" and "hun" only; any other language code yields
		/// null, so callers must handle a missing rule set.
		/// </summary>
		public static SegmentationRulesData CreateLang(Bridarix.Utils.Language language)
		{
			ListContainer container;
			SegmentationRulesData ret;

			ret = new SegmentationRulesData();
			ret.sentenceMatchPatterns = new ListContainer();

			if (language.LangCode == "cze")
			{
				container = new ListContainer();
				container.Name = @"#end##!#[\s]+#cap#";
				// Exception patterns listed under a break pattern stop a split after
				// abbreviations; for example "odst. 3" stays one sentence because "odst\."
				// precedes the marker and whitespace plus digit follow it.
				container.Add(@"[\s]č\.#!#[\s]+[\d]");
				container.Add(@"[\s]p\.#!#[\s]+#cap#");
				container.Add(@"[\s]r\.#!#[\s]+[\d]");
				container.Add(@"[\s]ř\.#!#[\s]+[\d]");
				container.Add(@"[\s]sl\.#!#[\s]+#cap#");
				container.Add(@"Dr\.#!#[\s]+#cap#");
				container.Add(@"Ing\.#!#[\s]+#cap#");
				container.Add(@"JUDr\.#!#[\s]+#cap#");
				container.Add(@"kap\.#!#[\s]+[\d]");
				container.Add(@"Mgr\.#!#[\s]+#cap#");
				container.Add(@"MUDr\.#!#[\s]+#cap#");
				container.Add(@"např\.#!#[\s]+[\d]");
				container.Add(@"odst\.#!#[\s]+[\d]");
				container.Add(@"par\.#!#[\s]+[\d]");
				container.Add(@"Prof\.#!#[\s]+#cap#");
				ret.sentenceMatchPatterns.Add(container, container.Name);

				container = new ListContainer();
				container.Name = @"#end##!#[\s]+[\d]";
				// The digit break pattern carries its own exception list, so an abbreviation that
				// precedes numbers must be listed under both patterns when it applies to both.
				container.Add(@"[\s]č\.#!#[\s]+[\d]");
				container.Add(@"[\s]r\.#!#[\s]+[\d]");
				container.Add(@"[\s]ř\.#!#[\s]+[\d]");
				container.Add(@"kap\.#!#[\s]+[\d]");
				container.Add(@"např\.#!#[\s]+[\d]");
				container.Add(@"odst\.#!#[\s]+[\d]");
				container.Add(@"par\.#!#[\s]+[\d]");
				ret.sentenceMatchPatterns.Add(container, container.Name);

				ret.segmentationRegexExtensionNames = new ListContainer();

				container = new ListContainer();
				container.Name = @"#cap#";
				// The capital-letter set is per language and includes accented capitals so a
				// sentence beginning with one still triggers a break.
				container.Add(@"A|Á|B|C|Č|D|Ď|E|F|G|H|I|Í|J|K|L|M|N|Ň|O|P|Q|R|S|Š|T|Ť|U|Ú|Ů|Ü|V|W|X|Y|Ý|Z|Ž");
				ret.segmentationRegexExtensionNames.Add(container, container.Name);

				container = new ListContainer();
				container.Name = @"#end#";
				container.Add(".|?|!|:");
				ret.segmentationRegexExtensionNames.Add(container, container.Name);

				return ret;
			}

			if (language.LangCode == "eng")
			{
				container = new ListContainer();
				container.Name = @"#end##!#[\s]+#cap#";
				container.Add(@"[cC]f\.#!#[\s]+#cap#");
				container.Add(@"Sen\.#!#[\s]+#cap#");
				container.Add(@"[\s][aA]rt\.#!#[\s]+#cap#");
				container.Add(@"[aA]sst\.#!#[\s]+#cap#");
				// Unlike the other entries this one allows zero whitespace and checks only for a
				// following "B" rather than any capital.
				container.Add(@"P\.[\s]*O\.#!#[\s]*B");
				container.Add(@"Rev\.#!#[\s]+#cap#");
				ret.sentenceMatchPatterns.Add(container, container.Name);

				container = new ListContainer();
				container.Name = @"#end##!#[\s]+[\d]";
				// A digit, a dot, whitespace and another digit are kept together, so numbered
				// forms such as "3. 5" are not split.
				container.Add(@"[\d]\.#!#[\s]+[\d]");
				container.Add(@"[\s][aA]rt\.#!#[\s]+[\d]");
				container.Add(@"[iI]ncl\.#!#[\s]+[\d]");
				container.Add(@"[\s][nN]o\.#!#[\s]+[\d]");
				container.Add(@"[\s]p\.#!#[\s]+[\d]");
				container.Add(@"[tT]el\.[\:]?#!#[\s]+[\d]");
				ret.sentenceMatchPatterns.Add(container, container.Name);

				ret.segmentationRegexExtensionNames = new ListContainer();

				container = new ListContainer();
				container.Name = @"#cap#";
				container.Add(@"A|À|B|C|Ç|D|Õ|E|F|G|H|I|Ì|J|K|L|M|N|Ñ|O|P|Q|R|S|ß|T|Þ|U|Ü|Ú|V|W|X|Y|Z|¯");
				ret.segmentationRegexExtensionNames.Add(container, container.Name);

				container = new ListContainer();
				container.Name = @"#end#";
				container.Add(".|?|!|:");
				ret.segmentationRegexExtensionNames.Add(container, container.Name);

				return ret;
			}

			if (language.LangCode == "hun")
			{
				container = new ListContainer();
				container.Name = @"#end##!#[\s]+#cap#";
				container.Add(@"[dD]r\.#!#[\s]+#cap#");
				container.Add(@"[kK]b\.#!#[\s]+#cap#");
				container.Add(@"[pP]l\.#!#[\s]+#cap#");
				container.Add(@"[pP]rof\.#!#[\s]+#cap#");
				container.Add(@"[vV]ö\.#!#[\s]+#cap#");
				ret.sentenceMatchPatterns.Add(container, container.Name);

				container = new ListContainer();
				container.Name = @"#end##!#[\s]+[\d]";
				container.Add(@"[\d]\.#!#[\s]+[\d]");
				container.Add(@"[cC]a\.#!#[\s]+[\d]");
				container.Add(@"[kK]b\.#!#[\s]+[\d]");
				container.Add(@"[pP]l\.#!#[\s]+[\d]");
				container.Add(@"[dD]e\.#!#[\s]+[\d]");
				container.Add(@"[dD]u\.#!#[\s]+[\d]");
				container.Add(@"[jJ]an\.#!#[\s]+[\d]");
				container.Add(@"[fF]eb\.#!#[\s]+[\d]");
				// Month abbreviations followed by a number are kept together, so a day number
				// after the month does not start a new sentence.
				container.Add(@"[mM]árc\.#!#[\s]+[\d]");
				container.Add(@"[áÁ]pr\.#!#[\s]+[\d]");
				container.Add(@"[mM]áj\.#!#[\s]+[\d]");
				container.Add(@"[jJ]ún\.#!#[\s]+[\d]");
				container.Add(@"[jJ]úl\.#!#[\s]+[\d]");
				container.Add(@"[aA]ug\.#!#[\s]+[\d]");
				container.Add(@"[sS]zept\.#!#[\s]+[\d]");
				container.Add(@"[oO]kt\.#!#[\s]+[\d]");
				container.Add(@"[nN]ov\.#!#[\s]+[\d]");
				container.Add(@"[dD]ec\.#!#[\s]+[\d]");
				ret.sentenceMatchPatterns.Add(container, container.Name);

				ret.segmentationRegexExtensionNames = new ListContainer();

				container = new ListContainer();
				container.Name = @"#cap#";
				container.Add(@"A|Á|B|C|D|E|É|F|G|H|I|Í|J|K|L|M|N|O|Ó|Ö|Ő|P|Q|R|S|T|U|Ú|Ü|Ű|V|W|X|Y|Z");
				ret.segmentationRegexExtensionNames.Add(container, container.Name);

				container = new ListContainer();
				container.Name = @"#end#";
				container.Add(".|?|!|:");
				ret.segmentationRegexExtensionNames.Add(container, container.Name);

				return ret;
			}

			return null;
		}

		public ListContainer SentenceMatchPatterns
		{
			get { return sentenceMatchPatterns; }
			set { sentenceMatchPatterns = value; }
		}

		public ListContainer RegexExtensionNames
		{
			get { return segmentationRegexExtensionNames; }
			set { segmentationRegexExtensionNames = value; }
		}

		#region IDataWithTimestamp Members
		public DateTime Timestamp { get; set; }

		/// <summary>
		/// The object itself is returned as its own timestamped data.
		/// </summary>
		public object Data
		{
			get { return this; }
		}
		#endregion
	}
}
