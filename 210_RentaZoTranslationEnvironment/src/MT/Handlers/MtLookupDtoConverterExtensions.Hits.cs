// The other half of MtLookupDtoConverterExtensions (in no part of the first commit): ToMtHitRemote, which
// ToMtLookupResults hands each MT hit of a server lookup to. A hit with a translated segment becomes a hit of the
// plug-in that made it; a hit without one carries its exceptions, as the rich lookup result does (the inner
// exception's type where there is one).
using System;
using System.Linq;
using RentaZo.MTInterfaces;
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Networking.Common.HeavyResources.Converters;
using RentaZo.Networking.Common.Model.MT;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.TranslationEnvironment.MT.Handlers
{
    public static partial class MtLookupDtoConverterExtensions
    {
        public static MTHitRemote ToMtHitRemote(this MtHitRemoteDto hit)
        {
            if (hit.TranslatedSegment == null)
            {
                Exception[] exceptions = (hit.ExceptionInfos ?? new ExceptionInfo[0]).Select(info =>
                {
                    string type = info.InnerException == null ? info.ExceptionType : info.InnerException.ExceptionType;
                    return (Exception)new MtLookupException(info.Message + " " + type, type);
                }).ToArray();
                return new MTHitRemote(null, exceptions);
            }

            MachineTranslatableHit translated = new MachineTranslatableHit(
                hit.SourceSegment == null ? null : hit.SourceSegment.ToSegment(),
                new TranslationResult
                {
                    Confidence = hit.Confidence,
                    ConfidenceProviderName = hit.ConfidenceProviderName,
                    Info = hit.Info,
                    Translation = SegmentConverter.Convert(hit.TranslatedSegment.ToSegment())
                },
                hit.PluginName,
                hit.PluginID);
            return new MTHitRemote(translated, null);
        }
    }
}
