/*
 * Contract for a manager of machine translation plugins that is mostly queried per language pair:
 * pre-translation plugin names, ids and data, AIQE providers, icons, whether a pair is supported,
 * how many plugins are available, and whether any engine supports fuzzy correction. Lookup returns
 * hits synchronously and reports failures through an out array of exceptions. RichLookupAsync
 * translates bundles asynchronously and takes a cancellation token. StoreTranslationResult passes
 * source and target segment arrays for one document.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.MT.DTO;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.MTInterfaces;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.MT.Common
{
	public interface IMTManagerCommon
	{
        string GetPreTranslationPluginName(LanguagePair languagePair, string selectedPluginId);
        SimplePluginData[] GetEveryMTPluginData(LanguagePair languagePair);
        List<string> GetPreTranslationPluginIds(LanguagePair languagePair);
		List<AIQEProviders> GetAIQEProviders(LanguagePair languagePair);
		Image GetPluginIcon(string pluginId);
		bool IsLangPairSupported(LanguagePair languagePair);
		int AvailablePlugins(LanguagePair languagePair);

		MachineTranslatableHit[] Lookup(MTLookupOptions lookupOptions, out System.Exception[] exceptions);
		Task<TranslationResult[]> RichLookupAsync(MTRichLookupOptions mTRichLookupOptions,
            IReadOnlyList<TranslationBundle> translationBundles,
            CancellationToken cancellationToken);
        MTStoreTranslationResult StoreTranslationResult(LanguagePair languagePair, System.Guid documentGuid, Segment[] source, Segment[] target);
        bool AnyEngineSupportsFuzzyCorrection(LanguagePair languagePair);
    }
}
