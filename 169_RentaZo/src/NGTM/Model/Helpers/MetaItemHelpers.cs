/*
 * Translates RentaZo metadata property names and types into the ones NGTM uses. Eleven fixed names
 * map to double-underscore field names, and any other name passes through unchanged, so custom
 * properties keep their names.
 */
using System;
using RentaZo.TranslationMemory.Common;

namespace NGTM.Model.Helpers
{
    public static class MetaItemHelpers
    {
        public static string ToNGTMMetaName(this string rentaZoMetaName)
        {
            // Matching is exact and case-sensitive, so "CreationDate" is not mapped and passes
            // through as is. A null name also reaches the default branch and returns null.
            switch (rentaZoMetaName)
            {
                case "creationdate": return "__creationDate";
                case "creationid": return "__creatingUser";
                case "mq-subject": return "__subject";
                case "mq-domain": return "__domain";
                case "mq-client": return "__clientID";
                case "mq-project": return "__projectID";
                case "mq-document": return "__document";
                case "changedate": return "__modifTime";
                case "changeid": return "__modifUser";
                case "mq-fromalignment": return "__fromAlignment";
                case "mq-iscorrected": return "__corrected";
                default:
                    return rentaZoMetaName;
            }
        }

        public static MetaItem.MetaType ToNGTMMetaType(TMPropertyTypes rentaZoMetaTyoe)
        {
            // Five property types have an NGTM counterpart; any other TMPropertyTypes value throws
            // NotImplementedException.
            switch (rentaZoMetaTyoe)
            {
                case TMPropertyTypes.String: return MetaItem.MetaType.String;
                case TMPropertyTypes.Bool: return MetaItem.MetaType.Bool;
                case TMPropertyTypes.DateTime: return MetaItem.MetaType.DateTime;
                case TMPropertyTypes.Int: return MetaItem.MetaType.Int;
                case TMPropertyTypes.Long: return MetaItem.MetaType.Long;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
