/*
 * Holds the options for a files search: a no-cache flag, a search expression and a path. All three
 * have public setters and no constructor, so NoCache defaults to false and SearchExpression to
 * null.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Files
{
    [DataContract]
    public class SearchOptions
    {
        [DataMember]
        public bool NoCache { get; set; }

        [DataMember]
        public string SearchExpression { get; set; }

        [DataMember]
        public FilesystemEntryId Path { get; set; }
    }
}
