using System;
using System.Collections.Immutable;
using System.IO;
using System.Xml;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx.Internal
{
    /// <summary>
    /// Reads an XCS file: the preferred language codes and the datcat definitions declared
    /// by &lt;descripSpec&gt;, &lt;termNoteSpec&gt; and &lt;xrefSpec&gt; elements.
    /// <list type="bullet">
    ///   <item><description>A name prefix (xInteger_, xIntegerVector_, xFloat_, xDate_, xBool_, xMultiplePicklist_) fixes the kind; otherwise the datatype of &lt;contents&gt; decides.</description></item>
    ///   <item><description>A _mmq_Entry/_mmq_Language/_mmq_Term suffix on the name decides the scope.</description></item>
    ///   <item><description>Required flag, default value and description come from an &lt;x_mq&gt; XML comment inside the spec element.</description></item>
    /// </list>
    /// </summary>
    internal static class XcsReader
    {
        /// <summary>
        /// Returns the language codes (as three-letter codes) and the datcat definitions
        /// found in <paramref name="xcsStream"/>. The stream is left open.
        /// </summary>
        public static (ImmutableArray<string> PreferredLangs, ImmutableArray<MetaDefinition> Definitions) Read(Stream xcsStream)
        {
            // Comments are kept because <x_mq> settings are carried in XML comments. DTDs are
            // ignored and the resolver is null so that no external resources are fetched.
            var settings = new XmlReaderSettings
            {
                IgnoreWhitespace = true,
                IgnoreComments = false,
                IgnoreProcessingInstructions = true,
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                CloseInput = false
            };

            using (var reader = XmlReader.Create(xcsStream, settings))
            {
                var langCodes = ImmutableArray.CreateBuilder<string>();
                var defs = ImmutableArray.CreateBuilder<MetaDefinition>();

                // This is a flat scan of every element in the document, so specs are picked up at
                // any depth. Each handler consumes its element, and the following Read then moves
                // on unless the handler has already advanced the reader.
                var skipRead = false;
                while (skipRead || reader.Read())
                {
                    skipRead = false;
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    switch (reader.LocalName)
                    {
                        case "langCode":
                            // ReadElementText leaves the reader on the node after the element, so
                            // the outer Read is skipped for that node.
                            var code = reader.ReadElementText();
                            skipRead = true;
                            if (!string.IsNullOrEmpty(code))
                            {
                                langCodes.Add(LanguageCodes.ToThreeLetter(code));
                            }
                            break;

                        case "descripSpec":
                            // A termNoteSpec is always Term-scoped unless a _mmq_ suffix says
                            // otherwise; only descripSpec reads <levels>.
                            ReadSpec(reader, MetaScope.Entry, isDescrip: true, defs);
                            break;

                        case "termNoteSpec":
                            ReadSpec(reader, MetaScope.Term, isDescrip: false, defs);
                            break;

                        case "xrefSpec":
                            ReadXrefSpec(reader, defs);
                            break;
                    }
                }

                return (langCodes.ToImmutable(), defs.ToImmutable());
            }
        }

        /// <summary>
        /// Reads a &lt;descripSpec&gt;/&lt;termNoteSpec&gt; element. When <paramref name="isDescrip"/>
        /// is true the &lt;levels&gt; child (termEntry/langSet/term) fixes the scope.
        /// Required flag, default value and description are taken from an
        /// <code>&lt;x_mq&gt;</code> XML comment found inside the element.
        /// </summary>
        private static void ReadSpec(XmlReader reader, MetaScope defaultScope, bool isDescrip, ImmutableArray<MetaDefinition>.Builder defs)
        {
            // The prefix is stripped before the _mmq_ suffix, so "xDate_Due_mmq_Term" gives the
            // name "Due", the kind Date and the scope Term.
            var (name, kind) = DecodePrefix(reader.GetAttribute("name") ?? string.Empty);
            var scope = defaultScope;
            var allowed = ImmutableArray<string>.Empty;
            string defaultValue = null;
            var description = string.Empty;
            var required = false;

            // An empty spec still yields a definition that uses the defaults above.
            if (reader.IsEmptyElement)
            {
                defs.Add(BuildDef(name, scope, kind, allowed, description, defaultValue, required));
                return;
            }

            var startDepth = reader.Depth;
            var advanced = reader.Read();
            while (advanced && reader.Depth > startDepth)
            {
                var skipRead = false;

                if (reader.NodeType == XmlNodeType.Comment)
                {
                    ParseXmqComment(reader.Value, ref required, ref defaultValue, ref description);
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "contents":
                            var declaredDatatype = reader.GetAttribute("datatype") ?? string.Empty;
                            var contentsEmpty = reader.IsEmptyElement;
                            // A kind fixed by a name prefix takes precedence over the declared
                            // datatype.
                            kind = MergeKind(kind, declaredDatatype);
                            if (kind == MetaKind.ValueSet)
                            {
                                var raw = contentsEmpty ? string.Empty : reader.ReadElementContentAsString();
                                // Picklist values are split on whitespace, so a value cannot
                                // contain spaces; for example "red  green\nblue" gives three
                                // values.
                                allowed = ImmutableArray.Create(raw.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
                            }
                            else if (!contentsEmpty)
                            {
                                reader.ReadElementContentAsString();
                            }
                            // ReadElementContentAsString and Skip already leave the reader on the
                            // next node, so an extra Read would skip a sibling; an empty element
                            // has not been consumed yet.
                            skipRead = !contentsEmpty;
                            break;

                        case "levels":
                            var levelsEmpty = reader.IsEmptyElement;
                            var levels = levelsEmpty ? string.Empty : reader.ReadElementContentAsString();
                            if (isDescrip)
                            {
                                scope = LevelsToScope(levels, defaultScope);
                            }
                            skipRead = !levelsEmpty;
                            break;

                        default:
                            reader.Skip();
                            skipRead = true;
                            break;
                    }
                }

                // An EOF check stands in for Read when the reader has already advanced.
                advanced = skipRead ? !reader.EOF : reader.Read();
            }

            defs.Add(BuildDef(name, scope, kind, allowed, description, defaultValue, required));
        }

        /// <summary>
        /// Parses a comment of the form
        /// <c>&lt;x_mq&gt;&lt;isrequired&gt;True&lt;/isrequired&gt;&lt;defaultvalue&gt;…&lt;/defaultvalue&gt;&lt;description&gt;…&lt;/description&gt;&lt;/x_mq&gt;</c>.
        /// The comment body is read with a separate reader so the outer reader's position is
        /// not disturbed. Values not present in the comment are left unchanged.
        /// </summary>
        private static void ParseXmqComment(string comment, ref bool required, ref string defaultValue, ref string description)
        {
            if (comment == null)
            {
                return;
            }

            // Leading whitespace inside the comment is allowed; any comment that does not start
            // with <x_mq> is ignored.
            var trimmed = comment.Trim();
            if (!trimmed.StartsWith("<x_mq>", StringComparison.Ordinal))
            {
                return;
            }

            // DTDs are prohibited inside the comment body, so a comment that declares one throws
            // instead of being processed.
            var miniSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };

            using (var mini = XmlReader.Create(new StringReader(trimmed), miniSettings))
            {
                var skipRead = false;
                while (skipRead || mini.Read())
                {
                    skipRead = false;
                    if (mini.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    switch (mini.LocalName)
                    {
                        case "isrequired":
                            var text = mini.ReadElementContentAsString();
                            // Any text other than a boolean, "yes" for example, counts as not
                            // required.
                            required = bool.TryParse(text, out var parsed) && parsed;
                            skipRead = true;
                            break;

                        case "defaultvalue":
                            defaultValue = mini.ReadElementContentAsString();
                            skipRead = true;
                            break;

                        case "description":
                            description = mini.ReadElementContentAsString();
                            skipRead = true;
                            break;
                    }
                }
            }
        }

        private static void ReadXrefSpec(XmlReader reader, ImmutableArray<MetaDefinition>.Builder defs)
        {
            var rawName = reader.GetAttribute("name") ?? string.Empty;
            // Only xImage_ xref specs define fields. Others are consumed without a definition, and
            // image specs default to Entry scope.
            if (rawName.StartsWith("xImage_", StringComparison.Ordinal))
            {
                var name = rawName.Substring("xImage_".Length);
                var scope = StripMmqSuffix(ref name, MetaScope.Entry);
                defs.Add(new MetaDefinition(
                    name, scope, MetaKind.Image, string.Empty, false, false, false, null, ImmutableArray<string>.Empty));
            }

            // The loop reads up to the end tag; the outer Read in Read() then moves past it.
            if (!reader.IsEmptyElement)
            {
                var depth = reader.Depth;
                while (reader.Read() && reader.Depth > depth)
                {
                }
            }
        }

        private static MetaDefinition BuildDef(string name, MetaScope scope, MetaKind kind, ImmutableArray<string> allowed, string description, string defaultValue, bool required)
        {
            scope = StripMmqSuffix(ref name, scope);
            return new MetaDefinition(
                Name: name,
                Scope: scope,
                Kind: kind,
                Description: description,
                ReadOnly: false,
                Unique: !(kind == MetaKind.ValueSet && !allowed.IsDefaultOrEmpty),
                Required: required,
                DefaultValue: defaultValue,
                AllowedValues: allowed.IsDefault ? ImmutableArray<string>.Empty : allowed);
        }

        /// <summary>
        /// Name prefixes that fix the kind (the prefix is stripped):
        ///   xInteger_           integer
        ///   xIntegerVector_     integer vector
        ///   xFloat_             decimal
        ///   xDate_              date
        ///   xBool_              boolean
        ///   xMultiplePicklist_  multi-select picklist
        /// Anything else keeps its name and lets the datatype attribute decide.
        /// </summary>
        private static (string Name, MetaKind Kind) DecodePrefix(string raw)
        {
            if (raw.StartsWith("xInteger_", StringComparison.Ordinal))
            {
                return (raw.Substring("xInteger_".Length), MetaKind.Integer);
            }
            // This check could only match after xInteger_, which is also a prefix of
            // "xIntegerVector_", so such names are decoded as Integer with the name "Vector_…".
            if (raw.StartsWith("xIntegerVector_", StringComparison.Ordinal))
            {
                return (raw.Substring("xIntegerVector_".Length), MetaKind.IntegerVector);
            }
            if (raw.StartsWith("xFloat_", StringComparison.Ordinal))
            {
                return (raw.Substring("xFloat_".Length), MetaKind.Float);
            }
            if (raw.StartsWith("xDate_", StringComparison.Ordinal))
            {
                return (raw.Substring("xDate_".Length), MetaKind.DateTime);
            }
            if (raw.StartsWith("xBool_", StringComparison.Ordinal))
            {
                return (raw.Substring("xBool_".Length), MetaKind.Bool);
            }
            if (raw.StartsWith("xMultiplePicklist_", StringComparison.Ordinal))
            {
                return (raw.Substring("xMultiplePicklist_".Length), MetaKind.ValueSet);
            }
            return (raw, MetaKind.String);
        }

        private static MetaKind MergeKind(MetaKind fromPrefix, string datatype)
        {
            if (fromPrefix != MetaKind.String)
            {
                return fromPrefix;
            }

            switch (datatype)
            {
                // The picklist datatype maps to the multi-select kind, and that is the only way
                // values get split into the allowed list.
                case "picklist":
                    return MetaKind.ValueSet;
                case "integer":
                    return MetaKind.Integer;
                case "decimal":
                case "float":
                    return MetaKind.Float;
                case "boolean":
                    return MetaKind.Bool;
                case "date":
                case "xDateTime":
                    return MetaKind.DateTime;
                case "image":
                    return MetaKind.Image;
                default:
                    return MetaKind.String;
            }
        }

        private static MetaScope LevelsToScope(string levels, MetaScope fallback)
        {
            var first = (levels ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The first recognised level token decides, so "langSet term" gives Language scope.
            foreach (var token in first)
            {
                switch (token)
                {
                    case "termEntry":
                        return MetaScope.Entry;
                    case "langSet":
                        return MetaScope.Language;
                    case "term":
                        return MetaScope.Term;
                }
            }
            return fallback;
        }

        /// <summary>
        /// _mmq_Entry / _mmq_Language / _mmq_Term suffixes pin a datcat to a scope.
        /// The suffix overrides the scope derived from the levels.
        /// </summary>
        private static MetaScope StripMmqSuffix(ref string name, MetaScope fallback)
        {
            // The first "_mmq_" splits the name; everything after it must match exactly, otherwise
            // the fallback scope is used, but the name is truncated in either case.
            var idx = name.IndexOf("_mmq_", StringComparison.Ordinal);
            if (idx < 0)
            {
                return fallback;
            }

            var suffix = name.Substring(idx + "_mmq_".Length);
            name = name.Substring(0, idx);

            switch (suffix)
            {
                case "Entry":
                    return MetaScope.Entry;
                case "Language":
                    return MetaScope.Language;
                case "Term":
                    return MetaScope.Term;
                default:
                    return fallback;
            }
        }
    }
}
