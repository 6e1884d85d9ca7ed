/*
 * Holds a set of boolean import options plus a list of background colors, and moves them between
 * instances and XML. CopyData copies every setting from another instance, refilling this object's
 * own color list rather than sharing the other's. SaveDataContent writes the flags as attributes
 * on the element the writer currently has open, then a child element with one entry per color.
 * LoadDataContent reads that same layout back, so the reader must be positioned on the matching
 * element. An attribute that is absent leaves the current value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml;

using Bridarix.Utils;

namespace RentaZo.DocConverters.MuLiDelimited
{
	[Serializable]
	public class ExcelConfigOptions
	{
		#region XML data attributes and tags

		private const string Att_ExcludeHiddenRows = "ExcludeHiddenRows";
		private const string Tag_ExcludedBgColors = "ExcludedBgColors";
		private const string Tag_Color = "Color";
		private const string Att_R = "Red";
		private const string Att_G = "Green";
		private const string Att_B = "Blue";

		private const string Att_ImportHiddenSheets = "ImportHiddenSheets";
		private const string Att_ImportIfBackground = "ImportIfBackground";
		private const string Att_ImportFormulas = "ImportFormulas";
		private const string Att_OverwriteIgnoredFormulas = "OverwriteIgnoredFormulas";
		private const string Att_MaintainInlineFormatting = "MaintainInlineFormatting";

		#endregion

		#region Data members

		bool excludeHiddenRows = true;

		public bool ExcludeHiddenRows
		{
			get { return excludeHiddenRows; }
			set { excludeHiddenRows = value; }
		}

		List<Color> excludedBackgroundColors = new List<Color>();

		public List<Color> ExcludedBackgroundColors
		{
			get { return excludedBackgroundColors; }
			set { excludedBackgroundColors = value; }
		}

		bool importHiddenSheets;

		public bool ImportHiddenSheets
		{
			get { return importHiddenSheets; }
			set { importHiddenSheets = value; }
		}

		/// <summary>
		/// Lets serialized data that lacks this field still deserialize. The field then keeps the
		/// type default of false, because field initializers do not run during deserialization.
		/// </summary>
		[OptionalField]
		bool importFormulas;

		public bool ImportFormulas
		{
			get { return importFormulas; }
			set { importFormulas = value; }
		}

		/// <summary>
		/// Although initialized to true, this becomes false when loaded from serialized data that
		/// predates the field.
		/// </summary>
		[OptionalField]
		bool overwriteIgnoredFormulas = true;

		public bool OverwriteIgnoredFormulas
		{
			get { return overwriteIgnoredFormulas; }
			set { overwriteIgnoredFormulas = value; }
		}

		[OptionalField]
		bool importIfBackground;

		public bool ImportIfBackground
		{
			get { return importIfBackground; }
			set { importIfBackground = value; }
		}

		[OptionalField]
		bool maintainInlineFormatting = true;

		public bool MaintainInlineFormatting
		{
			get { return maintainInlineFormatting; }
			set { maintainInlineFormatting = value; }
		}

		#endregion

		#region Methods

		public void CopyData(ExcelConfigOptions other)
		{
			ExcludeHiddenRows = other.ExcludeHiddenRows;
			ImportHiddenSheets = other.ImportHiddenSheets;

			ImportFormulas = other.ImportFormulas;
			OverwriteIgnoredFormulas = other.OverwriteIgnoredFormulas;

			ImportIfBackground = other.ImportIfBackground;
			// Clearing and refilling keeps this instance's list object, so callers holding a
			// reference to it see the new colors.
			ExcludedBackgroundColors.Clear();
			ExcludedBackgroundColors.AddRange(other.ExcludedBackgroundColors);
			maintainInlineFormatting = other.maintainInlineFormatting;
		}

		public void SaveDataContent(XmlTextWriter writer)
		{
			// Boolean.ToString produces "True" or "False", which Boolean.Parse in LoadDataContent
			// accepts.
			writer.WriteAttributeString(Att_ExcludeHiddenRows, ExcludeHiddenRows.ToString());
			writer.WriteAttributeString(Att_ImportHiddenSheets, ImportHiddenSheets.ToString());
			writer.WriteAttributeString(Att_ImportFormulas, ImportFormulas.ToString());
			writer.WriteAttributeString(Att_OverwriteIgnoredFormulas, OverwriteIgnoredFormulas.ToString());
			writer.WriteAttributeString(Att_ImportIfBackground, ImportIfBackground.ToString());
			writer.WriteAttributeString(Att_MaintainInlineFormatting, MaintainInlineFormatting.ToString());

			writer.WriteStartElement(Tag_ExcludedBgColors);
			foreach (Color c in ExcludedBackgroundColors)
			{
				writer.WriteStartElement(Tag_Color);
				// Only red, green and blue are written, so alpha is not stored. Loaded colors
				// always come back fully opaque.
				writer.WriteAttributeString(Att_R, c.R.ToString());
				writer.WriteAttributeString(Att_G, c.G.ToString());
				writer.WriteAttributeString(Att_B, c.B.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		public void LoadDataContent(XmlTextReader reader)
		{
			// Cleared first so the list holds only the colors found in this XML, even when the
			// color element is missing.
			ExcludedBackgroundColors.Clear();
			if (reader.MoveToAttribute(Att_ExcludeHiddenRows))
			{
				ExcludeHiddenRows = Boolean.Parse(reader.Value);
			}
			if (reader.MoveToAttribute(Att_ImportHiddenSheets))
			{
				ImportHiddenSheets = Boolean.Parse(reader.Value);
			}
			if (reader.MoveToAttribute(Att_ImportFormulas))
			{
				ImportFormulas = Boolean.Parse(reader.Value);
			}
			if (reader.MoveToAttribute(Att_OverwriteIgnoredFormulas))
			{
				OverwriteIgnoredFormulas = Boolean.Parse(reader.Value);
			}
			if (reader.MoveToAttribute(Att_ImportIfBackground))
			{
				ImportIfBackground = Boolean.Parse(reader.Value);
			}
			if (reader.MoveToAttribute(Att_MaintainInlineFormatting))
			{
				MaintainInlineFormatting = Boolean.Parse(reader.Value);
			}

			// Returns from the last attribute to the element itself so ReadToDescendant searches
			// that element's children.
			reader.MoveToElement();

			if (reader.ReadToDescendant(Tag_ExcludedBgColors))
			{
				if (reader.ReadToDescendant(Tag_Color))
				{
					do
					{
						// Attributes are read by position, so they must be the first three and in
						// red, green, blue order, as SaveDataContent writes them. Color.FromArgb
						// throws for values outside 0 to 255.
						reader.MoveToNextAttribute();
						Int32 r = Int32.Parse(reader.Value);
						reader.MoveToNextAttribute();
						Int32 g = Int32.Parse(reader.Value);
						reader.MoveToNextAttribute();
						Int32 b = Int32.Parse(reader.Value);
						reader.MoveToElement();
				
						ExcludedBackgroundColors.Add(Color.FromArgb(r, g, b));
					}
					while (reader.ReadToNextSibling(Tag_Color));
				}
			}
		}

		#endregion

		#region Extras for convenience
		/// <summary>
		/// True when exactly one condition holds, like an exclusive or. Example: ImportIfBackground
		/// is false and opaque white (255,255,255) is in the list gives true. Both true or both
		/// false gives false.
		/// </summary>
		public bool IsEmptyCellIgnored
		{
			get
			{
				return (ImportIfBackground && !ExcludedBackgroundColors.Contains(Color.FromArgb(255, 255, 255, 255)))
					|| (!ImportIfBackground && ExcludedBackgroundColors.Contains(Color.FromArgb(255, 255, 255, 255)));
			}
		}
		#endregion
	}
}
