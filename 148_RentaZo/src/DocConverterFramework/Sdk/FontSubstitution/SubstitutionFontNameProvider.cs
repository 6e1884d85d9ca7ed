using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
	/// <summary>
	/// Gives the font that replaces a font of the document for one target language: the target font
	/// of an exception that lists the font, else the substitution font of the language's script
	/// family, else the font itself.
	/// </summary>
	public class SubstitutionFontNameProvider
	{
		private readonly string substitutionFontName;

		private readonly List<FstExceptions> exceptions;

		public SubstitutionFontNameProvider(string substitutionFontName, List<FstExceptions> exceptions)
		{
			this.substitutionFontName = substitutionFontName;
			this.exceptions = exceptions;
		}

		public bool HasSubstitution => !string.IsNullOrEmpty(substitutionFontName) || exceptions.Count > 0;

		public string GetSubstitutionFontName(string fontName)
		{
			var exception = exceptions.FirstOrDefault(e => e.SourceFontNames != null && e.SourceFontNames.Contains(fontName));
			if (exception != null)
				return exception.TargetFontName;
			return string.IsNullOrEmpty(substitutionFontName) ? fontName : substitutionFontName;
		}
	}
}
