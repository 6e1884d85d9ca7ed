/*
 * Describes how one imported column is read: a raw meaning code, the column it refers to, a
 * language, condition strings and a preview flag. MeaningRaw is the stored code, and Meaning
 * mirrors it for codes up to Translation and falls back to NotImported above that, so codes such
 * as LengthLimit live only in the raw field. The state is written and read as XML attributes with
 * an optional ConditionStrings child and copied by Clone. ValidateAndSetContent checks the
 * meaning, column and language together before changing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;

namespace RentaZo.DocConverters.MuLiDelimited
{
	[Serializable]
	public class ColumnImportInfo : ICloneable<ColumnImportInfo>, ICloneable
	{
		#region private
		#region constants
		private const string Att_Meaning = "Meaning";
		private const string Att_ForColumn = "ForColumn";
		private const string Att_Lang = "Lang";
		private const string Att_Value = "Value";
		private const string Att_MeaningRaw = "MeaningRaw";
		private const string Tag_ConditionStrings = "ConditionStrings";
		private const string Tag_ConditionString = "ConditionString";
		private const string Att_ShowInPreview = "ShowInPreview";
		#endregion constants
		#endregion private
		#region serializable data members
		[OptionalField]
		private UInt16 meaningRaw = 0;
		private string forColumn;
		private string langCode;
		private bool showInPreview;

		#endregion serializable data members
		#region properties
		public Meanings Meaning { get; set; }
		public UInt16 MeaningRaw {
			get { return this.meaningRaw; }
			set
			{
				// Example: setting 7 (LengthLimit) gives Meaning NotImported while MeaningRaw
				// stays 7, and setting 5 gives Meaning Translation.
				if (value > (UInt16)Meanings.Translation)
					this.Meaning = Meanings.NotImported;
				else
					this.Meaning = (Meanings)value;
				this.meaningRaw = value;
			}
		}

		[OnSerializing]
		void onSerializing(StreamingContext context)
		{
			if (this.meaningRaw > (UInt16)Meanings.Translation)
				this.Meaning = Meanings.NotImported;
		}

		[OnDeserialized]
		void onDeserialized(StreamingContext context)
		{
			// A zero raw code with a nonzero Meaning marks data that lacked the raw field, so the
			// code is taken from the enum value.
			if (this.meaningRaw == 0 && this.Meaning != 0)
				this.meaningRaw = (UInt16)this.Meaning;
		}

		public string ForColumn
		{
			get { return this.forColumn; }
			set
			{
				// The localized all-columns label is stored as an empty string, which condition
				// validation in ColumnMappings treats as applying to every source column.
				if (value == LocalizedStrings.AllColumns)
					this.forColumn = string.Empty;
				else
					this.forColumn = value;
			}
		}

		public string LanguageCode
		{
			get { return this.langCode; }
			set { this.langCode = value; }
		}

		public Language Lang
		{
			get
			{
				return new Language(this.LanguageCode);
			}
			set
			{
				if (value == null)
					this.LanguageCode = null;
				else
					this.LanguageCode = value.LangCode;
			}
		}


		private List<string> conditionStrings = new List<string>();
		public List<string> ConditionStrings { get { return this.conditionStrings; } set { this.conditionStrings = value; } }

		public bool ShowInPreview
		{
			get { return this.showInPreview; }
			set
			{
				this.showInPreview = value;
			}
		}

		public string ConditionStringsForTextBox
		{
			get
			{
				// Joins the strings with commas, quoting any that contain a comma, quote or
				// newline and doubling inner quotes; for example a and b,c give a,"b,c".
				if (MeaningRaw != (ushort)Meanings.Condition)
					return String.Empty;
				StringBuilder sb = new StringBuilder();
				foreach (var curr in this.conditionStrings)
				{
					sb.Append("," + (curr.Contains(',') || curr.Contains('\"') || curr.Contains('\n') ? "\"" + curr.Replace("\"", "\"\"") + "\"" : curr));
				}
				string result = sb.ToString();
				if (result.Length > 0)
				{
					// Drops the leading comma that every appended entry starts with.
					result = result.Substring(1);
				}
				return result;
			}
		}
		#endregion properties

		public enum Meanings
		{
			NotImported = ColumnMeaningValues.NotImported,
			Context = ColumnMeaningValues.Context,
			Comment = ColumnMeaningValues.Comment,
			Condition = ColumnMeaningValues.Condition,
			SourceText = ColumnMeaningValues.SourceText,
			Translation = ColumnMeaningValues.Translation,
		}


		public ColumnImportInfo Clone()
		{
			var result = new ColumnImportInfo
			{
				ForColumn = this.ForColumn,
				Lang = this.Lang,
				MeaningRaw = this.MeaningRaw,
				ConditionStrings = this.conditionStrings == null ? new List<string>() : new List<string>(this.ConditionStrings),
				ShowInPreview = this.ShowInPreview,
			};
			return result;
		}
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public void SaveDataContent(XmlTextWriter writer)
		{
			// Both the enum name and the raw code are written; LoadDataContent prefers MeaningRaw
			// and falls back to the Meaning name.
			writer.WriteAttributeString(Att_Meaning, this.Meaning.ToString());
			writer.WriteAttributeString(Att_ForColumn, this.ForColumn == null ? "" : this.ForColumn);
			writer.WriteAttributeString(Att_Lang, this.Lang == null ? "" : this.Lang.LangCode);
			writer.WriteAttributeString(Att_ShowInPreview, this.ShowInPreview.ToString());
			writer.WriteAttributeString(Att_MeaningRaw, meaningRaw.ToString());
			if (this.ConditionStrings.Count > 0)
				this.saveConditionStrings(writer);
		}

		private void saveConditionStrings(XmlTextWriter writer)
		{
			writer.WriteStartElement(Tag_ConditionStrings);
			foreach (string curr in this.ConditionStrings)
			{
				writer.WriteStartElement(Tag_ConditionString);
				writer.WriteAttributeString(Att_Value, curr);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		public void LoadDataContent(XmlTextReader reader)
		{
			// Enum.Parse also accepts the numeric raw string, so a code like 7 loads even though
			// Meanings defines no member for it.
			if (reader.MoveToAttribute(Att_MeaningRaw))
				this.MeaningRaw = (UInt16)(Meanings)Enum.Parse(typeof(Meanings), reader.Value);
			else if (reader.MoveToAttribute(Att_Meaning))
				MeaningRaw = (UInt16)(Meanings)Enum.Parse(typeof(Meanings), reader.Value);
			if (reader.MoveToAttribute(Att_ForColumn))
				this.forColumn = reader.Value;
			if (reader.MoveToAttribute(Att_Lang) && !string.IsNullOrEmpty(reader.Value))
				this.Lang = new Language(reader.Value);
			if (reader.MoveToAttribute(Att_ShowInPreview))
				this.ShowInPreview = bool.Parse(reader.Value);
			// Moves back from the attributes to the element node so that ReadToDescendant can
			// search its children.
			reader.MoveToElement();
			if (reader.ReadToDescendant(Tag_ConditionStrings))
				this.loadConditionStrings(reader);
		}

		private void loadConditionStrings(XmlReader reader)
		{
			this.conditionStrings = new List<string>();
			// Reads until the closing ConditionStrings tag and collects the Value attribute of
			// each ConditionString element.
			while (!(reader.Name == Tag_ConditionStrings && reader.NodeType == XmlNodeType.EndElement))
			{
				reader.Read();
				if (reader.Name == Tag_ConditionString && reader.NodeType == XmlNodeType.Element)
				{
					if (reader.MoveToAttribute(Att_Value))
					{
						this.conditionStrings.Add(reader.Value);
						reader.MoveToElement();
					}
				}
			}
		}

		public bool ValidateAndSetContent(UInt16 meaning, string forColumn, Language language)
		{
			// Any code not listed, such as 10, leaves validFlag false, so the method returns false
			// without changing state.
			bool validFlag = false;
			// Rules: these first meanings take neither a column nor a language, Comment and
			// Condition may name a column but no language, Translation needs both, and LengthLimit
			// needs a column with any language.
			switch (meaning)
			{
				case ColumnMeaningValues.NotImported:
				case ColumnMeaningValues.Context:
				case ColumnMeaningValues.SourceText:
				case ColumnMeaningValues.SubtitleStart:
				case ColumnMeaningValues.SubtitleEnd:
				case ColumnMeaningValues.InPlaceTranslation:
					if (string.IsNullOrEmpty(forColumn) && language == null)
						validFlag = true;
					break;
				case ColumnMeaningValues.Comment:
				case ColumnMeaningValues.Condition:
					if (language == null)
						validFlag = true;
					break;
				case ColumnMeaningValues.Translation:
					if (!string.IsNullOrEmpty(forColumn) && language != null)
						validFlag = true;
					break;
				case ColumnMeaningValues.LengthLimit:
					validFlag = !string.IsNullOrEmpty(forColumn);
					break;
			}
			if (!validFlag)
				return false;

			// ShowInPreview is reset only when the meaning changes, so an existing preview setting
			// survives when the same meaning is validated again.
			if (MeaningRaw != meaning)
			{
				ShowInPreview = meaning != ColumnMeaningValues.NotImported;
			}

			this.MeaningRaw = meaning;
			this.ForColumn = forColumn;
			this.Lang = language;
			return true;
		}

		public void Reset()
		{
			// Returns to NotImported with no column, no language, no conditions and no preview.
			MeaningRaw = ColumnMeaningValues.NotImported;

			if (ConditionStrings != null)
			{
				this.ConditionStrings.Clear();
			}

			ForColumn = String.Empty;
			Lang = null;
			ShowInPreview = false;
		}
	}
}
