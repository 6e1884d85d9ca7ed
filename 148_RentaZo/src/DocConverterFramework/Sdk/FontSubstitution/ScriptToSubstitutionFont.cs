using System;

namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
	/// <summary>
	/// The font used in place of the fonts of a script family.
	/// </summary>
	public class ScriptToSubstitutionFont
	{
		public ScriptFamiliesEnum ScriptFamilyNameEnum;

		public string SubstitutionFontName;
	}
}
