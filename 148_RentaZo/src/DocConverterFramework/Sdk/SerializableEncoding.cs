/*
 * Keeps an encoding by its web name so it survives binary serialization. The Encoding object
 * itself is not serialized and is rebuilt and cached on the first GetEncoding call.
 */
using System;
using System.Text;

namespace RentaZo.DocConverterFramework.Sdk
{
    [Serializable]
    public class SerializableEncoding
    {
        public string WebName { get; set; }

        [NonSerialized]
        private Encoding _encoding;

        public Encoding GetEncoding()
        {
            return _encoding ?? (_encoding = Encoding.GetEncoding(this.WebName));
        }

        public static SerializableEncoding FromEncoding(Encoding encoding)
        {
            return new SerializableEncoding() { WebName = encoding.WebName };
        }
    }
}
