using System;

namespace RentaZo.Networking.Common.SpellCheck.Hunspell
{
    [Serializable]
    public class HunspellDictionaryInfo
    {
        public string HunspellCode { get; set; }
        public bool IsActive { get; set; }
    }
}
