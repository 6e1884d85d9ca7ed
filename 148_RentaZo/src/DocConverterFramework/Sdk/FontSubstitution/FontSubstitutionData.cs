using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
	/// <summary>
	/// Font substitution settings (a project resource): the fonts known to the settings, the exceptions, and
	/// the substitution font for each script family. Stored as XML and sent with the export information.
	/// </summary>
	public class FontSubstitutionData : IDataWithTimestamp
	{
		public DateTime Timestamp { get; set; }

		private List<string> fontNameList;

		public List<FstExceptions> exceptionList;

		public List<ScriptToSubstitutionFont> scriptsToSubstitutionFontNameList;

		public List<string> FontNameList
		{
			get { return fontNameList; }
			set { fontNameList = value; }
		}

		public object Data => this;

		/// <summary>
		/// For (de)serialization; the lists are filled by the serializer or by InitializeEmptyFields.
		/// </summary>
		public FontSubstitutionData()
		{
		}

		/// <summary>
		/// New settings: empty ones have no script families; others list every script family with no
		/// substitution font chosen yet.
		/// </summary>
		public FontSubstitutionData(bool empty)
		{
			InitializeEmptyFields();
			if (!empty)
				scriptsToSubstitutionFontNameList.AddRange(Enum.GetValues(typeof(ScriptFamiliesEnum)).Cast<ScriptFamiliesEnum>()
					.Select(f => new ScriptToSubstitutionFont { ScriptFamilyNameEnum = f }));
		}

		public static FontSubstitutionData CreateEmptyData()
		{
			return new FontSubstitutionData(true);
		}

		/// <summary>
		/// Replaces lists missing after deserialization with empty ones.
		/// </summary>
		public void InitializeEmptyFields()
		{
			fontNameList = fontNameList ?? new List<string>();
			exceptionList = exceptionList ?? new List<FstExceptions>();
			scriptsToSubstitutionFontNameList = scriptsToSubstitutionFontNameList ?? new List<ScriptToSubstitutionFont>();
		}
	}
}
