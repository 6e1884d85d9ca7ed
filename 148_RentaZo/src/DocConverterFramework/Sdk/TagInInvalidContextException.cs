/*
 * Exception carrying the name and attributes of a tag found where it is not allowed, alongside the
 * standard constructors. The serialization constructor only passes data to the base Exception, so
 * Tagname and Attributes are not restored after deserialization. The tag-and-attributes
 * constructor leaves the default exception message.
 */
using RentaZo.DocConverters.XML;
using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverterFramework.Sdk
{

    [Serializable]
    public class TagInInvalidContextException : Exception
    {
        public string Tagname { get; private set; }
        public System.Collections.Generic.Dictionary<string, string> Attributes { get; private set; }

        public TagInInvalidContextException() { }

        public TagInInvalidContextException(string tagname, System.Collections.Generic.Dictionary<string,string> attributes)
        {
            this.Tagname = tagname;
            this.Attributes = attributes;
        }

        public TagInInvalidContextException(string message) : base(message) { }

        public TagInInvalidContextException(string message, Exception innerException) : base(message, innerException) { }

        protected TagInInvalidContextException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
