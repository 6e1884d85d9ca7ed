using System;
using System.Runtime.Serialization;
using System.Text;

namespace RentaZo.DocConverterFramework.Sdk.SerializationSurrogating
{
    /// <summary>
    /// Encodings in serialized configurations are written as their code page (and, for UTF-8, whether
    /// it writes a byte order mark) and read back through Encoding.GetEncoding, so the data does not depend
    /// on the runtime's own encoding classes.
    /// </summary>
    internal class EncodingSurrogateSelectorCreator : IEncodingSurrogateSelectorCreator
    {
        private static readonly Type[] commonEncodings =
            { typeof(UTF8Encoding), typeof(UnicodeEncoding), typeof(UTF32Encoding), typeof(ASCIIEncoding), typeof(UTF7Encoding) };

        public SurrogateSelector CreateCommonEncodingsSurrogateSelector()
        {
            var selector = new SurrogateSelector();
            var surrogate = new EncodingSurrogate();
            foreach (Type type in commonEncodings)
                selector.AddSurrogate(type, new StreamingContext(StreamingContextStates.All), surrogate);
            return selector;
        }

        private class EncodingSurrogate : ISerializationSurrogate
        {
            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                var encoding = (Encoding)obj;
                info.AddValue("CodePage", encoding.CodePage);
                info.AddValue("Preamble", encoding.GetPreamble().Length > 0);
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                int codePage = info.GetInt32("CodePage");
                if (codePage == Encoding.UTF8.CodePage)
                    return new UTF8Encoding(info.GetBoolean("Preamble"));
                return Encoding.GetEncoding(codePage);
            }
        }
    }
}
