/*
 * Turns term-bank XML into in-memory objects: lists of search results, full term entries, and
 * where matched terms occur in a source segment. ParseResult reads the attributes of each
 * result_item into a ResultItem. ParseEntry walks the termEntry, langSet and termGrp levels,
 * collecting typed descrip metadata, term text and notes. ParseAnalyzedSegment splits each term
 * element into words through the environment and slides that word sequence over the source
 * segment's words. It also reuses ParseResult on each term node to attach its result items.
 */
using System.Collections.Generic;
using System.Xml;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.TBInterfaces;

namespace RentaZo.EuroTermBank
{
	public class TBXParser
	{
		#region Public Methods

		public static List<ResultItem> ParseResult(string result)
		{
			var xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(result);
			return ParseResult(xmlDoc);
		}

		public static List<ResultItem> ParseResult(XmlNode Result)
		{
			var lst = new List<ResultItem>();

			// The path is relative to Result, so the node passed in must be the parent of a
			// results element; for a loaded document, the root element must be results.
			XmlNodeList lNodeList = Result.SelectNodes("results/result_item");
			foreach (XmlNode lNode1 in lNodeList)
			{
				var resultItem = new ResultItem();
				try
				{
					resultItem.ID = int.Parse(lNode1.Attributes["id"].Value);
					resultItem.SourceTerm = lNode1.Attributes["entry_title"].Value;
					resultItem.Rank = int.Parse(lNode1.Attributes["rank"].Value);
					resultItem.SubjectIDs = new List<string>();
					var subjIDs = lNode1.Attributes["subject_ids"].Value;
					// Example: "#12; #34;" splits into "#12", " #34" and "", and trimming spaces
					// and '#' gives "12", "34" and "". The empty piece is dropped.
					string[] subjIDs2 = subjIDs.Split(new[] { ';' });
					foreach (string id in subjIDs2)
					{
						string x = id.Trim(new[] { ' ', '#' });
						if (x != "")
							resultItem.SubjectIDs.Add(x);
					}
				}
				catch (System.FormatException) { continue; }
				catch (System.OverflowException) { continue; }
				// An id or rank that is not a valid int throws FormatException or
				// OverflowException, which skips the item entirely, so it never reaches this Add.
				lst.Add(resultItem);
			}
			return lst;
		}

		internal static Entry ParseEntry(string entry, string[] langs)
		{
			var retv = new Entry();
			retv.XML = entry;
			var doc = new XmlDocument();

			try
			{
				doc.LoadXml(entry);
			}
			catch (XmlException)
			{
				// Malformed XML yields null rather than an exception, so callers must check the
				// return value.
				return null;
			}

			//================ PARSE ENTRYMETAS ================
			XmlNodeList entryMetaList = doc.SelectNodes("termEntry/descrip | termEntry/descripGrp/descrip");
			// Entry-level metadata comes from descrip elements directly under termEntry or inside
			// its descripGrp; descrip elements without a type attribute are ignored.
			foreach (XmlNode entryMetaNode in entryMetaList)
			{
				var meta = new Metadata();
				if (entryMetaNode.Attributes["type"] != null)
				{
					meta.Name = entryMetaNode.Attributes["type"].Value;
					meta.Value = entryMetaNode.InnerText;
					retv.EntryMetas.Add(meta);
				}
			}

			//================ PARSE LANGUAGE SECTIONS ================
			XmlNodeList langSetNodes = doc.SelectNodes("termEntry/langSet");
			foreach (XmlNode langSetNode in langSetNodes)
			{
				if (langSetNode.Attributes["lang"] != null)
				{
					var lang = langSetNode.Attributes["lang"].Value;
					// A null langs keeps every langSet; otherwise the lang value must exactly
					// equal one of the listed codes. A langSet with no lang attribute is never
					// kept.
					if (langs != null)
					{
						bool found = false;
						foreach (var l in langs)
						{
							if (l == lang)
							{
								found = true;
								break;
							}
						}
						if (!found)
							continue;
					}
					var langSet = new LangSet();
					langSet.Language = lang;
					retv.LangSets.Add(langSet);
					//================ PARSE LANGUAGE METAS ================
					XmlNodeList langMetaList = langSetNode.SelectNodes("descrip | descripGrp/descrip");
					foreach (XmlNode langMetaNode in langMetaList)
					{
						var meta = new Metadata();
						if (langMetaNode.Attributes["type"] != null)
						{
							meta.Name = langMetaNode.Attributes["type"].Value;
							meta.Value = langMetaNode.InnerText;
							langSet.LangMetas.Add(meta);
						}
					}
					//================ PARSE TERMS ================
					XmlNodeList termGrpList = langSetNode.SelectNodes("ntig//termGrp");
					// ntig//termGrp matches termGrp elements at any depth below an ntig child, and
					// each one becomes a separate Term.
					foreach (XmlNode termGrpNode in termGrpList)
					{
						var term = new Term();
						langSet.Terms.Add(term);
						//================ PARSE TERM METAS ================
						XmlNodeList termMetaList = termGrpNode.SelectNodes("descrip | descripGrp/descrip");
						foreach (XmlNode termMetaNode in termMetaList)
						{
							var meta = new Metadata();
							if (termMetaNode.Attributes["type"] != null)
							{
								meta.Name = termMetaNode.Attributes["type"].Value;
								meta.Value = termMetaNode.InnerText;
								term.TermMetas.Add(meta);
							}
						}
						XmlNodeList termList = termGrpNode.SelectNodes("term");
						// If a termGrp holds several term elements, the text of the last one wins.
						foreach (XmlNode termNode in termList)
						{
							term.TermText = termNode.InnerText;
						}
						XmlNodeList termNoteList = termGrpNode.SelectNodes("note");
						foreach (XmlNode termNode in termNoteList)
						{
							term.TermNotes.Add(termNode.InnerText);
						}
					}
				}
			}

			return retv;
		}

