/*
 * Records, for one target language, which TBs and TMs are attached and which of them hold the
 * primary, working or master role. Callers build it with the target language and then fill it
 * through SetAddedTBs and SetAddedTMs, which turn HeavyResourceInfo records into ids and role
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class AddedResourcesForLang
    {
        public AddedResourcesForLang(string targetLang)
        {
            TargetLang = targetLang;
            PrimaryTBId = null;
            WorkingTM = null;
            MasterTM = null;
        }

        [DataMember] public readonly string TargetLang;
        [DataMember] public Guid? PrimaryTBId;
        [DataMember] public AddedTB[] AddedTBs;
        [DataMember] public Guid[] AddedTMs;
        [DataMember] public Guid? WorkingTM;
        [DataMember] public Guid? MasterTM;

        public void SetAddedTBs(IEnumerable<HeavyResourceInfo> addedTBs)
        {
            // Each TB keeps its Guid, UseInQA is the inverse of ExcludeFromQA, and the QTerm
            // filter id is left null; for example, a TB with ExcludeFromQA true becomes an AddedTB
            // with UseInQA false.
            AddedTBs = addedTBs.Select(tb => new AddedTB(tb.Guid, !tb.ExcludeFromQA)).ToArray();
            // Only the first TB with IsPrimary counts; if none has it, PrimaryTBId keeps whatever
            // value it already had.
            var primaryTBId = addedTBs.FirstOrDefault(t => t.IsPrimary);
            if(primaryTBId != null)
            {
                PrimaryTBId = primaryTBId.Guid;
            }
        }

        public void SetAddedTMs(IEnumerable<HeavyResourceInfo> addedTMs)
        {
            AddedTMs = addedTMs.Select(tb => tb.Guid).ToArray();
            foreach (var tm in addedTMs)
            {
                // Later TMs override earlier ones, so the last IsMaster and the last IsPrimary
                // entries win, and one TM can fill both roles; with no match, the field stays as
                // it was.
                if (tm.IsMaster) MasterTM = tm.Guid;
                if (tm.IsPrimary) WorkingTM = tm.Guid;
            }
        }
    }
}
