/*
 * Serializes MT lookup options for a server project: shared lookup settings from the base class
 * plus the project GUID. The write side emits a flags header, a fixed block of language codes,
 * three segment arrays, two GUIDs and the use-case byte, then the optional plugin id, then a skip
 * region holding the metadata, plugin list and AIQE provider list when any of those is set. The
 * loading constructor follows the same order and uses flags 1 to 5 to decide what to read.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.MT.Common;
using System;
using System.Collections.Generic;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTLookupOptions : MTLookupOptionsCommon, ICompactSerializable
    {
        public Guid ServerProjectGuid { get; set; }

        public ServerMTLookupOptions(MTLookupOptionsCommon lookupOptions, Guid serverProjectGuid) : base(lookupOptions)
        {
            ServerProjectGuid = serverProjectGuid;
        }

        public void CompactSave(ByteBuffer buf)
        {
            // The skip region is opened only when at least one of its three fields is non-null,
            // and the helper is told so up front; for example, a concordance lookup with a plugin
            // id but no metadata or lists sets flags 1 and 2 and writes no region.
            bool mtMetadataIncluded = Metadata != null || SelectedPluginIdList != null || SelectedAIQEProviderList != null;
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, mtMetadataIncluded, false);
            if (IsConcordance)
            {
                helper.SetFlag(1);
            }

            if (SelectedPluginId != null)
            {
                helper.SetFlag(2);
            }

            if (Metadata != null)
            {
                helper.SetFlag(3);
            }

            if (SelectedPluginIdList != null)
            {
                helper.SetFlag(4);
            }

            if (SelectedAIQEProviderList != null)
            {
                helper.SetFlag(5);
            }

            helper.SaveFlags();
            buf.WriteString(LanguagePair.Source.LangCode);
            buf.WriteString(LanguagePair.Target.LangCode);
            buf.CompactSaveArray(this.SourceSegments, true, (Segment item, ByteBuffer b) => { item.CompactSave(b); }, false, null);
            buf.CompactSaveArray(this.TMSources, true, (Segment item, ByteBuffer b) => { item.CompactSave(b); }, false, null);
            buf.CompactSaveArray(this.TMTargets, true, (Segment item, ByteBuffer b) => { item.CompactSave(b); }, false, null);
            buf.WriteGUID(MTSettingsResourceGuid);
            buf.WriteGUID(ServerProjectGuid);
            // The use case is stored as one byte, so its numeric value has to fit in 0 to 255 to
            // come back unchanged.
            buf.WriteByte((byte)LookupUseCase);
            if (SelectedPluginId != null)
            {
                buf.WriteString(SelectedPluginId);
            }

            if (mtMetadataIncluded)
            {
                // Inside the region the three optional fields follow in a fixed order, each gated
                // by its own flag, and the provider list is written as strings produced by
                // AIQEProviderConverter.
                helper.StartSkipBytesRegion();
                if (Metadata != null)
                {
                    Metadata.CompactSave(buf);
                }

                if (SelectedPluginIdList != null)
                {
                    buf.CompactSaveArray(this.SelectedPluginIdList, false, (string item, ByteBuffer b) => { buf.WriteString(item); }, false, null);
                }

                if (SelectedAIQEProviderList != null)
                {
                    buf.CompactSaveArray(AIQEProviderConverter.ProvidersToString(this.SelectedAIQEProviderList), false, (string item, ByteBuffer b) => { buf.WriteString(item); }, false, null);
                }

                helper.EndSkipBytesRegion();
            }
        }

        public ServerMTLookupOptions(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            IsConcordance = helper.IsFlagSet(1);

            string langCodeSource = buf.ReadString();
            string langCodeTarget = buf.ReadString();
            LanguagePair = new LanguagePair(langCodeSource, langCodeTarget);
            SourceSegments = buf.CreateAndCompactLoadArray(true, (ByteBuffer b) => { return new Segment(b); });
            TMSources = buf.CreateAndCompactLoadArray(true, (ByteBuffer b) => { return new Segment(b); });
            TMTargets = buf.CreateAndCompactLoadArray(true, (ByteBuffer b) => { return new Segment(b); });
            MTSettingsResourceGuid = buf.ReadGUID();
            ServerProjectGuid = buf.ReadGUID();
            LookupUseCase = (MTLookupUseCase)buf.ReadByte();
            if (helper.IsFlagSet(2))
            {
                SelectedPluginId = buf.ReadString();
            }
            
            // Metadata is reset here so it is null whenever the buffer has no skip region or flag
            // 3 is clear.
            Metadata = null;
            // Flags 3 to 5 are consulted only inside a skip region, matching the writer, which
            // sets them only when it opens one.
            if (helper.GetSkipBytes())
            {
                if (helper.IsFlagSet(3))
                {
                    Metadata = new MTRequestMetadata(buf);
                }

                if (helper.IsFlagSet(4))
                {
                    SelectedPluginIdList = new List<string>(buf.CreateAndCompactLoadArrayString(false));
                }

                if (helper.IsFlagSet(5))
                {
                    SelectedAIQEProviderList = AIQEProviderConverter.StringsToProviders(new List<string>(buf.CreateAndCompactLoadArrayString(false)));
                }

                helper.SkipToEndOfSkipRegion();
            }
        }
    }
}
