/*
 * Bundles the outcome of collecting translation units: units keyed first by language and then by
 * context number, along with the completed XPaths, the tag definition collector and the minimum
 * required version.
 */
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiXML
{
	class TranslationUnitsResult
	{
	    public readonly Dictionary<string, Dictionary<int, TranslationUnit>> Units;
	    public readonly string[] CompletedXPaths;
	    public readonly DocConverterFramework.Sdk.TagDefinitionConverter TagDefinitionCollector;
	    public readonly MinRequiredVersion MinRequiredVersion;

		public TranslationUnitsResult(Dictionary<string, Dictionary<int, TranslationUnit>> transUnits,
					  DocConverterFramework.Sdk.TagDefinitionConverter tagDefinitionCollector,
					  string[] completedXPaths, MinRequiredVersion minRequiredVersion)
		{
			Units = transUnits;
			TagDefinitionCollector = tagDefinitionCollector;
			CompletedXPaths = completedXPaths;
			MinRequiredVersion = minRequiredVersion;
		}
	}
}
