using System;
using System.Security;

namespace RentaZo.DocConverters.IDML
{
    /// <summary>
    /// One attribute of an IDML element; the value can be changed in place.
    /// </summary>
    [Serializable]
    internal class IdmlAttribute
    {
        internal IdmlAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; }
        internal string Value { get; set; }

        /// <summary>The attribute as written in markup: name="value".</summary>
        public override string ToString()
        {
            return Name + "=\"" + SecurityElement.Escape(Value) + "\"";
        }
    }
}
