/*
 * Models a MIF paragraph with the extra data the import tracks for it: a guid, its document order,
 * the text rect and footnote it belongs to, its source kind and table id, and the conditions it
 * sits in. ReadElement parses the element while updateFontFormat, passed as a callback, keeps the
 * current and default font formats up to date. It then restores the marker children that
 * addExtraChildElements writes and removes them. GetOpenedParaLineCondition and
 * UpdateConditionIsShownState then work out from the conditions whether the paragraph's text is
 * shown.
 */
using System;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.Linq;
namespace RentaZo.DocConverters.MIF2
{
	public class MifPara : MifElement, IHaveGuid
	{
		public Guid Guid { get; private set; }
		private int orderInDocument = -1;
		/// <summary>
		/// -1 means no text rect or footnote id was assigned; ReadElement restores both from their
		/// markers when the values parse.
		/// </summary>
		public int TextRectID = -1;
		public int FNoteID = -1;
		public string Unique { get; private set; }
		/// <summary>
		/// Stays UnDefined unless it is set or restored from the serialized name.
		/// </summary>
		private ParaSource sourceName = ParaSource.UnDefined;
		private int sourceID = -1;
		public List<String> InConditions = new List<String>();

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

		public ParaSource SourceName
		{
			get
			{
				return this.sourceName;
			}
			set
			{
				this.sourceName = value;
			}
		}

		public int SourceID
		{
			get
			{
				// The stored id is exposed only for table paragraphs and every other source reads
				// -1, so addExtraChildElements writes -1 for them.
				if (this.SourceName == ParaSource.Tbl)
				{
					return this.sourceID;
				}
				else
				{
					return -1;
				}
			}
			set
			{
				this.sourceID = value;
			}
		}

		public override TextSourceType TextSourceType
		{
			get
			{
				return TextSourceType.Para;
			}
		}

		private bool alreadyImported;
		public bool AlreadyImported
		{
			get
			{
				return this.alreadyImported;
			}
			set
			{
				this.alreadyImported = value;
			}
		}

		public MifPara()
		{

		}

		/// <summary>
		/// Lets a caller keep a known guid instead of a newly generated one.
		/// </summary>
		public MifPara(Guid guid)
		{
			Guid = guid;
		}

