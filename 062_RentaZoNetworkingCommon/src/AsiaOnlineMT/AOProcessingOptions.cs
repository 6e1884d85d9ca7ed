using System;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>
    /// How an online machine-translation work unit runs: which segments go, domain, timeout, snapshots
    /// before/after. ProjectId is sent only to servers that know it.
    /// </summary>
    [Serializable]
    public class AOProcessingOptions
    {
        public AOTranslatableContentOptions TranslatableContentOptions;
        public AODomainCombination DomainCombination;
        public int JobTimeout;
        public bool CreateBeforeSnapshot;
        public string BeforeSnapshotComment;
        public bool CreateAfterSnapshot;
        public string AfterSnapshotComment;
        public int? ProjectId;
    }
}
