/*
 * Represents one parsed markup tag by its name, type and attributes, and writes it back as text
 * through ToString or WriteToStream, which produce the same layout. Clone returns a copy with
 * separate attribute objects.
 */
using System;
using System.IO;
using System.Text;

namespace RentaZo.Common
{
    public sealed class RentaZoXmlITag
    {
        /// <summary>
        /// Starts as an empty array so the serializers can loop over it without a null check; they
        /// would fail if it were set to null.
        /// </summary>
        public RentaZoXmlAttr[] Attributes = new RentaZoXmlAttr[0];
        public String Name;
        public RentaZoXmlITagType Type;

        public RentaZoXmlITag Clone()
        {
            RentaZoXmlITag result = new RentaZoXmlITag();
            result.Type = this.Type;
            result.Name = this.Name;
            // A null array leaves the clone with its default empty array; null elements inside the
            // array would throw.
            if (this.Attributes != null)
            {
                result.Attributes = new RentaZoXmlAttr[this.Attributes.Length];
                for (int i = 0; i < result.Attributes.Length; ++i)
                {
                    result.Attributes[i] = this.Attributes[i].Clone();
                }
            }
            return result;
        }

        /// <summary>
        /// Same output as ToString; a null value is written as an empty quoted string.
        /// </summary>
        public void WriteToStream(System.IO.StreamWriter writer)
        {
            writer.Write("<");
            // A Close tag starts with "</" and an OpenClose tag ends with " />". For example, Name
            // "br" of type OpenClose with no attributes gives "<br />".
            if (this.Type == RentaZoXmlITagType.Close) writer.Write("/");
            writer.Write(this.Name);
            foreach (RentaZoXmlAttr attr in this.Attributes)
            {
                writer.Write(" " + attr.Name);
                writer.Write("=");
                char quote = '\"';
                // Single quotes are used only when the value contains a double quote.
                if (attr.Value != null && attr.Value.Contains("\"")) quote = '\'';
                writer.Write(quote);
                writer.Write(attr.Value ?? "");
                writer.Write(quote);
            }
            if (this.Type == RentaZoXmlITagType.OpenClose) writer.Write(" /");
            writer.Write(">");
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<");
            if (this.Type == RentaZoXmlITagType.Close) result.Append("/");
            result.Append(this.Name);
            foreach (RentaZoXmlAttr attr in this.Attributes)
            {
                result.Append(" " + attr.Name);
                result.Append("=");
                char quote = '\"';
                // As in WriteToStream, a null attribute value is written as an empty quoted string.
                if (attr.Value != null && attr.Value.Contains("\"")) quote = '\'';
                result.Append(quote);
                result.Append(attr.Value);
                result.Append(quote);
            }
            if (this.Type == RentaZoXmlITagType.OpenClose) result.Append(" /");
            result.Append(">");
            return result.ToString();
        }
    }
}
