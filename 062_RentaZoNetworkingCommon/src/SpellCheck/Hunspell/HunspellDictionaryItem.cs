using System;

namespace RentaZo.Networking.Common.SpellCheck.Hunspell
{
    [Serializable]
    public class HunspellDictionaryItem
    {
        public string Name { get; set; }
    }
}
