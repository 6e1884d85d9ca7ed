/*
 * Common base for TBX parsers. It holds the XML reader, options and schema, and sorts the schema's
 * meta definitions into three name-keyed lookups by scope, so subclasses can find the definition
 * for an entry-, language- or term-level meta by its name. Subclasses yield entries from
 * ReadEntries and report problems through Warn, which adds them to the public Warnings list for
 * the caller to read.
 */
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx.Internal
{
    /// <summary>
    /// Shared helpers for the concrete TBX parsers.
    /// </summary>
    internal abstract class ParserBase
    {
        protected XmlReader Reader { get; }
        protected TbxOptions Options { get; }
        protected TbxSchema Schema { get; }
        protected Dictionary<string, MetaDefinition> EntryDefs { get; }
        protected Dictionary<string, MetaDefinition> LangDefs { get; }
        protected Dictionary<string, MetaDefinition> TermDefs { get; }
        public List<TbxWarning> Warnings { get; } = new List<TbxWarning>();

        protected ParserBase(XmlReader reader, TbxOptions options, TbxSchema schema)
        {
            Reader = reader;
            Options = options;
            Schema = schema;

            EntryDefs = new Dictionary<string, MetaDefinition>(System.StringComparer.Ordinal);
            LangDefs = new Dictionary<string, MetaDefinition>(System.StringComparer.Ordinal);
            TermDefs = new Dictionary<string, MetaDefinition>(System.StringComparer.Ordinal);

            // Names are compared ordinally, so case matters; a later definition with the same name
            // and scope replaces an earlier one, and scopes other than these three are not
            // indexed.
            if (!schema.MetaDefinitions.IsDefaultOrEmpty)
            {
                foreach (var d in schema.MetaDefinitions)
                {
                    switch (d.Scope)
                    {
                        case MetaScope.Entry:
                            EntryDefs[d.Name] = d;
                            break;
                        case MetaScope.Language:
                            LangDefs[d.Name] = d;
                            break;
                        case MetaScope.Term:
                            TermDefs[d.Name] = d;
                            break;
                    }
                }
            }
        }

        public abstract IEnumerable<Entry> ReadEntries(CancellationToken cancellationToken);

        /// <summary>
        /// The warning gets the reader's current line and position when the reader supplies line
        /// info; otherwise both stay 0.
        /// </summary>
        protected void Warn(string code, string message)
        {
            var ln = 0;
            var pos = 0;
            if (Reader is IXmlLineInfo li && li.HasLineInfo())
            {
                ln = li.LineNumber;
                pos = li.LinePosition;
            }
            Warnings.Add(new TbxWarning(ln, pos, code, message));
        }
    }
}