		public static MifPara ReadElement(XmlReader orig, MifElementStore mifElementStore = null, FontFormat currentFormat = default(FontFormat), FontFormat defaultFormat = default(FontFormat))
		{
			// copy main properties
			MifPara ourPara = new MifPara();
			// ourPara only supplies the font format callback to the generic reader; the paragraph
			// that is returned is the new instance built from the result.
			MifElement basicElement = MifElement.ReadElement(orig, mifElementStore, currentFormat, defaultFormat, ourPara.updateFontFormat);

			MifPara para = new MifPara()
			{
				Name = basicElement.Name,
				IsEmpty = basicElement.IsEmpty,
				Attributes = basicElement.Attributes,
				Children = basicElement.Children,
				Guid = Guid.NewGuid()
			};

			//serializations look a little different than what mif import asks for, so we have to read the data fields to ind the guid,the order in document,
			//that has been a para textline before etc even after they went through a serialize&deserialize cycle

			para.Unique = para.GetChildsValueWhenExists("Unique", "val", string.Empty).First();

			// Each marker is looked up with a placeholder default to tell whether it exists.
			// Numeric values are applied only when they parse, so a bad number keeps the field's
			// -1, while new Guid throws FormatException on invalid text. Unique falls back to an
			// empty string when absent.
			if (para.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				para.Guid = new Guid(para.GetChildsValueWhenExists("mmqGeneratedGuid", "val", string.Empty).First());
			}

			if (para.GetChildsValueWhenExists("mmqSerializationTextRectID", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				int textRectID = -1;
				if (int.TryParse(para.GetChildsValueWhenExists("mmqSerializationTextRectID", "val", string.Empty).First(), out textRectID))
				{
					para.TextRectID = textRectID;
				}
			}

			if (para.GetChildsValueWhenExists("mmqSerializationFNoteID", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				int fnoteID = -1;
				if (int.TryParse(para.GetChildsValueWhenExists("mmqSerializationFNoteID", "val", string.Empty).First(), out fnoteID))
				{
					para.FNoteID = fnoteID;
				}
			}

			if (para.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				int ordid = -1;
				if (int.TryParse(para.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", string.Empty).First(), out ordid))
				{
					para.OrderInDocument = ordid;
				}
			}

			if (para.GetChildsValueWhenExists("mmqSerializationSourceName", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				// Enum.Parse throws ArgumentException when the stored name is not a ParaSource
				// member.
				para.SourceName = (ParaSource)Enum.Parse(typeof(ParaSource), para.GetChildsValueWhenExists("mmqSerializationSourceName", "val", string.Empty).First());
			}

			if (para.GetChildsValueWhenExists("mmqSerializationSourceID", "val", "mmqDummyValue").First() != "mmqDummyValue")
			{
				int srcid = -1;
				if (int.TryParse(para.GetChildsValueWhenExists("mmqSerializationSourceID", "val", string.Empty).First(), out srcid))
				{
					para.SourceID = srcid;
				}
			}

			// Empty condition names are dropped, so an empty list marker leaves InConditions
			// empty.
			if (para.Children.Find(x => x.Name == ("mmqSerializationInConditionsList")) != null)
			{
				foreach (string ch in ((MifElement)para.Children.Find(x => x.Name == ("mmqSerializationInConditionsList"))).GetChildsValueWhenExists("String", "val", ""))
				{
					if (!string.IsNullOrEmpty(ch))
					{
						para.InConditions.Add(ch);
					}
				}
			}


			//remove our temporary serialization structures
			para.Children.RemoveAll(x => x.Name == ("mmqSerializationFNoteID") ||
				x.Name == ("mmqGeneratedGuid") ||
				x.Name == ("mmqSerializationTextRectID") ||
				x.Name == ("mmqSerializationOrderInDocument") ||
				x.Name == ("mmqSerializationSourceName") ||
				x.Name == ("mmqSerializationSourceID") ||
				x.Name == ("mmqSerializationInConditionsList"));

			return para;
		}


		/// <summary>
		/// ReadElement reads back every value written here under the same marker name; the
		/// condition list gets a wrapper with one String child per name, written even when the list
		/// is empty.
		/// </summary>
		protected override void addExtraChildElements(XmlTextWriter dest)
		{
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationTextRectID", "val", TextRectID.ToString());
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationFNoteID", "val", FNoteID.ToString());
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationOrderInDocument", "val", OrderInDocument.ToString());
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationSourceName", "val", SourceName.ToString());
			this.mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationSourceID", "val", SourceID.ToString());
			dest.WriteStartElement("mmqSerializationInConditionsList");
			foreach (string cond in InConditions)
			{
				this.mifImportHelper.WriteElementWithAttribute(dest, "String", "val", cond);
			}
			dest.WriteEndElement();
		}


		/// <summary>
		/// Called for elements met while reading. A paragraph tag loads its formats from the
		/// paragraph catalog, and an inline Pgf loads them from its own definition; either way the
		/// result also becomes the new default. A Font element without an FTag first resets the
		/// current format to that default and then applies its own settings, so untagged font
		/// changes start from the paragraph's format.
		/// </summary>
		private void updateFontFormat(MifElement element, MifElementStore mifElementStore, FontFormat currentFontFormat, FontFormat defaultFontFormat)
		{
			FontFormatHelper ffh = new FontFormatHelper(this.mifImportHelper);
			if (element.Name == ("PgfTag") && element.Attributes.Find(x => (x.Name == "val")) != null)
			{
				ffh.GetFontFormatsFromPgfCatalog(element.Attributes.Find(x => (x.Name == "val")).Value, mifElementStore, currentFontFormat);
				defaultFontFormat.SetValues(currentFontFormat);
			}
			else if (element.Name == ("Pgf"))
			{
				XmlDocument xd;
				element.ConvertMifElementToXmlDocument(out xd);
				ffh.GetFontFormatsFromPgf(xd, currentFontFormat);
				defaultFontFormat.SetValues(currentFontFormat);
			}
			else if (element.Name == ("Font"))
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
		/// Scans the ParaLine children in order, so the last Conditional or Unconditional wins and
		/// the descriptor holds the condition state still open at the paragraph's end. Example: a
		/// Conditional with A in the first line followed by an Unconditional in the second leaves
		/// no condition names.
		/// </summary>
		public ValidConditionDescriptor GetOpenedParaLineCondition()
		{
			ValidConditionDescriptor descriptor = new ValidConditionDescriptor();
			foreach(IMifNode pl in this.Children.Where(x => x.Name == "ParaLine"))
			{
				foreach (IMifNode p in ((MifElement)pl).Children)
				{
					if (p.Name == "Conditional")
					{
						descriptor.InConditionNames = ((MifElement)p).GetChildsValueWhenExists("InCondition", "val", "");
					}
					else if (p.Name == "Unconditional")
					{
						descriptor.InConditionNames.Clear();
					}

				}
			}
			return descriptor;
		}


		/// <summary>
		/// The checks run in a fixed order and the first match decides. A deleted track change
		/// marker with no added marker hides the text. Either config flag then shows everything. A
		/// table paragraph whose own non-empty row conditions are hidden is hidden at row level,
		/// and a just found Unconditional shows the text. Otherwise a list with a non-empty first
		/// name is evaluated, and an empty one inherits: shown if nobody has set the state yet or
		/// it is currently shown.
		/// </summary>
		public ConditionIsShownByWhom UpdateConditionIsShownState(ConditionIsShownByWhom currentShown, MifElementStore mifElementStore, List<string> inConds, bool unConditionalJustFound, bool configImportHiddenPages, bool configImportHiddenTexts)
		{
			bool hasChangesDeleted = false;
			bool hasAddOn = false;

			// These are substring checks, so any condition whose name contains the marker counts.
			// Example: X_CHANGES_DELETED alone returns hidden, but adding a name that contains
			// _TRACK_CHANGES_ADDED lets the checks continue.
			foreach (string cond in inConds)
			{
				if (cond.Contains("_CHANGES_DELETED"))
				{
					hasChangesDeleted = true;
				}
				if (cond.Contains("_TRACK_CHANGES_ADDED"))
				{
					hasAddOn = true;
				}
			}
			if (hasChangesDeleted && !hasAddOn)
			{
				return new ConditionIsShownByWhom(false, ConditionIsShownSetBy.OrdinaryCondition);
			}


			if (configImportHiddenPages || configImportHiddenTexts)
			{
				return new ConditionIsShownByWhom(true, ConditionIsShownSetBy.OrdinaryCondition);
			}

			if (this.SourceName == ParaSource.Tbl)
			{
				bool rowConditionShown = mifImportHelper.ConditionIsShown(mifElementStore, this.InConditions);
				if (!rowConditionShown && this.InConditions.Count != 0)
				{
					return new ConditionIsShownByWhom(false, ConditionIsShownSetBy.RowLevelCondition);
				}
			}

			if (unConditionalJustFound)
			{
				return new ConditionIsShownByWhom(true, ConditionIsShownSetBy.OrdinaryCondition);
			}

			// The conditional operator binds last, so the whole left part only chooses between
			// evaluating inConds and inheriting from currentShown.
			bool inShown = inConds.Count() > 0 && !string.IsNullOrEmpty(inConds.First()) ? this.mifImportHelper.ConditionIsShown(mifElementStore, inConds) : currentShown.ConditionIsShownSetBy == ConditionIsShownSetBy.Nobody || currentShown.ConditionIsShown;
			return new ConditionIsShownByWhom(inShown, ConditionIsShownSetBy.OrdinaryCondition);
		}



	}
}
