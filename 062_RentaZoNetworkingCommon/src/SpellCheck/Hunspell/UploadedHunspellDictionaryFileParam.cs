using System;

namespace RentaZo.Networking.Common.SpellCheck.Hunspell
{
    /// <summary>A dictionary file uploaded under Id, to be copied on the server under its original Name.</summary>
    [Serializable]
    public class UploadedHunspellDictionaryFileParam
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
