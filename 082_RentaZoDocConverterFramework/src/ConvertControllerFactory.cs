/*
 * Picks an import controller by converter kind and links the two, so the converter reaches its
 * segment matcher through that controller.
 */
using RentaZo.Common;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;

namespace RentaZo.DocConverterFramework
{
	public class ConvertControllerFactory
	{
		public static ConvertControllerBase CreateConvertController(ImportTask importTask, ISegmentMatcher segmentMatcher, IProgressContext progressListener, ConverterPool converterPool)
		{
			IDocumentConverter converter = DocumentConverterFactory.GetConverterForConfiguration(importTask.ImportOptions.ImportConfig, converterPool);

			ConvertControllerBase controller = null;
			// Converters implementing ICharacterBasedConverter get the character-based controller;
			// every other converter gets the paragraph-based one.
			if (converter is ICharacterBasedConverter)
			{
				controller = new CharacterBasedConvertController(importTask, segmentMatcher, progressListener, converterPool);
			}	
			else
			{
				controller = new ParagraphBasedConvertController(importTask, segmentMatcher, progressListener, converterPool);
			}
			
			// Sets the new controller as the converter's segment matcher provider.
			converter.SegmentMatcherProvider = controller;
			return controller;
		}

		public static IDocumentConverter CreateConverterThroughController(ImportTask importTask, IProgressContext progressListener)
		{
			// Passes null for the matcher and the converter pool and returns only the controller's
			// converter.
			return ConvertControllerFactory.CreateConvertController(importTask, null, progressListener, null).DocumentConverter;
		}
	}
}
