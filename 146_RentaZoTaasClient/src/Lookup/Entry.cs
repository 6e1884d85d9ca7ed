/*
 * Parses XML term entries into a three-level tree: an entry holds language sets, each language set
 * holds terms, and every level keeps its own metadata array read by TBXHelper.GetMetadaOfElement.
 * Entry.Parse drives the walk by passing each langSet child to LangSet.Parse, which passes each
 * termGrp descendant to TermInLangset.Parse. The Create factories build the same tree without XML,
 * so entries made that way have an empty Xml string.
 */
using RentaZo.TBInterfaces;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RentaZo.TaasClient.Lookup
{
	// Helper C# classes for parsing "term entries" from lookup results

	public class Entry
	{
		private readonly int? id;
		private readonly Metadata[] entryLevelMetadata;
		private readonly LangSet[] langSets;
		private readonly string xml;

		public int? Id
		{
			get
			{
				return id;
			}
		}

		public string Xml
		{
			get
			{
				return xml;
			}
		}

		public LangSet[] LangSets
		{
			get
			{
				return langSets;
			}
		}

		private Entry(int? id, Metadata[] entryLevelMetadata, LangSet[] langSets, string xml)
		{
			this.id = id;
			this.entryLevelMetadata = entryLevelMetadata;
			this.langSets = langSets;
			// Entries built by Create pass null here, so Xml returns an empty string rather than
			// null.
			this.xml = xml ?? string.Empty;
		}

		public List<Metadata> GetMetadataList()
		{
			// Metadata is null when Create was given null, so callers get an empty list instead;
			// ToList builds a new list on each call, so adding to or removing from it leaves the
			// entry unchanged.
			if (entryLevelMetadata == null)
				return new List<Metadata>();

			return entryLevelMetadata.ToList();
		}

		public static Entry Parse(string termEntry)
		{
			return Parse(XElement.Parse(termEntry));
		}

		public static Entry Parse(XElement termEntry)
		{
			// Id is nullable only for Create: here a missing id attribute throws
			// NullReferenceException and non-numeric text throws FormatException.
			int id = int.Parse(termEntry.Attribute("id").Value);

			Metadata[] metadata = TBXHelper.GetMetadaOfElement(termEntry);
			LangSet[] langSets = termEntry.Elements("langSet").Select(LangSet.Parse).ToArray();

			// The whole element is serialized so Xml returns the entry as it was parsed.
			return new Entry(id, metadata, langSets, termEntry.ToString());
		}

		public static Entry Create(LangSet[] langSets, Metadata[] entryLevelMetadata, int? id = null)
		{
			return new Entry(id, entryLevelMetadata, langSets, null);
		}
	}

	public class LangSet
	{
		private readonly string language;
		private readonly Metadata[] languageLevelMetadata;
		private readonly TermInLangset[] terms;

		public string Language
		{
			get
			{
				return language;
			}
		}

		public List<Metadata> GetMetadataList()
		{
			if (languageLevelMetadata == null)
				return new List<Metadata>();

			return languageLevelMetadata.ToList();
		}

		public TermInLangset[] Terms
		{
			get
			{
				return terms;
			}
		}

		private LangSet(string language, Metadata[] languageLevelMetadata, TermInLangset[] terms)
		{
			this.language = language;
			this.languageLevelMetadata = languageLevelMetadata;
			this.terms = terms;
		}

		public static LangSet Parse(XElement langSet)
		{
			if (langSet == null)
				throw new System.ArgumentNullException("langSet");

			Metadata[] languageLevelMetadata = TBXHelper.GetMetadaOfElement(langSet);

			var xml = (XNamespace)"http://www.w3.org/XML/1998/namespace";
			// The xml:lang attribute in the XML namespace is tried first, then an unprefixed lang;
			// if neither is present, reading Value throws.
			string language = (langSet.Attribute(xml + "lang") ?? langSet.Attribute("lang")).Value;

			// Descendants rather than Elements, so termGrp elements nested at any depth under the
			// langSet are collected.
			TermInLangset[] terms = langSet.Descendants("termGrp").Select(TermInLangset.Parse).ToArray();

			return new LangSet(language, languageLevelMetadata, terms);
		}

		public static LangSet Create(string language, Metadata[] languageLevelMetadata, params TermInLangset[] terms)
		{
			return new LangSet(language, languageLevelMetadata, terms);
		}
	}

	public class TermInLangset
	{
		private readonly string term;
		private readonly Metadata[] termLevelMetadata;

		/// <summary>
		/// TermText field of this Term.
		/// </summary>
		public string Term
		{
			get
			{
				return term;
			}
		}

		public List<Metadata> GetMetadataList()
		{
			if (termLevelMetadata == null)
				return new List<Metadata>();

			return termLevelMetadata.ToList();
		}

		private TermInLangset(string term, Metadata[] termLevelMetadata)
		{
			this.term = term;
			this.termLevelMetadata = termLevelMetadata;
		}

		public static TermInLangset Parse(XElement termGrp)
		{
			if (termGrp == null)
				throw new System.ArgumentNullException("termGrp");

			Metadata[] termLevelMetadata = TBXHelper.GetMetadaOfElement(termGrp);

			// A termGrp without a term child throws here; Value joins the text of all of the
			// term's descendants.
			return new TermInLangset(termGrp.Element("term").Value, termLevelMetadata);
		}

		public static TermInLangset Create(string term, params Metadata[] termLevelMetadata)
		{
			return new TermInLangset(term, termLevelMetadata);
		}
	}
}
