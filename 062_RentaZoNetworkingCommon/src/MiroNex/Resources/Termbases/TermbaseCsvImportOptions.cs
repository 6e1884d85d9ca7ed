/*
 * Describes a CSV import into a termbase: which termbase and uploaded file to use, the integer
 * encoding and delimiter, default user, domain and subject strings, and how columns map to fields.
 * Every member is a readonly data member. The constructor stores its twelve arguments in order
 * without checks, so null strings or arrays pass straight through.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseCsvImportOptions
    {
        [DataMember]
        public readonly System.Guid TermbaseGuid;

        [DataMember]
        public readonly System.Guid FileId;

        [DataMember]
        public readonly int Encoding;

        [DataMember]
        public readonly char Delimiter;

        [DataMember]
        public readonly bool UpdateBasedOnEntryIds;

        [DataMember]
        public readonly string DefaultUser;

        [DataMember]
        public readonly string DefaultDomain;

        [DataMember]
        public readonly string DefaultSubject;

        [DataMember]
        public readonly bool FirstRowContainsFields;

        /// <summary>
        /// Nullable, so a request can leave out a second separator. Delimiter itself is a
        /// non-nullable char and always has a value.
        /// </summary>
        [DataMember]
        public readonly char? AlternativeSeparator;

        [DataMember]
        public readonly string[] MissingLanguages;

        /// <summary>
        /// Each TermbaseImportFieldType records its own ColumnIdx, so this type does not tie array
        /// order to column order.
        /// </summary>
        [DataMember]
        public readonly TermbaseImportFieldType[] Fields;

        /// <summary>
        /// The parameters follow the field order. Positional callers depend on that order, so keep
        /// it when adding or moving a member.
        /// </summary>
        public TermbaseCsvImportOptions(

            System.Guid termbaseGuid,

            System.Guid fileId,

            int encoding,

            char delimiter,

            bool updateBasedOnEntryIds,

            string defaultUser,

            string defaultDomain,

            string defaultSubject,

            bool firstRowContainsFields,

            char? alternativeSeparator,

            string[] missingLanguages,

            TermbaseImportFieldType[] fields)
        {

            TermbaseGuid = termbaseGuid;

            FileId = fileId;

            Encoding = encoding;

            Delimiter = delimiter;

            UpdateBasedOnEntryIds = updateBasedOnEntryIds;

            DefaultUser = defaultUser;

            DefaultDomain = defaultDomain;

            DefaultSubject = defaultSubject;

            FirstRowContainsFields = firstRowContainsFields;

            AlternativeSeparator = alternativeSeparator;

            MissingLanguages = missingLanguages;

            Fields = fields;
        }
    }
}
