using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
	/// <summary>
	/// The font substitution settings of one script family: its substitution font (null if none is
	/// chosen) and the exceptions whose target languages belong to the family.
	/// </summary>
	public class FstScriptFamily
	{
		public string SubstitutionFontName;

		public List<FstExceptions> SubstitutionExceptions;
	}
}
