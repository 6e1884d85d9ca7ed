/*
 * Request payload carrying a list of QTerm ids; the parameterless constructor leaves QTerms null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class ListFiltersForQtermsParam
    {
        [DataMember] public List<Guid> QTerms;

        public ListFiltersForQtermsParam() { }
    }
}
