/*
 * Pairs an encoding's display name with its numeric code page for serialization.
 * TermbaseImportInfo lists these as SupportedEncodings but refers to the selected one by its code
 * page alone.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Shared
{
    /// <summary>
    /// Encoding with its name and code page
    /// </summary>
    [DataContract]
    public class EncodingObject
    {
        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public int CodePage { get; private set; }

        public EncodingObject(string name, int codePage)
        {
            this.Name = name;
            CodePage = codePage;
        }
    }
}
