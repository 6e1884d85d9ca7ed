using System;
using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
	/// <summary>
	/// A font substitution exception: for the target languages, the source fonts are replaced by the target font.
	/// </summary>
	public class FstExceptions
	{
		public bool belongsToFamily;

		public List<string> TargetLanguageList;

		public List<string> SourceFontNames;

		public string TargetFontName;
	}
}
