/*
 * Collects the numbering definitions of a word-processing document and finds the level that
 * applies to a list item. AddNumberingLevel files each level under an abstract or a concrete
 * numbering by id, creating the numbering on first use. GetNumberingLevel looks levels up, falling
 * back from a concrete numbering to its abstract numbering and then to an abstract numbering
 * linked by style. CreateNumberingTransUnit turns a level-text pattern into a translatable unit.
 * CollectInlineNumberingTransUnitIds reads an XML file once so IsTransUnitInlineNumbering can
 * later answer from memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.DOCX
{
	internal class NumberingCatalog
	{
		private readonly IFileSystem fileSystem;

		/// <summary>
		/// Abstract and concrete numberings share this list and every lookup filters by kind, so an
		/// id may appear once per kind; a repeat within one kind makes SingleOrDefault in
		/// GetNumbering throw.
		/// </summary>
		private readonly List<NumberingBase> numberings = new List<NumberingBase>();

		private readonly List<string> inlineNumberingTransUnitIds = new List<string>();

		internal NumberingBase NumberingFormat { get; set; }

		internal NumberingLevel NumberingLevel { get; set; }

		public NumberingCatalog()
		{
			fileSystem = DocConverterFileSystem.Default;
		}

		public void AddNumbering(NumberingBase numbering)
		{
			numberings.Add(numbering);
		}

		public void AddNumberingLevel(NumberingLevel numberingLevel)
		{
			// A non-empty abstract id wins over the concrete id.
			bool isAbstractNumbering = !string.IsNullOrEmpty(numberingLevel.AbstractNumberingId);
			NumberingBase numbering = GetNumbering(isAbstractNumbering ? numberingLevel.AbstractNumberingId : numberingLevel.NumberingId, isAbstractNumbering);
			if (numbering == null)
			{
				numbering = (isAbstractNumbering ? ((NumberingBase)new AbstractNumbering(numberingLevel.AbstractNumberingId)) : ((NumberingBase)new Numbering(numberingLevel.NumberingId)));
				AddNumbering(numbering);
			}
			numbering.Levels.Add(numberingLevel);
		}

		private NumberingBase GetNumbering(string numberingId, bool isAbstract)
		{
			IEnumerable<NumberingBase> numberingList = (isAbstract ? numberings.Where((NumberingBase n) => n is AbstractNumbering) : numberings.Where((NumberingBase n) => !(n is AbstractNumbering)));
			return numberingList.SingleOrDefault((NumberingBase n) => n.Id == numberingId);
		}

		/// <summary>
		/// Resolves a level in up to three steps and returns null as soon as a link is missing. A
		/// given abstract id limits the search to that abstract numbering. Otherwise it tries the
		/// concrete numbering's own level, then the same level id in the abstract numbering that
		/// numbering points to, then in the abstract numbering whose style equals the one that
		/// abstract numbering references.
		/// </summary>
		public NumberingLevel GetNumberingLevel(string abstractNumberingId, string numberingId, string levelId)
		{
			if (!string.IsNullOrEmpty(abstractNumberingId))
			{
				NumberingBase abstractNumbering = GetNumbering(abstractNumberingId, isAbstract: true);
				if (abstractNumbering == null)
				{
					return null;
				}
				return abstractNumbering.Levels.SingleOrDefault((NumberingLevel l) => l.Id == levelId);
			}
			NumberingBase numbering = GetNumbering(numberingId, isAbstract: false);
			if (numbering == null)
			{
				return null;
			}
			NumberingLevel level = numbering.Levels.SingleOrDefault((NumberingLevel l) => l.Id == levelId);
			if (level == null)
			{
				NumberingBase abstractNumbering2 = GetNumbering((numbering as Numbering).AbstractNumberingId, isAbstract: true);
				NumberingLevel abstractLevel = abstractNumbering2?.Levels.SingleOrDefault((NumberingLevel l) => l.Id == levelId);
				if (abstractLevel == null)
				{
					// Reached also when the abstract numbering itself is missing; there is then
					// no style reference to follow.
					if (abstractNumbering2 == null)
					{
						return null;
					}
					NumberingBase referenceAbstractNumbering = GetAbstractNumberingByStyle((abstractNumbering2 as AbstractNumbering).AbstractNumberingStyleReferenced);
					return referenceAbstractNumbering?.Levels.SingleOrDefault((NumberingLevel l) => l.Id == levelId);
				}
				return abstractLevel;
			}
			return level;
		}

		private NumberingBase GetAbstractNumberingByStyle(string styleName)
		{
			return numberings.Where((NumberingBase n) => n is AbstractNumbering).FirstOrDefault((NumberingBase n) => (n as AbstractNumbering).AbstractNumberingStyle == styleName);
		}

		/// <summary>
		/// Uses the nearest enclosing abstractNum, num and lvl tags, but only when the innermost
		/// entry is lvlText. For example, abstractNum(abstractNumId=3) &gt; lvl(ilvl=0) &gt;
		/// lvlText resolves level 0 of abstract numbering 3. A stack without abstractNum passes a
		/// null abstract id and takes the numId path.
		/// </summary>
		public NumberingLevel GetNumberingLevel(List<OpenXMLStackEntry> stackOnLvlText)
		{
			if (stackOnLvlText.LastOrDefault()?.Tag.TagName != "lvlText")
			{
				return null;
			}
			OpenXMLTag tag = stackOnLvlText.LastOrDefault((OpenXMLStackEntry t) => t.Tag.TagName == "abstractNum")?.Tag;
			string abstractNumId = tag?.Attributes.FirstOrDefault((OpenXMLAttribute a) => a.LocalName == "abstractNumId")?.Value;
			OpenXMLTag tag2 = stackOnLvlText.LastOrDefault((OpenXMLStackEntry t) => t.Tag.TagName == "num")?.Tag;
			string numId = tag2?.Attributes.FirstOrDefault((OpenXMLAttribute a) => a.LocalName == "numId")?.Value;
			OpenXMLTag tag3 = stackOnLvlText.LastOrDefault((OpenXMLStackEntry t) => t.Tag.TagName == "lvl")?.Tag;
			string lvlId = tag3?.Attributes.FirstOrDefault((OpenXMLAttribute a) => a.LocalName == "ilvl")?.Value;
			return GetNumberingLevel(abstractNumId, numId, lvlId);
		}

		public static TransUnit CreateNumberingTransUnit(string numberingFormat)
		{
			TransUnit numberingTransUnit = new TransUnit();
			string transFormat = "";
			// The string is cut after each '%' is handled, so every search starts again from the
			// front. A '%' followed by 1 to 9 becomes an l placeholder with that depth; any other
			// '%' stays literal text. Tracing "%1.": empty text, then placeholder depth 1, then
			// ".", so transFormat ends as ".".
			for (int i = numberingFormat.IndexOf('%'); i >= 0; i = numberingFormat.IndexOf('%'))
			{
				string textBeforeFormat = numberingFormat.Substring(0, i);
				TransUnitText textBeforeTransUnit = new TransUnitText(textBeforeFormat);
				transFormat += textBeforeTransUnit.Value;
				numberingTransUnit.AddObject(textBeforeTransUnit);
				numberingFormat = numberingFormat.Remove(0, i);
				bool otherLevel = true;
				if (numberingFormat.Length < 2 || numberingFormat[1] < '1' || numberingFormat[1] > '9')
				{
					otherLevel = false;
				}
				if (otherLevel)
				{
					TransUnitElement placeHolderSymbol = new TransUnitElement("l", null, true, false, true, null);
					placeHolderSymbol.AddAttribute(new TransUnitAttribute("depth", null, numberingFormat[1].ToString()));
					numberingTransUnit.AddObject(placeHolderSymbol);
					numberingFormat = numberingFormat.Remove(0, 2);
					continue;
				}
				textBeforeTransUnit = new TransUnitText(numberingFormat[0].ToString());
				numberingTransUnit.AddObject(textBeforeTransUnit);
				transFormat += textBeforeTransUnit.Value;
				numberingFormat = numberingFormat.Remove(0, 1);
			}
			TransUnitText textAfterTransUnit = new TransUnitText(numberingFormat);
			numberingTransUnit.AddObject(textAfterTransUnit);
			transFormat += textAfterTransUnit.Value;
			// Placeholders never enter transFormat, so only the literal text decides the result.
			// Text that is exactly "o", or that has no letter or ideograph, yields null, as "%1."
			// does; "Chapter %1" keeps its unit.
			if (transFormat == "o")
			{
				return null;
			}
			bool hasLetter = false;
			foreach (char ch in transFormat)
			{
				if (char.IsLetter(ch) || CharType.IsIdeograph(ch))
				{
					hasLetter = true;
					break;
				}
			}
			if (!hasLetter)
			{
				return null;
			}
			return numberingTransUnit;
		}

		/// <summary>
		/// A missing file leaves the list unchanged. The flag turns on at a non-empty mmq-num start
		/// tag and off at its end tag or at a self-closing one. Only trans-unit start tags between
		/// those points add their id attribute.
		/// </summary>
		public void CollectInlineNumberingTransUnitIds(string filePath)
		{
			if (!fileSystem.File.Exists(filePath))
			{
				return;
			}
			bool isMmqnumFound = false;
			using (FileSystemStream inputStream = fileSystem.File.OpenRead(filePath))
			{
				using StreamReader stream = new StreamReader(inputStream);
				using XmlTextReader reader = new XmlTextReader(stream);
				reader.XmlResolver = null;
				while (!reader.EOF)
				{
					reader.Read();
					if (reader.LocalName == "mmq-num")
					{
						isMmqnumFound = reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement;
					}
					else if (reader.LocalName == "trans-unit" && isMmqnumFound)
					{
						if (reader.MoveToAttribute("id"))
						{
							inlineNumberingTransUnitIds.Add(reader.Value);
						}
						reader.MoveToElement();
					}
				}
			}
		}

		public bool IsTransUnitInlineNumbering(string id)
		{
			return inlineNumberingTransUnitIds.Contains(id);
		}
	}
}
