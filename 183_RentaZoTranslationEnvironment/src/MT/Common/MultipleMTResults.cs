using System.Collections.Generic;
using System.Linq;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT.Common
{
	/// <summary>
	/// The translations of one lookup from several MT providers, gathered per provider (MTManagerBase.Lookup adds them from
	/// engines that run in parallel) and read back per source segment in the order of the engine list.
	/// </summary>
	public class MultipleMTResults
	{
		private readonly List<MTResults> results = new List<MTResults>();

		public void Add(string mtProviderId, TranslationResult[] translations)
		{
			lock (results)
				results.Add(new MTResults(mtProviderId, translations));
		}

		/// <summary>
		/// One entry per engine, in the engines' order: the engine's translation of the segment, an empty result (no translation)
		/// where the engine gave none, so the quality scoring can rank every entry.
		/// </summary>
		public TranslationResult[] GetTranslationsForSegment(int segmentIndex, List<IMTEngine> engines)
		{
			lock (results)
				return engines.Select(engine => results.FirstOrDefault(r => r.MtProviderId == engine.Plugin.PluginID))
					.Select(r => (r?.Translations != null && segmentIndex < r.Translations.Length ? r.GetTranslationAt(segmentIndex) : null) ?? new TranslationResult())
					.ToArray();
		}
	}
}