		internal static TermInSegment[] ParseAnalyzedSegment(Segment SourceSegment, XmlNode node)
		{
			// The leading // makes this search the node's whole document, not just the descendants
			// of node.
			XmlNodeList TermList = node.SelectNodes("//term");
			List<TermInSegment> result = new List<TermInSegment>();

			node.InnerXml = node.InnerXml.Replace("<term>", "<term> ");

			foreach( XmlNode term in TermList )
			{
				TermInSegment newTerm = new TermInSegment();
				// Reads the results/result_item children of this term element as the term's result
				// items.
				newTerm.ResultItems = ParseResult(term);
				SegmentBuilder bf = new SegmentBuilder();

				string termText = term.InnerText;
				for (int i = 0; i < termText.Length; i++)
				{
					char c = termText[i];
					bf.AppendChar(c);
				}
				Segment segment = bf.ToSegment();
				AnalyzedSegment termWords = EnvironmentProvider.Environment.BuildWordsOfSegment(segment);
				// A term that yields no words can never match and is skipped.
				if( termWords.Words.Length == 0 )
				{
					continue;
				}
				
				AnalyzedSegment SourceSegmentWords = EnvironmentProvider.Environment.BuildWordsOfSegment(SourceSegment);

				// Each source word i is tried as a phrase start; the term's words must exactly
				// equal source words i, i+1 and onward. Example: with source words "the red car"
				// and term "red car", i=1 matches and k ends at 3, then is decremented to 2. The
				// length runs from the start of "red" to the end of "car", including the space
				// between.
				for (int i = 0; i < SourceSegmentWords.Words.Length; i++)
				{
					bool correctPhrase = true;
					int k = i;
					foreach (AnalyzedSegment.Word w in termWords.Words)
					{
						if (k >= SourceSegmentWords.Words.Length)
						{
							correctPhrase = false;
							break;
						}
						if (segment.PlainText.Substring(w.Start, w.Length) != SourceSegment.PlainText.Substring(SourceSegmentWords.Words[k].Start, SourceSegmentWords.Words[k].Length))
						{
							correctPhrase = false;
							break;
						}
						k++;
					}
					if (correctPhrase)
					{
						k--;
						int StartPos = SourceSegmentWords.Words[i].Start;
						newTerm.StartPosInSegment.Add(StartPos);
						newTerm.LengthInSegment.Add(SourceSegmentWords.Words[k].Start + SourceSegmentWords.Words[k].Length - StartPos);
					}
				}
				// SourceTerm is the text of the first occurrence. A later term with the same text
				// is dropped, so the earlier term's result items stay.
				if(newTerm.StartPosInSegment.Count != 0)
				{
					newTerm.SourceTerm = SourceSegment.PlainText.Substring(newTerm.StartPosInSegment[0], newTerm.LengthInSegment[0]);

					if( !resultContains(result, newTerm.SourceTerm))
					{
						result.Add(newTerm);
					}
				}

			}
			return result.ToArray();
		}

		private static bool resultContains(List<TermInSegment> result, string term)
		{
			foreach (TermInSegment t in result)
			{
				if (t.SourceTerm == term)
					return true;
			}
			return false;
		}

		#endregion
	}

	/// <summary>
	/// Holds one termGrp; the metadata and note lists are created with the object and exposed
	/// through getters only.
	/// </summary>
	internal class Term
	{
		public string TermText;
		public List<Metadata> TermMetas
		{
			get
			{
				return termMetas;
			}
		}
		public List<string> TermNotes
		{
			get
			{
				return termNotes;
			}
		}
		List<Metadata> termMetas = new List<Metadata>();
		List<string> termNotes = new List<string>();
	}
}
