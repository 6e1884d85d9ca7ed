using System;
using System.Collections.Generic;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
	/// <summary>
	/// Collects one segment's characters and inline tags and normalizes edge and font tags when
	/// GetSectionText is called.
	/// </summary>
	public class TagNormalizer
	{
		private MifImportHelper mifImportHelper;
		private FontFormatHelper fontFormatHelper;
		/// <summary>
		/// Holds a font read by AppendFontTag until the next append or GetSectionText writes it
		/// out, so several font changes in a row end up as one.
		/// </summary>
		private MifFont fontElementBuffer = null;
		private Dictionary<int, MifFont> fontCollection = null;
		private MIF2Config config;
		private readonly bool dismissFontNormalization;

		private SectionText sectionText = new SectionText();
		private OpenedFontInfo openedFontTagInfo = new OpenedFontInfo();
		public OpenedFontInfo OpenedFontTagInfo
		{
			get { return openedFontTagInfo; }
			set { openedFontTagInfo = value; }
		}

		public TagNormalizer(MifImportHelper mifImportHelper, Dictionary<int, MifFont> fontCollection, MIF2Config config, bool dismissFontNormalization = false)
		{
			if (mifImportHelper == null)
				throw new ArgumentNullException("mifImportHelper");
			if (fontCollection == null)
				throw new ArgumentNullException("fontCollection");
			if (config == null)
				throw new ArgumentNullException("config");

			this.mifImportHelper = mifImportHelper;
			this.fontCollection = fontCollection;
			this.config = config;
			this.dismissFontNormalization = dismissFontNormalization;
			this.fontFormatHelper = new FontFormatHelper(mifImportHelper);
		}

		/// <summary>
		/// Pulls tags off the segment's edges into sectionOrigin and returns what stays as
		/// translatable text; repeated calls add those tags to sectionOrigin again.
		/// </summary>
		public SectionText GetSectionText(SectionOrigin sectionOrigin)
		{
			//On the last sectext char handle the fontElementBuffer, add the data the sectext
			//Font and string characteristics may not have been added!
			if (fontElementBuffer != null)
			{
				fontFormatHelper.AddFontTagsToSecText(fontCollection, fontElementBuffer, sectionText, ref openedFontTagInfo, config);
				fontElementBuffer = null;
			}

			SectionText tmpOut = new SectionText();
			foreach (SectionChar sc in sectionText.Chars)
			{
				tmpOut.Chars.Add(sc);
			}
			SectionText normalizedSectionText = null;
			// A segment with no visible characters is kept unchanged, apart from the sl tags moved
			// out below.
			if (!sectextContainsOnlyInlineTagsOrWhiteSpace(tmpOut))
			{
				//Check that the sectext (without preceding or trailing empty paras) do not contain only inline tags or whitespace, then further complications occur, they need to be handled
				//Write out any possible s-end tags that came before the rest of the data
				while (tmpOut.Chars.Count > 0)
				{
					SectionChar sc = tmpOut.Chars[0];
					if (sc.ITag != null && (sc.ITag.Name == "s-beg" || sc.ITag.Name == "s-end"))
					{
						sectionOrigin.AddInlineTagBeforeSections(sc);
						tmpOut.Chars.RemoveAt(0);
					}
					else
					{
						break;
					}
				}
				//write out any s-beg tags in reverse order into the collection and then afterwards write out in the correct order
				List<SectionChar> tmpScs = new List<SectionChar>();
				while (tmpOut.Chars.Count > 0)
				{
					SectionChar sc = tmpOut.Chars[tmpOut.Chars.Count - 1];
					if (sc.ITag != null && (sc.ITag.Name == "s-beg" || sc.ITag.Name == "s-end"))
					{
						// Inserting at index 0 while reading from the back keeps trailing tags in
						// document order, e.g. collecting x,y from the end of "..xy" gives [x,y].
						tmpScs.Insert(0, sc);
						tmpOut.Chars.RemoveAt(tmpOut.Chars.Count - 1);
					}
					else
					{
						break;
					}
				}
				foreach (SectionChar sc in tmpScs)
				{
					sectionOrigin.AddInlineTagAfterSections(sc);
				}

				//Handle the situation when a si tag or index marker tag starts the section
				//e.g. sectext
				//<f i="No" b="1"><k_6 >Wednes<m_3 ><f i="No" b="1">day  July 30th</f>
				//turn into e.g.
				//<k_6 ><m_3 ><f i="No" b="1">Wednesday  July 30th</f>
				SectionText fontNormalizedSctext = null;
				if (!dismissFontNormalization)
				{
					fontNormalizedSctext = normalizeFontTagsNextToEachOther(tmpOut);
				}
				else
				{
					fontNormalizedSctext = tmpOut;
				}
				// Runs on the already merged text, so a font pair removed there no longer counts
				// as an edge tag.
				handleWhenFirstAndLastCharactersAreInlineTag(fontNormalizedSctext, sectionOrigin, out normalizedSectionText);
			}
			if (normalizedSectionText == null)
			{
				normalizedSectionText = tmpOut;
			}
			// -1 is the value written to a closing tag that comes before any opening font tag.
			int openedFontId = -1;
			///Closing font tags get the id of the font tag opened before them
			foreach (SectionChar schar in normalizedSectionText.Chars)
			{
				if (schar.ITag != null && schar.ITag.Name == "font")
				{
					if (schar.ITag.TagType == SectionTag.Types.Open)
					{
						// Font tags are expected to carry an id attribute; without one, Find
						// returns null and reading Value throws.
						int.TryParse((schar.ITag.Attributes.Find(x => x.Name == "id")).Value, out openedFontId);
					}
					if (schar.ITag.TagType == SectionTag.Types.Close)
					{
						(schar.ITag.Attributes.Find(x => x.Name == "id")).Value = openedFontId.ToString();
					}
				}
			}

			SectionText normalizedSectionText2 = new SectionText();
			foreach (SectionChar sc in normalizedSectionText.Chars)
			{
				// sl tags are always moved before the section, wherever they are in the text.
				if (sc.ITag != null && sc.ITag.Name == "sl")
				{
					sectionOrigin.AddInlineTagBeforeSections(sc);
				}
				else
				{
					normalizedSectionText2.Chars.Add(sc);
				}
			}
			return normalizedSectionText2;
		}
		///Sometimes include inline tags can lead to the situation that fonts are turned on and off right next each other
		///If this is the situaton the inline tags of these two fonts should be removed and replaced with tag_open and tag_close tagchars
		///We take two font tags as the same if they have the same values
		private SectionText normalizeFontTagsNextToEachOther(SectionText sectionText)
		{
			List<int> onesToRemove = new List<int>();
			SectionText newSectionText = new SectionText();
			foreach (SectionChar sChar in sectionText.Chars)
			{
				newSectionText.Chars.Add(sChar);
			}
			// The last index is skipped because each step compares position i with i+1.
			for (int i = 0; i < newSectionText.Chars.Count - 1; i++)
			{
				//Get the font characteristics of the two right next each other font sections
				if (newSectionText.Chars[i].ITag != null && newSectionText.Chars[i + 1].ITag != null)
				{
					if (newSectionText.Chars[i].ITag.Name == "font" && newSectionText.Chars[i + 1].ITag.Name == "font")
					{
						int tempIntA = -1;
						int.TryParse((newSectionText.Chars[i]).ITag.Attributes.Find(x => x.Name == "id").Value, out tempIntA);
						int tempIntB = -1;
						int.TryParse((newSectionText.Chars[i + 1]).ITag.Attributes.Find(x => x.Name == "id").Value, out tempIntB);
						MifFont tempFont1; fontCollection.TryGetValue(tempIntA, out tempFont1);
						MifFont tempFont2; fontCollection.TryGetValue(tempIntB, out tempFont2);
						if (tempFont1 != null && tempFont2 != null)
						{
							if (tempFont1.EqualFont(tempFont2))
							{
								//the next nevertheless can exist, this is why we use a list for it (although a list containing and incremented by multiple for 1)
								if (!onesToRemove.Contains(i))
								{
									onesToRemove.Add(i);
									onesToRemove.Add(i + 1);
								}
							}
						}
					}
				}
			}
			// Removing from the end keeps the lower indices valid; the indices are added in
			// ascending order.
			for (int i = onesToRemove.Count - 1; i >= 0; i--)
			{
				newSectionText.Chars.RemoveAt(onesToRemove[i]);
			}
			return newSectionText;
		}

		///When a font tag starts or ends the secText (and no other font tag is inside it),
		///it is moved out to the section front and back instead of staying in the secText
		private void handleWhenFirstAndLastCharactersAreInlineTag(SectionText origSectionText, SectionOrigin sectionOrigin, out SectionText normalizedSectionText)
		{
			// The first pass only records where font tags sit: first, last or inner. The second
			// pass decides what to move.
			int sectextCharCount = 0;
			//Check if the first character of the section is an include tag
			FontWasFoundClass firstFont = new FontWasFoundClass();
			FontWasFoundClass lastFont = new FontWasFoundClass();
			FontWasFoundClass innerFont = new FontWasFoundClass();
			foreach (SectionChar schar in origSectionText.Chars)
			{
				if (sectextCharCount == 0)
				{
					if (schar.ITag != null)
					{
						if (schar.ITag.Name == "font")
						{
							firstFont.SetValues(true, ((schar.ITag.Attributes.Find(x => x.Name == "id")).Value));
						}
					}
				}
				if (sectextCharCount == origSectionText.Chars.Count - 1)
				{
					if (schar.ITag != null)
					{
						if (schar.ITag.Name == "font")
						{
							lastFont.SetValues(true, ((schar.ITag.Attributes.Find(x => x.Name == "id")).Value));
						}
					}
				}
				if (sectextCharCount != 0 && sectextCharCount != origSectionText.Chars.Count - 1)
				{
					if (schar.ITag != null)
					{
						if (schar.ITag.Name == "font")
						{
							innerFont.SetValues(true, ((schar.ITag.Attributes.Find(x => x.Name == "id")).Value));
						}
					}
				}
				sectextCharCount++;
			}

			normalizedSectionText = new SectionText();
			sectextCharCount = 0;
			foreach (SectionChar schar in origSectionText.Chars)
			{
				bool addSChar = true;

				// A lone leading font tag, with no other font tag, is placed both before and after
				// the section.
				if (sectextCharCount == 0 && firstFont.FontWasFound && !innerFont.FontWasFound && !lastFont.FontWasFound)
				{
					addSChar = false;
					sectionOrigin.AddInlineTagBeforeSections(schar);
					sectionOrigin.AddInlineTagAfterSections(schar);
				}
				//last character is font start
				if (sectextCharCount == origSectionText.Chars.Count - 1 && !firstFont.FontWasFound && !innerFont.FontWasFound && lastFont.FontWasFound)
				{
					addSChar = false;
				}
				if (sectextCharCount == 0 || sectextCharCount == origSectionText.Chars.Count - 1)
				{
					// The leading and trailing tags both move out only when their ids match and no
					// inner font tag exists.
					if (firstFont.FontWasFound && !innerFont.FontWasFound && lastFont.FontWasFound && firstFont.FoundFontId == lastFont.FoundFontId)
					{
						addSChar = false;
						if (sectextCharCount == 0)
						{
							sectionOrigin.AddInlineTagBeforeSections(schar);
						}
						else
						{
							sectionOrigin.AddInlineTagAfterSections(schar);
						}
					}
				}
				if (addSChar)
				{
					normalizedSectionText.Chars.Add(origSectionText.Chars[sectextCharCount]);
				}
				sectextCharCount++;
			}

			// An inner font tag while a font is still open gets an explicit closing tag with the
			// open font's id.
			if (openedFontTagInfo.FontIsOpened && origSectionText.Chars.Count > 1 && innerFont.FontWasFound)
			{
				mifImportHelper.AppendSectionTagToSecText(normalizedSectionText, "font", null, "id", openedFontTagInfo.IdOfOpenedFont.ToString(), SectionTag.Types.Close, null, null);
			}

		}


		/// <summary>
		/// FoundFontId stays empty until SetValues is called; when several inner tags exist, the
		/// last one seen is kept.
		/// </summary>
		private class FontWasFoundClass
		{
			public bool FontWasFound;
			public void SetValues(bool fontWasFound, string foundFontId)
			{
				FontWasFound = fontWasFound;
				FoundFontId = foundFontId;
			}
			public string FoundFontId = string.Empty;
		}

		///Returns true if sectext origSectionText contains only inline tags or whitespace (and/or inline tags or empty paras in the beginning and trailing paras)
		///We do this because when given a sectext containing only inline tags we cannot normalize their contents (for instance delete if a pair of similar tags
		///are following each other right in a row)
		///We want to keep this sectext intact, with only sl shifted out to the section front
		private bool sectextContainsOnlyInlineTagsOrWhiteSpace(SectionText secText)
		{
			// The flag is set when a visible character is found, so it means the opposite of its
			// name; the result is negated on return.
			bool containsOnlyInlineTagsOrWhiteSpace = false;
			foreach (SectionChar sc in secText.Chars)
			{
				if (sc.ITag == null)
				{
					if (sc.Char != null)
					{
						if (!char.IsWhiteSpace((char)(sc.Char)))
						{
							containsOnlyInlineTagsOrWhiteSpace = true;
						}
					}
				}
			}
			return !containsOnlyInlineTagsOrWhiteSpace;
		}
		// ================ SectionText Constructors
		public void AppendFontTag(MifElement mifFont, int fontId)
		{
			XmlDocument doc;
			mifFont.ConvertMifElementToXmlDocument(out doc);
			using (XmlNodeReader reader = new XmlNodeReader(doc))
			{
				if (reader.Read())
				{
					fontElementBuffer = MifFont.ReadElement(reader, fontId, fontCollection);
				}
			}
		}
		public void AppendITag(SectionTag tag)
		{
			//On appending an inline tag, handle the fontElementBuffer before
			if (fontElementBuffer != null)
			{
				fontFormatHelper.AddFontTagsToSecText(fontCollection, fontElementBuffer, sectionText, ref openedFontTagInfo, config);
				fontElementBuffer = null;
			}
			sectionText.AppendITag(tag, false, false, false, false, false);
		}
		public void AppendString(string str, bool fmtBold = false, bool fmtItalic = false, bool fmtUnderline = false, bool fmtSuper = false, bool fmtSub = false)
		{
			//On appending a string, handle the fontElementBuffer before
			if (fontElementBuffer != null)
			{
				fontFormatHelper.AddFontTagsToSecText(fontCollection, fontElementBuffer, sectionText, ref openedFontTagInfo, config);
				fontElementBuffer = null;
			}
			sectionText.AppendString(str, fmtBold, fmtItalic, fmtUnderline, fmtSuper, fmtSub);
		}
		public void AddSectionChar(SectionChar sChar)
		{
			//On appending a string, handle the fontElementBuffer before
			if (fontElementBuffer != null)
			{
				fontFormatHelper.AddFontTagsToSecText(fontCollection, fontElementBuffer, sectionText, ref openedFontTagInfo, config);
				fontElementBuffer = null;
			}
			sectionText.Chars.Add(sChar);
		}
		public int Length { get { return sectionText.Length; } }
		/// <summary>
		/// Builds a fresh SectionOrigin, so edge and sl tags moved out here do not reach the
		/// caller.
		/// </summary>
		public bool IsNotEntirelyWhiteSpace
		{
			get
			{
				bool isEntirlyWhiteSpace = false;
				//At this moment we need to get the sectiontext, because it may happen that
				//only <s-beg><s-end> inline tags are contained, which does not mean
				//that the section should be written out
				SectionText normalizedSecText = GetSectionText(new SectionOrigin());
				foreach (SectionChar sc in normalizedSecText.Chars)
				{
					SectionTag it = sc.ITag;
					// Returns true at the first inline tag or visible character; null and
					// whitespace characters without a tag are skipped.
					if (sc.Char == null || char.IsWhiteSpace((char)(sc.Char)))
					{
						if (it == null)
						{
							continue;
						}
					}
					isEntirlyWhiteSpace = true;
					break;
				}
				return isEntirlyWhiteSpace;
			}
		}

		/// <summary>
		/// True if any character holds text, including whitespace; tags still in the buffer are not
		/// checked.
		/// </summary>
		public bool IsNotEntirelyInlineTag
		{
			get
			{
				bool isEntirlyInlineTags = false;
				foreach (SectionChar sc in sectionText.Chars)
				{
					if (sc.Char != null)
					{
						isEntirlyInlineTags = true;
					}
				}
				return isEntirlyInlineTags;
			}
		}
	}


	/// <summary>
	/// Tracks whether a font tag is still open and which id it has; -1 means none.
	/// </summary>
	public class OpenedFontInfo
	{
		public bool FontIsOpened = false;
		public int IdOfOpenedFont = -1;

		public OpenedFontInfo CopyMe()
		{
			OpenedFontInfo oFI = new OpenedFontInfo();
			oFI.FontIsOpened = this.FontIsOpened;
			oFI.IdOfOpenedFont = this.IdOfOpenedFont;
			return oFI;
		}
	}
}
