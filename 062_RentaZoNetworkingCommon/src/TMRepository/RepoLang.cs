using System;

namespace RentaZo.Networking.Common.TMRepository
{
    /// <summary>A language the TM repository knows: its code and its id there.</summary>
    [Serializable]
    public class RepoLang
    {
        public string Code;
        public int LanguageID;
    }
}
