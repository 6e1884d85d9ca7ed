/*
 * Holds the settings for one lookup request: the language pair, source segments with parallel TM
 * source and target arrays, plugin and provider choice and metadata. It adds request-only data on
 * top: a session id, custom properties, a warning callback, a result cache and match settings.
 * Constructors cover single-segment, batch, copy and server-based forms. Each overload taking an
 * MTRequestMetadata chains to the matching overload without it and then sets Metadata, so any
 * setup added to the plain overload also applies to its metadata variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.TranslationEnvironment.MT.DTO;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    public class MTLookupOptions : MTLookupOptionsCommon
    {
		public int LookupSessionId { get; set; }

        public MTLookupCustomPropertyCollection CustomProperties { get; set; }

        public Action LogWarning { get; set; }

        public MTLookupResultCollection Cache { get; set; }

        public bool HasActiveTM { get; set; }

        public int GoodMatchRate { get; set; }

        public MTLookupOptions() { }

		/// <summary>
		/// All constructors except the copy and server ones chain here, so LanguagePair is set
		/// first. LookupUseCase keeps the BatchLookup default from the base class.
		/// </summary>
		public MTLookupOptions(LanguagePair languagePair)
		{
			LanguagePair = languagePair;
		}

		/// <summary>
		/// Copies references, not contents: both instances share the same segment arrays, lists,
		/// callback and property collection. Cache, HasActiveTM and GoodMatchRate are not copied
		/// and stay null, false and 0.
		/// </summary>
		public MTLookupOptions(MTLookupOptions lookupOptions)
		{
			CustomProperties = lookupOptions.CustomProperties;
			IsConcordance = lookupOptions.IsConcordance;
			LanguagePair = lookupOptions.LanguagePair;
			LogWarning = lookupOptions.LogWarning;
			LookupSessionId = lookupOptions.LookupSessionId;
			SourceSegments = lookupOptions.SourceSegments;
			TMSources = lookupOptions.TMSources;
			TMTargets = lookupOptions.TMTargets;

			MTSettingsResourceGuid = lookupOptions.MTSettingsResourceGuid;
			SelectedPluginId = lookupOptions.SelectedPluginId;
			SelectedPluginIdList = lookupOptions.SelectedPluginIdList;
			SelectedAIQEProviderList = lookupOptions.SelectedAIQEProviderList;
			LookupUseCase = lookupOptions.LookupUseCase;
			Metadata = lookupOptions.Metadata;
		}

        /// <summary>
        /// Only the shared base settings are taken. CustomProperties, LogWarning, Cache,
        /// LookupSessionId, HasActiveTM and GoodMatchRate keep their defaults.
        /// </summary>
        public MTLookupOptions(ServerMTLookupOptions serverLookupOptions)
        {
            LanguagePair = serverLookupOptions.LanguagePair;
            IsConcordance = serverLookupOptions.IsConcordance;
            SourceSegments = serverLookupOptions.SourceSegments;
            TMSources = serverLookupOptions.TMSources;
            LookupUseCase = serverLookupOptions.LookupUseCase;
            MTSettingsResourceGuid = serverLookupOptions.MTSettingsResourceGuid;
            SelectedPluginId = serverLookupOptions.SelectedPluginId;
            SelectedPluginIdList = serverLookupOptions.SelectedPluginIdList;
            SelectedAIQEProviderList = serverLookupOptions.SelectedAIQEProviderList;
            TMTargets = serverLookupOptions.TMTargets;
			Metadata = serverLookupOptions.Metadata;
        }

		public MTLookupOptions(LanguagePair languagePair, Segment sourceSegment, bool isConcordance, int lookupSessionId)
			: this(languagePair)
		{
			SourceSegments = new Segment[] { sourceSegment };
			// One-element arrays holding null keep TMSources and TMTargets parallel to the single
			// source segment when no TM segments are given.
			TMSources = new Segment[1];
			TMTargets = new Segment[1];
			IsConcordance = isConcordance;
			LookupSessionId = lookupSessionId;
		}

		public MTLookupOptions(LanguagePair languagePair, Segment sourceSegment)
			: this(languagePair)
		{
			SourceSegments = new Segment[] { sourceSegment };
			TMSources = new Segment[1];
			TMTargets = new Segment[1];
		}

		/// <summary>
		/// IsConcordance stays false in this overload, and Cache is stored by reference.
		/// </summary>
		public MTLookupOptions(LanguagePair languagePair, Segment sourceSegment, int lookupSessionId, MTLookupResultCollection cache, bool hasActiveTM, int goodMatchRate) 
			: this(languagePair)
		{
			SourceSegments = new Segment[] { sourceSegment };
			TMSources = new Segment[1];
			TMTargets = new Segment[1];
			LookupSessionId = lookupSessionId;
			Cache = cache;
			HasActiveTM = hasActiveTM;
			GoodMatchRate = goodMatchRate;
		}

		/// <summary>
		/// The TM arrays are stored as given, and nothing checks their lengths against
		/// sourceSegments.
		/// </summary>
		public MTLookupOptions(LanguagePair languagePair, Segment[] sourceSegments, Segment[] tmSources, Segment[] tmTargets, string selectedPluginId) 
			: this(languagePair)
		{
			SourceSegments = sourceSegments;
			TMSources = tmSources;
			TMTargets = tmTargets;
			SelectedPluginId = selectedPluginId;
            SelectedAIQEProviderList = null;
		}

        public MTLookupOptions(LanguagePair languagePair, Segment[] sourceSegments, Segment[] tmSources, Segment[] tmTargets, List<string> selectedPluginIdList, List<AIQEProviders> aIQEProviderList)
            : this(languagePair)
        {
            SourceSegments = sourceSegments;
            TMSources = tmSources;
            TMTargets = tmTargets;
            SelectedPluginIdList = selectedPluginIdList;
            // SelectedPluginId is filled only when exactly one plugin is chosen. For a null list,
            // null == 1 is false, so SelectedPluginId stays null.
            if (selectedPluginIdList?.Count == 1)
            {
                SelectedPluginId = selectedPluginIdList.First();
            }
            SelectedAIQEProviderList = aIQEProviderList;
        }

		public MTLookupOptions(LanguagePair languagePair, Segment[] sourceSegments, string selectedPluginId)
			: this(languagePair)
		{
			SourceSegments = sourceSegments;
			// Both TM arrays are sized to the segment count and hold only nulls. A null
			// sourceSegments throws NullReferenceException here.
			TMSources = new Segment[sourceSegments.Length];
			TMTargets = new Segment[sourceSegments.Length];
			SelectedPluginId = selectedPluginId;
		}

		public MTLookupOptions(LanguagePair languagePair, Segment sourceSegment, bool isConcordance, int lookupSessionId, MTRequestMetadata metadata)
			: this(languagePair, sourceSegment, isConcordance, lookupSessionId)
		{
			Metadata = metadata;
		}

		public MTLookupOptions(LanguagePair languagePair, Segment sourceSegment, MTRequestMetadata metadata)
			: this(languagePair, sourceSegment)
		{
			Metadata = metadata;
		}

		public MTLookupOptions(LanguagePair languagePair, Segment sourceSegment, int lookupSessionId, MTLookupResultCollection cache, bool hasActiveTM, int goodMatchRate, MTRequestMetadata metadata)
			: this(languagePair, sourceSegment, lookupSessionId, cache, hasActiveTM, goodMatchRate)
		{
			Metadata = metadata;
		}

		public MTLookupOptions(LanguagePair languagePair, Segment[] sourceSegments, Segment[] tmSources, Segment[] tmTargets, string selectedPluginId, MTRequestMetadata metadata)
			: this(languagePair, sourceSegments, tmSources, tmTargets, selectedPluginId)
		{
			Metadata = metadata;
		}

        public MTLookupOptions(LanguagePair languagePair, Segment[] sourceSegments, Segment[] tmSources, Segment[] tmTargets, List<string> selectedPluginIdList, List<AIQEProviders> aIQEProviderList, MTRequestMetadata metadata)
			: this(languagePair, sourceSegments, tmSources, tmTargets, selectedPluginIdList, aIQEProviderList)
		{
			Metadata = metadata;
		}

		public MTLookupOptions(LanguagePair languagePair, Segment[] sourceSegments, string selectedPluginId, MTRequestMetadata metadata)
			: this(languagePair, sourceSegments, selectedPluginId)
		{
			Metadata = metadata;
		}


	}
}
