/*
 * Base class for lookup option objects, holding the settings that client and server lookups share:
 * language pair, segments with parallel TM arrays, concordance flag, settings resource id, plugin
 * and provider choice, use case and metadata.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.MT.Common
{
	public abstract class MTLookupOptionsCommon
	{
        public enum MTLookupUseCase
		{
			InteractiveLookup = 0,
			BatchLookup = 1,
		}

		public LanguagePair LanguagePair { get; set; }

		public Segment[] SourceSegments { get; set; }

		public Segment[] TMSources { get; set; }

		public Segment[] TMTargets { get; set; }

		public bool IsConcordance { get; set; }

		public Guid MTSettingsResourceGuid { get; set; }

		public string SelectedPluginId { get; set; }

		public List<string> SelectedPluginIdList { get; set; }

		public List<AIQEProviders> SelectedAIQEProviderList { get; set; }

		/// <summary>
		/// The initializer makes BatchLookup the default, even though default(MTLookupUseCase) is
		/// InteractiveLookup, value 0.
		/// </summary>
		public MTLookupUseCase LookupUseCase { get; set; } = MTLookupUseCase.BatchLookup;

		public MTRequestMetadata Metadata { get; set; }

		public MTLookupOptionsCommon() { }

		/// <summary>
		/// Shallow copy: arrays, lists and metadata are shared with the source object, so a change
		/// to an element through one instance shows in the other.
		/// </summary>
		public MTLookupOptionsCommon(MTLookupOptionsCommon mtLookupOptionsCommon)
		{
			LanguagePair = mtLookupOptionsCommon.LanguagePair;
			SourceSegments = mtLookupOptionsCommon.SourceSegments;
			TMSources = mtLookupOptionsCommon.TMSources;
			TMTargets = mtLookupOptionsCommon.TMTargets;
			IsConcordance = mtLookupOptionsCommon.IsConcordance;
			MTSettingsResourceGuid = mtLookupOptionsCommon.MTSettingsResourceGuid;
			SelectedPluginId = mtLookupOptionsCommon.SelectedPluginId;
			SelectedPluginIdList = mtLookupOptionsCommon.SelectedPluginIdList;
			SelectedAIQEProviderList = mtLookupOptionsCommon.SelectedAIQEProviderList;
			LookupUseCase = mtLookupOptionsCommon.LookupUseCase;
			Metadata = mtLookupOptionsCommon.Metadata;

		}

	}
}
