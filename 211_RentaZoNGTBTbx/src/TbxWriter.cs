/*
 * Streams terminology entries to TBX XML, either in the V2 martif dialect or in one of the V3 tbx
 * dialects chosen by the write options. Callers must call WriteHeader first, then WriteEntry any
 * number of times, then WriteFooter, or use WriteAll, which does all three. WriteHeader opens the
 * root, text and body elements, and WriteFooter closes them. The header also indexes the schema's
 * meta definitions by scope; the entry, language and term writers look custom metas up there to
 * format their values and, in V2, to choose a type-name prefix. Dispose finishes an unfinished
 * document before releasing the XML writer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Tbx.Internal;

namespace RentaZo.NGTB.Tbx
{
    public sealed class TbxWriter : IDisposable
    {
        private readonly XmlWriter _writer;
        private readonly TbxWriteOptions _options;
        /// <summary>
        /// Fixed at construction from WriteAs; every choice between V2 and V3 output reads this
        /// copy.
        /// </summary>
        private readonly TbxDialect _dialect;
        /// <summary>
        /// These flags guard the call order: the header once, entries only between header and
        /// footer, and the footer at most once.
        /// </summary>
        private bool _headerWritten;
        private bool _footerWritten;
        private bool _disposed;

        /// <summary>
        /// Meta definitions from the schema, keyed by name with ordinal comparison and split by
        /// scope, so entry, language and term metas with the same name stay separate.
        /// </summary>
        private readonly Dictionary<string, MetaDefinition> _entryDefs =
            new Dictionary<string, MetaDefinition>(StringComparer.Ordinal);
        private readonly Dictionary<string, MetaDefinition> _langDefs =
            new Dictionary<string, MetaDefinition>(StringComparer.Ordinal);
        private readonly Dictionary<string, MetaDefinition> _termDefs =
            new Dictionary<string, MetaDefinition>(StringComparer.Ordinal);

        /// <summary>
        /// Nothing is written until WriteHeader; the stream stays open on dispose because
        /// CloseOutput is false, and the output is tab-indented UTF-8 without a byte order mark.
        /// </summary>
        public TbxWriter(Stream tbxStream, TbxWriteOptions? options = null)
        {
            if (tbxStream == null) throw new ArgumentNullException(nameof(tbxStream));
            _options = options ?? new TbxWriteOptions();
            _dialect = _options.WriteAs;
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "\t",
                Encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false),
                CloseOutput = false,
                NewLineHandling = NewLineHandling.Replace,
            };
            _writer = XmlWriter.Create(tbxStream, settings);
        }

        public void WriteHeader(TbxSchema schema)
        {
            // A second call throws rather than opening a second root element.
            if (_headerWritten) throw new InvalidOperationException("WriteHeader was already called.");
            // The flag is set before anything is written, so a failure partway through the header
            // still blocks a retry and lets Dispose try to close the document.
            _headerWritten = true;

            IndexDefinitions(schema);

            _writer.WriteStartDocument();
            if (_dialect == TbxDialect.V2)
            {
                WriteV2Root(schema);
            }
            else
            {
                WriteV3Root(schema);
            }
        }

        public void WriteEntry(Entry entry)
        {
            EnsureHeader();
            // This check runs after EnsureHeader, so a missing header is reported before a
            // finished document.
            if (_footerWritten) throw new InvalidOperationException("Cannot WriteEntry after WriteFooter.");

            if (!HasAnyTerm(entry))
            {
                // Empty entries produce empty <termEntry> elements in V2 (and matching empty
                // <conceptEntry> in V3) that no rentaZo version expects. Quietly drop them.
                return;
            }

            if (_dialect == TbxDialect.V2)
            {
                WriteV2Entry(entry);
            }
            else
            {
                WriteV3Entry(entry);
            }
        }

        public void WriteFooter()
        {
            EnsureHeader();
            // Repeat calls return at once, so WriteAll followed by Dispose closes the elements
            // only once.
            if (_footerWritten) return;
            _footerWritten = true;

            // Closes, in reverse order, the three elements both root writers leave open; the flush
            // pushes buffered output to the stream, which stays open.
            _writer.WriteEndElement(); // body
            _writer.WriteEndElement(); // text
            _writer.WriteEndElement(); // martif or tbx
            _writer.WriteEndDocument();
            _writer.Flush();
        }

        public void WriteAll(TbxSchema schema, IEnumerable<Entry> entries,
            IProgress<TbxProgress>? progress = null, CancellationToken cancellationToken = default)
        {
            if (entries == null) throw new ArgumentNullException(nameof(entries));
            WriteHeader(schema);
            int count = 0;
            // The total is known only when the sequence is an ICollection, otherwise -1 is
            // reported; for example a lazily generated sequence reports (1, -1), (2, -1) and so
            // on.
            int total = entries is System.Collections.Generic.ICollection<Entry> col ? col.Count : -1;
            foreach (Entry entry in entries)
            {
                // Cancellation is checked before each entry and throws without writing the footer,
                // and Dispose then attempts to close the document.
                cancellationToken.ThrowIfCancellationRequested();
                WriteEntry(entry);
                // The count includes entries that WriteEntry dropped for having no terms, so it
                // tracks the input consumed, not the elements written.
                count++;
                progress?.Report(new TbxProgress(count, total));
            }
            WriteFooter();
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            // Only a started, unfinished document is closed here, and errors from that attempt are
            // swallowed so the XML writer is still disposed.
            if (_headerWritten && !_footerWritten)
            {
                try { WriteFooter(); } catch { /* best effort during dispose */ }
            }
            _writer.Dispose();
        }

        // ---- Sidecar (XCS) ------------------------------------------------------------

        public static void WriteXcs(Stream xcsStream, TbxSchema schema)
        {
            if (xcsStream == null) throw new ArgumentNullException(nameof(xcsStream));
            // The sidecar schema goes through a separate static path and needs no TbxWriter
            // instance or header.
            Internal.XcsWriter.Write(xcsStream, schema);
        }

        // ---- Internals ----------------------------------------------------------------

        private void EnsureHeader()
        {
            if (!_headerWritten) throw new InvalidOperationException("WriteHeader must be called before WriteEntry.");
        }

        private void IndexDefinitions(TbxSchema schema)
        {
            // With duplicate names in one scope the later definition replaces the earlier one; a
            // scope other than Entry, Language or Term is not indexed.
            _entryDefs.Clear();
            _langDefs.Clear();
            _termDefs.Clear();
            // A default or empty array leaves all three indexes empty, so V2 prefixes then come
            // from each value's runtime type.
            if (schema.MetaDefinitions.IsDefaultOrEmpty) return;
            foreach (MetaDefinition def in schema.MetaDefinitions)
            {
                switch (def.Scope)
                {
                    case MetaScope.Entry: _entryDefs[def.Name] = def; break;
                    case MetaScope.Language: _langDefs[def.Name] = def; break;
                    case MetaScope.Term: _termDefs[def.Name] = def; break;
                }
            }
        }

        // V3 namespace and root

        private const string TbxV3Namespace = "urn:iso:std:iso:30042:ed-2";

        private void WriteV3Root(TbxSchema schema)
        {
            // The root element is in the V3 namespace; its type attribute names the chosen V3
            // dialect, and the document language is fixed to en.
            _writer.WriteStartElement("tbx", TbxV3Namespace);
            _writer.WriteAttributeString("type", DialectTypeAttribute(_dialect));
            _writer.WriteAttributeString("style", "dca");
            _writer.WriteAttributeString("xml", "lang", null, "en");

            _writer.WriteStartElement("tbxHeader", TbxV3Namespace);
            _writer.WriteStartElement("fileDesc", TbxV3Namespace);
            _writer.WriteStartElement("titleStmt", TbxV3Namespace);
            _writer.WriteElementString("title", TbxV3Namespace, _options.Title ?? string.Empty);
            _writer.WriteEndElement(); // titleStmt
            // Both branches emit a sourceDesc paragraph, empty when there is no description, so
            // the header shape does not vary.
            if (!string.IsNullOrEmpty(_options.Description))
            {
                _writer.WriteStartElement("sourceDesc", TbxV3Namespace);
                _writer.WriteElementString("p", TbxV3Namespace, _options.Description!);
                _writer.WriteEndElement();
            }
            else
            {
                _writer.WriteStartElement("sourceDesc", TbxV3Namespace);
                _writer.WriteElementString("p", TbxV3Namespace, string.Empty);
                _writer.WriteEndElement();
            }
            _writer.WriteEndElement(); // fileDesc
            _writer.WriteEndElement(); // tbxHeader

            // The text and body elements stay open for the entries, and WriteFooter closes them
            // together with the root.
            _writer.WriteStartElement("text", TbxV3Namespace);
            _writer.WriteStartElement("body", TbxV3Namespace);
        }

        /// <summary>
        /// Any dialect other than V3Min or V3Core, V2 included, maps to TBX-Basic, though only the
        /// V3 root uses this.
        /// </summary>
        private static string DialectTypeAttribute(TbxDialect dialect) => dialect switch
        {
            TbxDialect.V3Min => "TBX-Min",
            TbxDialect.V3Core => "TBX-Core",
            _ => "TBX-Basic",
        };

        /// <summary>
        /// Writes one conceptEntry: the id, the administrative and descriptive fields, the custom
        /// metas and the image, then each language section in array order.
        /// </summary>
        private void WriteV3Entry(Entry entry)
        {
            _writer.WriteStartElement("conceptEntry", TbxV3Namespace);
            // Entries without an id get no id attribute; otherwise the number is written in
            // invariant culture after an eid- prefix, so 42 becomes eid-42.
            if (!entry.Id.IsNone)
            {
                _writer.WriteAttributeString("id", "eid-" + entry.Id.Value.ToString(CultureInfo.InvariantCulture));
            }

            // The creator descrip is written even when empty, while an empty modifier is skipped;
            // dates still at DateTime.MinValue count as unset and are skipped.
            WriteV3EntryDescrip("creator", entry.Creator);
            if (entry.CreatedUtc != DateTime.MinValue)
                WriteV3EntryDescrip("creationDate", MetaValueWriter.FormatDate(entry.CreatedUtc));
            if (!string.IsNullOrEmpty(entry.Modifier))
                WriteV3EntryDescrip("modifier", entry.Modifier);
            if (entry.LastModifiedUtc != DateTime.MinValue)
                WriteV3EntryDescrip("modificationDate", MetaValueWriter.FormatDate(entry.LastModifiedUtc));

            WriteV3EntryDescripIfNonEmpty("subjectField", entry.Domain);
            WriteV3EntryDescripIfNonEmpty("Subject", entry.Subject);
            WriteV3EntryDescripIfNonEmpty("Client", entry.ClientId);
            WriteV3EntryDescripIfNonEmpty("Project", entry.ProjectId);
            WriteV3EntryDescripIfNonEmpty("Note", entry.Note);
            WriteV3EntryDescripIfNonEmpty("ImageCaption", entry.ImageCaption);
            // Entry-scope custom metas come after the built-in fields and before the image xref
            // and the language sections.
            WriteV3CustomMetas(entry.CustomMetas, _entryDefs, asTermNote: false);
            WriteImageXref("Image", entry.Image);

            if (!entry.Languages.IsDefaultOrEmpty)
            {
                foreach (LangItem lang in entry.Languages)
                {
                    WriteV3LangSec(lang);
                }
            }

            _writer.WriteEndElement(); // conceptEntry
        }

        private void WriteV3LangSec(LangItem lang)
        {
            // A language with no terms produces no langSec at all, which matches the entry-level
            // rule that drops entries without terms.
            if (lang.Terms.IsDefaultOrEmpty || lang.Terms.Length == 0) return;

            _writer.WriteStartElement("langSec", TbxV3Namespace);
            _writer.WriteAttributeString("xml", "lang", null, LanguageCodes.ToTwoLetter(lang.Lang));

            if (!string.IsNullOrEmpty(lang.Definition))
                WriteV3EntryDescrip("definition", lang.Definition);
            WriteV3CustomMetas(lang.CustomMetas, _langDefs, asTermNote: false);

            foreach (Term term in lang.Terms)
            {
                WriteV3TermSec(term);
            }

            _writer.WriteEndElement(); // langSec
        }

        private void WriteV3TermSec(Term term)
        {
            _writer.WriteStartElement("termSec", TbxV3Namespace);
            _writer.WriteElementString("term", TbxV3Namespace, term.Text ?? string.Empty);

            // Case sensitivity, partial matching and the forbidden flag are written for every
            // term; the example, the grammar fields and the prefix boundaries are written only
            // when present.
            WriteV3TermNote("caseSense", CaseSenseToText(term.CaseSense));
            WriteV3TermNote("partialMatch", PartialMatchToText(term.PartialMatch));
            WriteV3TermNote("forbidden", term.Forbidden ? "true" : "false");

            if (!string.IsNullOrEmpty(term.Example))
                WriteV3TermNote("example", term.Example!);
            if (term.Grammar is not null)
            {
                if (!string.IsNullOrEmpty(term.Grammar.PartOfSpeech))
                    WriteV3TermNote("partOfSpeech", term.Grammar.PartOfSpeech!);
                if (!string.IsNullOrEmpty(term.Grammar.Gender))
                    WriteV3TermNote("grammaticalGender", term.Grammar.Gender!);
                if (!string.IsNullOrEmpty(term.Grammar.Number))
                    WriteV3TermNote("grammaticalNumber", term.Grammar.Number!);
            }
            if (!term.PrefixBoundaries.IsDefaultOrEmpty && term.PrefixBoundaries.Length > 0)
                WriteV3TermNote("prefixBoundaries", MetaValueWriter.JoinIntArray(term.PrefixBoundaries));
            // Term-scope metas become termNote elements rather than descrip, which is what
            // asTermNote selects.
            WriteV3CustomMetas(term.CustomMetas, _termDefs, asTermNote: true);

            _writer.WriteEndElement(); // termSec
        }

        private void WriteV3EntryDescrip(string type, string value)
        {
            _writer.WriteStartElement("descrip", TbxV3Namespace);
            _writer.WriteAttributeString("type", type);
            // A null value is written as empty content, so the element is always produced.
            _writer.WriteString(value ?? string.Empty);
            _writer.WriteEndElement();
        }

        private void WriteV3EntryDescripIfNonEmpty(string type, string? value)
        {
            if (!string.IsNullOrEmpty(value)) WriteV3EntryDescrip(type, value!);
        }

        private void WriteV3TermNote(string type, string value)
        {
            _writer.WriteStartElement("termNote", TbxV3Namespace);
            _writer.WriteAttributeString("type", type);
            _writer.WriteString(value ?? string.Empty);
            _writer.WriteEndElement();
        }

        private void WriteV3CustomMetas(ImmutableArray<MetaValue> metas,
            Dictionary<string, MetaDefinition> defs, bool asTermNote)
        {
            if (metas.IsDefaultOrEmpty) return;
            foreach (MetaValue value in metas)
            {
                // Image metas skip text formatting and become xref elements named after the meta,
                // which are left out when no satellite resolver is set.
                if (value is MetaValue.Image imgValue)
                {
                    WriteImageXref(value.Name, imgValue.Ref);
                    continue;
                }
                // When the name is not in this scope's index, def stays null and is passed on as
                // null.
                defs.TryGetValue(value.Name, out MetaDefinition def);
                string text = MetaValueWriter.ToText(value, def);
                if (asTermNote)
                {
                    WriteV3TermNote(value.Name, text);
                }
                else
                {
                    WriteV3EntryDescrip(value.Name, text);
                }
            }
        }

        // V2 helpers

        private static bool HasAnyTerm(Entry entry)
        {
            // Returns true as soon as any language holds at least one term; a default or empty
            // language array, or languages that all lack terms, give false.
            if (entry.Languages.IsDefaultOrEmpty) return false;
            for (int li = 0; li < entry.Languages.Length; li++)
            {
                LangItem lang = entry.Languages[li];
                if (!lang.Terms.IsDefaultOrEmpty && lang.Terms.Length > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// Any case-sensitivity value other than Strict or Insensitive is written as asymmetric.
        /// </summary>
        private static string CaseSenseToText(CaseSensitivity cs) => cs switch
        {
            CaseSensitivity.Strict => "strict",
            CaseSensitivity.Insensitive => "insensitive",
            _ => "asymmetric",
        };

        /// <summary>
        /// Known values map to their lowercase names, and anything unrecognised falls back to half.
        /// </summary>
        private static string PartialMatchToText(PartialMatch pm) => pm switch
        {
            PartialMatch.None => "none",
            PartialMatch.Half => "half",
            PartialMatch.Any => "any",
            PartialMatch.Custom => "custom",
            _ => "half",
        };

        private void WriteV2Root(TbxSchema schema)
        {
            // V2 output declares the martif doctype with a system identifier only, then writes the
            // root with type TBX and language en.
            _writer.WriteDocType("martif", null, "TBXcoreStructV02.dtd", null);
            _writer.WriteStartElement("martif");
            _writer.WriteAttributeString("type", "TBX");
            _writer.WriteAttributeString("xml", "lang", null, "en");

            _writer.WriteStartElement("martifHeader");

            _writer.WriteStartElement("fileDesc");
            _writer.WriteStartElement("titleStmt");
            _writer.WriteElementString("title", _options.Title ?? string.Empty);
            _writer.WriteEndElement();
            _writer.WriteStartElement("sourceDesc");
            _writer.WriteElementString("p", _options.Description ?? string.Empty);
            _writer.WriteEndElement();
            _writer.WriteEndElement(); // fileDesc

            // The header always names schema.xcs as the XCS reference, whatever stream is passed
            // to WriteXcs.
            _writer.WriteStartElement("encodingDesc");
            _writer.WriteStartElement("p");
            _writer.WriteAttributeString("type", "XCSURI");
            _writer.WriteString("schema.xcs");
            _writer.WriteEndElement();
            _writer.WriteEndElement(); // encodingDesc

            _writer.WriteEndElement(); // martifHeader

            _writer.WriteStartElement("text");
            _writer.WriteStartElement("body");
        }

        private void WriteV2Entry(Entry entry)
        {
            _writer.WriteStartElement("termEntry");
            if (!entry.Id.IsNone)
            {
                _writer.WriteAttributeString("id", "eid-" + entry.Id.Value.ToString(CultureInfo.InvariantCulture));
            }

            // Uses the same field order and unset rules as the V3 entry writer, but with V2 type
            // names and each descrip wrapped in a descripGrp.
            WriteV2WrappedDescrip("Creator", entry.Creator);
            if (entry.CreatedUtc != DateTime.MinValue)
                WriteV2WrappedDescrip("xDate_CreateTime", MetaValueWriter.FormatDate(entry.CreatedUtc));
            if (!string.IsNullOrEmpty(entry.Modifier))
                WriteV2WrappedDescrip("Modifier", entry.Modifier);
            if (entry.LastModifiedUtc != DateTime.MinValue)
                WriteV2WrappedDescrip("xDate_LastModified", MetaValueWriter.FormatDate(entry.LastModifiedUtc));

            WriteV2WrappedDescripIfNonEmpty("Domain", entry.Domain);
            WriteV2WrappedDescripIfNonEmpty("Subject", entry.Subject);
            WriteV2WrappedDescripIfNonEmpty("Client", entry.ClientId);
            WriteV2WrappedDescripIfNonEmpty("Project", entry.ProjectId);
            WriteV2WrappedDescripIfNonEmpty("Note", entry.Note);
            WriteV2WrappedDescripIfNonEmpty("ImageCaption", entry.ImageCaption);
            WriteV2CustomMetas(entry.CustomMetas, _entryDefs);
            WriteImageXref("Image", entry.Image);

            if (!entry.Languages.IsDefaultOrEmpty)
            {
                foreach (LangItem lang in entry.Languages)
                {
                    WriteV2LangSet(lang);
                }
            }

            _writer.WriteEndElement(); // termEntry
        }

        private void WriteV2LangSet(LangItem lang)
        {
            if (lang.Terms.IsDefaultOrEmpty || lang.Terms.Length == 0) return;

            _writer.WriteStartElement("langSet");
            _writer.WriteAttributeString("xml", "lang", null, LanguageCodes.ToTwoLetter(lang.Lang));

            if (!string.IsNullOrEmpty(lang.Definition))
                WriteV2WrappedDescrip("Definition", lang.Definition);
            WriteV2CustomMetas(lang.CustomMetas, _langDefs);

            foreach (Term term in lang.Terms)
            {
                WriteV2Tig(term);
            }

            _writer.WriteEndElement(); // langSet
        }

        private void WriteV2Tig(Term term)
        {
            _writer.WriteStartElement("tig");
            _writer.WriteElementString("term", term.Text ?? string.Empty);

            // The V2 order differs from V3: case sense, example, grammar, forbidden flag, partial
            // match, then prefix boundaries, each under a V2 type name such as xBool_Forbidden.
            WriteV2WrappedDescrip("CaseSense", CaseSenseToText(term.CaseSense));
            if (!string.IsNullOrEmpty(term.Example))
                WriteV2WrappedDescrip("Example", term.Example!);
            if (term.Grammar is not null)
            {
                if (!string.IsNullOrEmpty(term.Grammar.PartOfSpeech))
                    WriteV2WrappedDescrip("GrammarPartOfSpeech", term.Grammar.PartOfSpeech!);
                if (!string.IsNullOrEmpty(term.Grammar.Gender))
                    WriteV2WrappedDescrip("GrammarGender", term.Grammar.Gender!);
                if (!string.IsNullOrEmpty(term.Grammar.Number))
                    WriteV2WrappedDescrip("GrammarNumber", term.Grammar.Number!);
            }
            WriteV2WrappedDescrip("xBool_Forbidden", term.Forbidden ? "true" : "false");
            WriteV2WrappedDescrip("PartialTreshold", PartialMatchToText(term.PartialMatch));
            if (!term.PrefixBoundaries.IsDefaultOrEmpty && term.PrefixBoundaries.Length > 0)
                WriteV2WrappedDescrip("xIntegerVector_PrefixBoundaries", MetaValueWriter.JoinIntArray(term.PrefixBoundaries));
            WriteV2CustomMetas(term.CustomMetas, _termDefs);

            _writer.WriteEndElement(); // tig
        }

        /// <summary>
        /// Every V2 descrip sits in its own descripGrp, and a null value yields an empty descrip.
        /// </summary>
        private void WriteV2WrappedDescrip(string type, string value)
        {
            _writer.WriteStartElement("descripGrp");
            _writer.WriteStartElement("descrip");
            _writer.WriteAttributeString("type", type);
            _writer.WriteString(value ?? string.Empty);
            _writer.WriteEndElement();
            _writer.WriteEndElement();
        }

        private void WriteV2WrappedDescripIfNonEmpty(string type, string? value)
        {
            if (!string.IsNullOrEmpty(value)) WriteV2WrappedDescrip(type, value!);
        }

        private void WriteV2CustomMetas(ImmutableArray<MetaValue> metas,
            Dictionary<string, MetaDefinition> defs)
        {
            if (metas.IsDefaultOrEmpty) return;
            foreach (MetaValue value in metas)
            {
                if (value is MetaValue.Image imgValue)
                {
                    WriteImageXref(value.Name, imgValue.Ref);
                    continue;
                }
                // Text formatting uses the scope's definition when one is found; the prefix comes
                // from the same definition or, when none is found, from the value's runtime type.
                defs.TryGetValue(value.Name, out MetaDefinition def);
                string text = MetaValueWriter.ToText(value, def);
                // The V2 dialect encodes non-string metas in the descrip @type via a name
                // prefix: xInteger_, xIntegerVector_, xFloat_, xDate_, xBool_, xMultiplePicklist_.
                string prefix = V2NamePrefix(def, value);
                // For example, an integer meta named Priority is written with type
                // xInteger_Priority, while a plain string meta keeps its bare name.
                WriteV2WrappedDescrip(prefix + value.Name, text);
            }
        }

        /// <summary>
        /// Inline image xref. v2: <c>&lt;xref type="xImage_&lt;name&gt;" target="&lt;path&gt;"/&gt;</c>.
        /// v3: same shape (xref is permissive in v3 too). We only emit the xref when a
        /// <see cref="TbxWriteOptions.SatelliteResolver"/> is supplied; otherwise nothing.
        /// </summary>
        private void WriteImageXref(string name, SatelliteRef? satelliteRef)
        {
            // Nothing is written for a missing or None reference, when no resolver is configured,
            // or when the resolver returns null or empty; otherwise the resolver's string becomes
            // the target.
            if (!satelliteRef.HasValue || satelliteRef.Value.IsNone) return;
            if (_options.SatelliteResolver is null) return;
            string? target = _options.SatelliteResolver(satelliteRef.Value);
            if (string.IsNullOrEmpty(target)) return;
            _writer.WriteStartElement("xref");
            // The meta name is appended to xImage_, so the entry image appears as xImage_Image.
            _writer.WriteAttributeString("type", "xImage_" + name);
            _writer.WriteAttributeString("target", target!);
            _writer.WriteEndElement();
        }

        /// <summary>
        /// Picks the V2 attribute name prefix for a meta: <c>xInteger_</c>,
        /// <c>xIntegerVector_</c>, <c>xFloat_</c>, <c>xDate_</c>, <c>xBool_</c>, and
        /// <c>xMultiplePicklist_</c> for non-unique picklists. When the
        /// <paramref name="def"/> is unavailable (e.g. orphaned metas), fall back to the
        /// runtime value type so the prefix is still applied.
        /// </summary>
        private static string V2NamePrefix(MetaDefinition? def, MetaValue value)
        {
            // Without a definition the prefix follows the value's runtime type; no picklist prefix
            // can arise here, and unrecognised types get none.
            if (def is null)
            {
                return value switch
                {
                    MetaValue.Integer => "xInteger_",
                    MetaValue.IntVector => "xIntegerVector_",
                    MetaValue.Real => "xFloat_",
                    MetaValue.DateTimeUtc => "xDate_",
                    MetaValue.Bool => "xBool_",
                    _ => string.Empty,
                };
            }
            // With a definition, its declared kind decides the prefix, even when the runtime value
            // is of another type.
            return def.Kind switch
            {
                MetaKind.Integer => "xInteger_",
                MetaKind.IntegerVector => "xIntegerVector_",
                MetaKind.Float => "xFloat_",
                MetaKind.DateTime => "xDate_",
                MetaKind.Bool => "xBool_",
                // Picklists that are not unique get the multiple-picklist prefix; unique ones get none.
                MetaKind.ValueSet when !def.Unique => "xMultiplePicklist_",
                _ => string.Empty,
            };
        }
    }
}
