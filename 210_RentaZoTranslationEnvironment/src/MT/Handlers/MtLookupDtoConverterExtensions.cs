/*
 * Extension methods convert machine translation lookup DTOs received from the server into the
 * result types the rest of the MT code works with. The batch converters map each element of their
 * array with a per-item converter. The rich-result converter rebuilds the server's exception info
 * as an MtLookupException.
 */
using System.Linq;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationEnvironment.Common.MT;
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Networking.Common.HeavyResources.Converters;
using RentaZo.Networking.Common.Model.MT;
using RentaZo.TranslationEnvironment.MT.DTO;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT.Handlers
{
    public static partial class MtLookupDtoConverterExtensions
    {
        public static ServerMTRichLookupTranslationResult ToServerMtRichLookupTranslationResult(this ServerMtRichLookupTranslationResultDto result)
        {
            var exceptionMessage = string.Empty;
            var exceptionType = string.Empty;
            if (result.ExceptionInfo != null)
            {
                // The inner exception's type is used when there is one, but the message always
                // comes from the outer info. For example, message "Timeout" with inner type
                // "IOException" gives "Timeout IOException".
                exceptionType = result.ExceptionInfo.InnerException == null ? result.ExceptionInfo.ExceptionType : result.ExceptionInfo.InnerException.ExceptionType;
                exceptionMessage = result.ExceptionInfo.Message + " " + exceptionType;
            }

            // A missing translation stays null instead of being converted, and Exception is set
            // only when exception info came with the result.
            return new ServerMTRichLookupTranslationResult(new TranslationResult
            {
                Confidence = result.Confidence,
                ConfidenceProviderName = result.ConfidenceProviderName,
                Info = result.Info,
                Translation = result.Translation == null ? null : SegmentConverter.Convert(result.Translation.ToSegment()),
                Exception = result.ExceptionInfo != null ? new MtLookupException(exceptionMessage, exceptionType) : null
            });
        }
        public static MtLookupResults ToMtLookupResults(this MtLookupResultsDto results)
        {
            // A null Hits array gives null Hits, not an empty array.
            return new MtLookupResults
            {
                Hits = results.Hits?.Select(ToMtHitRemote).ToArray()
            };
        }
        public static ServerMtRichLookupTranslationResults ToServerMtRichLookupTranslationResults(
            this ServerMtRichLookupTranslationResultsDto results)
        {
            // Each result goes through the single-result converter above, and a null Results array
            // stays null.
            return new ServerMtRichLookupTranslationResults
            {
                Results = results.Results?.Select(ToServerMtRichLookupTranslationResult).ToArray()
            };
        }
    }
}
