using System;

namespace RentaZo.Networking.Common.TMRepository
{
    /// <summary>A query saved in the TM repository that can be run for a language pair.</summary>
    [Serializable]
    public class RepoQuery
    {
        public DateTime Date;
        public string Description;
        public string Name;
        public int QueryID;
        public string State;
    }
}
