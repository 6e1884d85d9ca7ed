/*
 * Tracks markup-compatibility declarations while an XmlTextReader walks a document. Each entry
 * records one element's namespace declarations, plus the prefixes in its Ignorable attribute and
 * the tags in its ProcessContent attribute, read under any prefix bound to the compatibility
 * namespace. The stack keeps the innermost element at index 0. Callers push when an element starts
 * and pop at its end, and the pop checks that the names match. IsIgnorable and IsProcessContent
 * combine the declarations from every depth to answer for a namespace URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Framework
{
	class CompatibilityInformationEntry
	{
		internal const string CompatibilityNSURI = "http://schemas.openxmlformats.org/markup-compatibility/2006";
		/// <summary>
		/// Maps a namespace URI to every prefix this element binds to it, because one URI may be
		/// declared under several prefixes.
		/// </summary>
		private readonly Dictionary<string, List<string>> ns2abrev = new Dictionary<string, List<string>>();
		private readonly List<string> ignorableNsAbbrevs = new List<string>();
		private readonly List<string> processContentTags = new List<string>();
		private readonly string fullName;
		private readonly string defaultNs;

		internal Dictionary<string, List<string>> Ns2abrev => ns2abrev;

		internal List<string> IgnorableNsAbbrevs => ignorableNsAbbrevs;

		internal List<String> ProcessContentTags => processContentTags;

		internal string FullName => fullName;

		/// <summary>
		/// The reader must be positioned on an element start. The attributes are walked and the
		/// reader is then returned to the element.
		/// </summary>
		internal CompatibilityInformationEntry(XmlTextReader orig)
		{
			fullName = orig.Name;
			while (orig.MoveToNextAttribute())
			{
				if (orig.Name == "xmlns")
				{
					defaultNs = orig.Value;
				}
				if (orig.Name.IndexOf("xmlns:") == 0)
				{
					// Six is the length of "xmlns:", so "xmlns:mc" yields the prefix "mc".
					string abrev = orig.Name.Substring(6);
					if (!ns2abrev.ContainsKey(orig.Value))
					{
						ns2abrev.Add(orig.Value, new List<string>(new string[] { abrev }));
					}
					else
					{
						ns2abrev[orig.Value].Add(abrev);
					}
				}
			}
			// This lookup needs ns2abrev, so it must come after the attribute loop.
			var IgnorableValue = GetCompatibilityAttribute(orig, "Ignorable");
			BuildListFromValue(ignorableNsAbbrevs, IgnorableValue);
			var ProcessContentValue = GetCompatibilityAttribute(orig, "ProcessContent");
			BuildListFromValue(processContentTags, ProcessContentValue);
			// Without this, the caller would go on reading from an attribute node.
			orig.MoveToElement();
		}

		/// <summary>
		/// Splits on any whitespace and skips runs of it, so "w14  wp14" adds "w14" and "wp14". A
		/// null value leaves the list unchanged.
		/// </summary>
		internal static void BuildListFromValue(List<string> list, string value)
		{
			if (value == null)
			{
				return;
			}
			String s = "";
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (char.IsWhiteSpace(c))
				{
					if (s.Length != 0)
					{
						list.Add(s);
					}
					s = "";
				}
				else
				{
					s += c.ToString();
				}
			}
			if (s.Length != 0)
			{
				list.Add(s);
			}
		}

		/// <summary>
		/// Only prefixes declared on this same element are tried, and the first one whose attribute
		/// exists wins. The result is null if the element binds no prefix to the namespace.
		/// </summary>
		string GetCompatibilityAttribute(XmlTextReader orig, string attname)
		{
			if (!ns2abrev.ContainsKey(CompatibilityNSURI))
			{
				return null;
			}
			var compatibilityAbbrevs = ns2abrev[CompatibilityNSURI];
			string value = null;
			foreach (var abrev in compatibilityAbbrevs)
			{
				if (orig.MoveToAttribute(abrev + ":" + attname))
				{
					value = orig.Value;
					break;
				}
			}
			return value;
		}
	}

	class CompatibilityInformationStack
	{
		private readonly List<CompatibilityInformationEntry> stack = new List<CompatibilityInformationEntry>();

		internal void PopInformation(XmlTextReader orig)
		{
			if (stack.Count == 0)
			{
				throw new ApplicationException("Stack is empty at pop operation.");
			}
			// The full qualified names are compared, for example "w:body", prefix included.
			if (stack[0].FullName != orig.Name)
			{
				throw new ApplicationException("The pop entry does not mach the top entry of the stack.");
			}
			stack.RemoveAt(0);
		}

		internal void PushInformation(XmlTextReader orig)
		{
			stack.Insert(0, new CompatibilityInformationEntry(orig));
		}

		internal string TopTag
		{
			get
			{
				if (stack.Count == 0)
				{
					return null;
				}
				// Strips the prefix, so "w:body" gives "body". A name without a colon gives
				// IndexOf -1, plus 1 makes 0, so the whole name is returned.
				return stack[0].FullName.Substring(stack[0].FullName.IndexOf(':') + 1);
			}
		}

		internal bool IsIgnorable(string NsUri)
		{
			var ignorablePrefixes = new List<string>();
			// The loop runs inner to outer, and the Ignorable lists declared at every depth are
			// combined.
			for (int i = 0; i < stack.Count; i++)
			{
				var entry = stack[i];
				if (entry.IgnorableNsAbbrevs.Count != 0)
				{
					ignorablePrefixes.AddRange(entry.IgnorableNsAbbrevs);
				}
			}
			// Prefixes bound to the URI at any depth count. If w14 is declared on the root and the
			// root also has Ignorable="w14", the URI of w14 is ignorable for all descendants.
			var nsVariations = new List<string>();
			for (int i = 0; i < stack.Count; i++)
			{
				var currentEntry = stack[i];
				if (currentEntry.Ns2abrev.ContainsKey(NsUri))
				{
					nsVariations.AddRange(currentEntry.Ns2abrev[NsUri]);
				}
			}
			foreach (var ignorableNs in ignorablePrefixes)
			{
				if (nsVariations.Contains(ignorableNs))
				{
					return true;
				}
			}
			return false;
		}

		internal bool IsProcessContent(string NsUri, string localName)
		{
			var processContentPrefixes = new List<string>();
			for (int i = 0; i < stack.Count; i++)
			{
				var entry = stack[i];
				if (entry.ProcessContentTags.Count != 0)
				{
					processContentPrefixes.AddRange(entry.ProcessContentTags);
				}
			}
			var nsVariations = new List<string>();
			for (int i = 0; i < stack.Count; i++)
			{
				var currentEntry = stack[i];
				if (currentEntry.Ns2abrev.ContainsKey(NsUri))
				{
					nsVariations.AddRange(currentEntry.Ns2abrev[NsUri]);
				}
			}
			foreach (var maskedTag in processContentPrefixes)
			{
				// Each entry must have the form prefix:local. "w14:*" matches every element in
				// that prefix's namespace. An entry without a colon makes Substring(0, -1) throw
				// ArgumentOutOfRangeException.
				var prefix = maskedTag.Substring(0, maskedTag.IndexOf(':'));
				var tag = maskedTag.Substring(prefix.Length + 1);
				if (nsVariations.Contains(prefix))
				{
					if (tag == "*" || tag == localName)
					{
						return true;
					}
				}
			}
			return false;
		}

		public int Count => stack.Count;
	}
}
