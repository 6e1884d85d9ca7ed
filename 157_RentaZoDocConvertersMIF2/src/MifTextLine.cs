/*
 * Models a MIF text line, a run of strings and font changes placed directly on a page or in a
 * frame. ReadElement parses the element with updateFontFormat as the font callback and records
 * each String child together with the formatting flags found on it. It then restores and removes
 * the guid and order markers that addExtraChildElements writes. AddMyContentToResult walks the
 * children in order, feeding font tags, text and special characters into a TagNormalizer, and adds
 * one translatable section to the result when the line holds real text.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
	public class MifTextLine : MifElement, ICanBeContainedByPageOrFrame, IHaveGuid
	{
		public Guid Guid { get; private set; }

		private int orderInDocument = -1;
		public int OrderInDocument
		{
			get
			{
				return this.orderInDocument;
			}
			set
			{
				this.orderInDocument = value;
			}
		}

		/// <summary>
		/// ReadElement fills this with one entry per String child that has a val attribute.
		/// </summary>
		private List<StringWithFormat> stringsInTextLine = new List<StringWithFormat>();

		/// <summary>
		/// Empty string when the element has no Unique child.
		/// </summary>
		public string Unique { get; private set; }


		public override TextSourceType TextSourceType
		{
			get
			{
				return TextSourceType.TextLine;
			}
		}


		public MifTextLine()
		{

		}


		public static MifTextLine ReadElement(XmlReader orig, MifElementStore mifElementStore = null, FontFormat currentFormat = default(FontFormat), FontFormat defaultFormat = default(FontFormat))
		{
			// copy main properties
			MifTextLine ourTl = new MifTextLine();
			// ourTl only provides the font callback; the line that is returned is built anew from
			// the parsed element.
			MifElement basicElement = MifElement.ReadElement(orig, mifElementStore, currentFormat, defaultFormat, ourTl.updateFontFormat);
			MifTextLine tl = new MifTextLine()
			{
				Name = basicElement.Name,
				IsEmpty = basicElement.IsEmpty,
				Attributes = basicElement.Attributes,
				Children = basicElement.Children,
				Guid = Guid.NewGuid()
			};


			// These String children may carry the format attributes Bold, Italic, underline,
			// subscript and superscript; a missing one means false. bool.Parse throws on any
			// value other than true or false. A String with no val attribute is skipped.
			foreach (IMifNode ch in tl.Children)
			{
				if (ch.Name == "String")
				{
					MifAttribute val = ((MifElement)ch).Attributes.Find(x => x.Name == ("val"));
					if (val == null)
					{
						continue;
					}
					FontFormat ff = new FontFormat();
					ff.Bold = parseOptionalBool((MifElement)ch, "Bold");
					ff.Italic = parseOptionalBool((MifElement)ch, "Italic");
					ff.Underline = parseOptionalBool((MifElement)ch, "underline");
					if (((MifElement)ch).Attributes.Any(x => x.Name == ("notinterpretedunderline")))
					{
						ff.NotInterpretedUnderline = bool.Parse(((MifElement)ch).Attributes.Find(x => x.Name == ("notinterpretedunderline")).Value);
					}
					ff.Subscript = parseOptionalBool((MifElement)ch, "subscript");
					ff.Superscript = parseOptionalBool((MifElement)ch, "superscript");
					tl.stringsInTextLine.Add(new StringWithFormat()
					{
						Text = val.Value,
						Format = ff
					});
				}
			}


			//serializations look a little different than what mif import asks for, so we have to read the data fields to ind the guid,the order in document,
			//that has been a para textline before etc even after they went through a serialize&deserialize cycle
			tl.Unique = tl.GetChildsValueWhenExists("Unique", "val", string.Empty).First();

			// The guid and order are restored only when their markers were written, and an order
			// that does not parse leaves -1.
			if (tl.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				tl.Guid = new Guid(tl.GetChildsValueWhenExists("mmqGeneratedGuid", "val", string.Empty).First());
			}
			if (tl.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				int ordid = -1;
				if (int.TryParse(tl.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", string.Empty).First(), out ordid))
				{
					tl.OrderInDocument = ordid;
				}
			}

			//remove our temporary serialization structures
			tl.Children.RemoveAll(x => x.Name == ("mmqGeneratedGuid") ||
				x.Name == ("mmqSerializationOrderInDocument"));

			return tl;
		}


		/// <summary>
		/// Returns false when the attribute is absent, otherwise the parsed value.
		/// </summary>
		private static bool parseOptionalBool(MifElement element, string name)
		{
			MifAttribute attr = element.Attributes.Find(x => x.Name == name);
			return (attr != null) && bool.Parse(attr.Value);
		}


		/// <summary>
		/// Only the guid and order are written as markers, matching the two that ReadElement
		/// removes.
		/// </summary>
		protected override void addExtraChildElements(XmlTextWriter dest)
		{
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationOrderInDocument", "val", OrderInDocument.ToString());
		}


		/// <summary>
		/// Text lines react only to Font elements. A Font without an FTag resets the current format
		/// to the default before its own settings apply, and all other elements leave the formats
		/// unchanged.
		/// </summary>
		public void updateFontFormat(MifElement element, MifElementStore mifElementStore, FontFormat currentFontFormat, FontFormat defaultFontFormat)
		{
			FontFormatHelper ffh = new FontFormatHelper(this.mifImportHelper);

			if (element.Name == ("Font"))
			{
				XmlDocument xd;
				element.ConvertMifElementToXmlDocument(out xd);
				if (string.IsNullOrEmpty(ffh.GetFTagName(xd)))
				{
					currentFontFormat.SetValues(defaultFontFormat);
				}
				ffh.GetFontFormatsFromFontElement(xd, currentFontFormat, mifElementStore.FontCollection);
			}
		}


		/// <summary>
		/// Pairs one string's text with the formatting flags read from its attributes.
		/// </summary>
		public class StringWithFormat
		{
			public string Text;
			public FontFormat Format;
		}

		public void AddMyContentToResult(MifContentExtractor mifContentExtractor, MifElementStore mifElementStore, ref ParagraphBasedImportResult result, MIF2Config config)
		{
			// One normalizer collects text and inline tags for the whole line across all of its
			// children.
			TagNormalizer tagNormalizer = new TagNormalizer(this.mifImportHelper, mifElementStore.FontCollection, config, false);

			List<string> knownFTagsInStore = new List<string>();
			foreach (MifFont font in mifElementStore.FontCollection.Values)
			{
				knownFTagsInStore.Add(font.FTag);
			}

			// go through the children to see which is a font element, which is a string (text), and which is a char (hyphen)
			foreach (IMifNode ch in this.Children)
			{
				// A Font element changes the active font tag for the text after it, so the
				// children must be handled in document order.
				if (ch.Name == ("Font"))
				{
					tagNormalizer.AppendFontTag((MifElement)ch, mifContentExtractor.GetUniqueFontId);
				}
				else if (ch.Name == ("String"))
				{
					// A String with no attributes, or with no val attribute, adds nothing.
					if (((MifElement)ch).Attributes.Count <= 0)
					{
						continue;
					}
					if (((MifElement)ch).Attributes.Find(x => (x.Name == "val")) == null)
					{
						continue;
					}
					// A backslash in front of > is dropped from the string value.
					string str = ((MifElement)ch).Attributes.Find(x => (x.Name == "val")).Value.Replace("\\>", ">");
					FontFormat ff = new FontFormat();
					MifAttribute bold = ((MifElement)ch).Attributes.Find(x => x.Name == "Bold");
					MifAttribute italic = ((MifElement)ch).Attributes.Find(x => x.Name == "Italic");
					MifAttribute underline = ((MifElement)ch).Attributes.Find(x => x.Name == "underline");
					MifAttribute notInterpretedUnderline = ((MifElement)ch).Attributes.Find(x => x.Name == "notinterpretedunderline");
					MifAttribute subscript = ((MifElement)ch).Attributes.Find(x => x.Name == "subscript");
					MifAttribute superscript = ((MifElement)ch).Attributes.Find(x => x.Name == "superscript");

					// Here a missing format attribute means false, as in ReadElement.
					ff.Bold = (bold != null) && bool.Parse(bold.Value);
					ff.Italic = (italic != null) && bool.Parse(italic.Value);
					ff.Underline = (underline != null) && bool.Parse(underline.Value);
					ff.NotInterpretedUnderline = (notInterpretedUnderline != null) && bool.Parse(notInterpretedUnderline.Value);
					ff.Subscript = (subscript != null) && bool.Parse(subscript.Value);
					ff.Superscript = (superscript != null) && bool.Parse(superscript.Value);

					this.mifImportHelper.AddStringToSectionText(str, ref tagNormalizer, ff);
				}
				else if (ch.Name == ("Char"))
				{
					// Char elements become inline tags; the config decides whether forced hyphens
					// are imported and whether they are imported as a tag.
					this.mifImportHelper.ConvertCharElementsToInlineTags((MifElement)ch, false, ref tagNormalizer, config.ImportForcedHyphens, config.ImportForcedHyphenAsTag);
				}
			}

			// A line of only whitespace or only inline tags yields no section and records no
			// origin.
			if (tagNormalizer.IsNotEntirelyWhiteSpace && tagNormalizer.IsNotEntirelyInlineTag)
			{
				// SectionNumber is one more than the current count, so it equals the section's
				// 1-based position once the section is added. Example: with 4 sections already
				// present, this one gets 5.
				SectionOrigin origin = new SectionOrigin()
				{
					SectionNumber = result.Sections.Count + 1,
					Origin = this.TextSourceType,
					OriginGuid = Guid
				};

				// The section is not segmented. Its meta spans the normalizer's whole length and
				// gets a comment marking it as text line content, plus the section number as a
				// part label.
				var sec = new TranslatableSection(tagNormalizer.GetSectionText(origin), null, SectionSegmentationMode.NoSegmentation, SectionSplitJoinMode.EverythingGoes, true);
				var metaInfo = sec.CreateNewMeta(false, tagNormalizer.Length, 0, SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
				var commentStr = "TextLine content.";
				metaInfo.AddComment(new Comment(commentStr, RentaZoResourceManager.Instance.GetString("DocConverters.MIF2 Converter"), new TimeStamp(DateTime.Now.ToUniversalTime()), 0, CommentOrigin.User, CommentAppliesTo.Row), true);
				metaInfo.PartLabels.Add(origin.SectionNumber);

				result.Sections.Add(sec);
				// Recording the origin in the store links the section number back to this line's
				// guid and source type.
				mifElementStore.AddSectionOrigin(origin);
			}
		}

	}
}
