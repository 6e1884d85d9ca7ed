/*
 * Data-contract search result that holds the matched terms, pretty-printed strings and a Total
 * count.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [DataContract]
    public class SearchResult
    {
        /// <summary>
        /// Lists start empty so callers can Add at once; DataContractSerializer skips this
        /// constructor, so a payload without them leaves them null.
        /// </summary>
        public SearchResult()
        {
            Terms = new List<SearchResultTerm>();
            PrettyPrints = new List<string>();
        }

        [DataMember]
        public List<SearchResultTerm> Terms { get; set; }

        [DataMember]
        public List<string> PrettyPrints { get; set; }

        [DataMember]
        public int Total { get; set; }
    }
}
