/*
 * Carries a list of QTerm Guids as a request parameter; nothing here checks it for null, empty or
 * duplicate entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class ListFiltersForQtermsParam
    {
        [DataMember]
        public List<Guid> QTerms { get; set; }
    }
}
