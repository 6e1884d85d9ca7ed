/*
 * Mutable tag record filled while parsing. The name grows one character at a time, attributes go
 * into a dictionary keyed by name, and Type records whether the tag is open, close or empty.
 */
using RentaZo.Addins.Common.DataStructures;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.AGTPlugin.Logic.Parsers.XmlChunk
{
    internal class Tag
    {
        public readonly StringBuilder nameBuilder = new StringBuilder();
        public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();

        public InlineTagTypes Type { get; set; }

        /// <summary>
        /// Builds a new string from the builder on every read.
        /// </summary>
        public string Name => nameBuilder.ToString();

        public void AppendToName(char c)
        {
            nameBuilder.Append(c);
        }
    }
}
