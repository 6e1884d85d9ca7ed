/*
 * Pairs a Language string with a Text string. Both are stored as given, with no checks.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TBTermExtract
    {
        [DataMember]
        public string Language { get; private set; }

        [DataMember]
        public string Text { get; private set; }

        public TBTermExtract(string language, string text)
        {
            Language = language;
            Text = text;
        }
    }
}
