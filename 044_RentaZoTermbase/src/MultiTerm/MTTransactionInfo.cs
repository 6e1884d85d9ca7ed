/*
 * Records who created and last modified an item and when, where either time may be absent. The
 * collection class keeps such records in an int-keyed dictionary that starts empty, so entries can
 * be added straight away.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.Termbase.MultiTerm
{
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Property", Justification = "Named after MultiTerm semantics")]
    public class TransacInfo
    {
        public string Creator { get; set; }
        public DateTime? Created { get; set; }
        public string Modifier { get; set; }
        public DateTime? LastModified { get; set; }
    }

    public class TransacInfoCollections
    {
        public Dictionary<int, TransacInfo> TermTransacInfos { get; set; }

        public TransacInfoCollections()
        {
            TermTransacInfos = new Dictionary<int, TransacInfo>();
        }
    }
}
