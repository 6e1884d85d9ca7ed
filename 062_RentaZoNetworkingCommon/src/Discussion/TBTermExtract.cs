using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A term with its language as a topic shows it.</summary>
    [Serializable]
    public class TBTermExtract
    {
        public string Language { get; set; }
        public string Text { get; set; }
    }
}
