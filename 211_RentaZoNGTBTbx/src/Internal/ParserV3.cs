/*
 * Imports TBX v3 term entries from an XmlReader as a lazy sequence. ReadEntries finds <body> and
 * hands each conceptEntry or termEntry to TryReadConceptEntry, which builds it through nested
 * readers for language sections, term sections and their descrip, termNote and xref children.
 * Every reader method starts on its element's start tag and returns with the reader on the node
 * after that element, and each loop depends on this to stop at its parent's end tag. Values go
 * first to fixed builder properties by type name, then to the definitions in EntryDefs, LangDefs
 * or TermDefs, and otherwise to plain text metas.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Xml;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx.Internal
{
    /// <summary>
    /// TBX v3 importer. Reads &lt;conceptEntry&gt; (and older &lt;termEntry&gt;) elements
    /// from the &lt;body&gt;, with their language sections, terms and descriptive data.
    /// Datcats are dispatched on the type attribute of &lt;descrip&gt;/&lt;termNote&gt;.
    /// </summary>
    internal sealed class ParserV3 : ParserBase
    {
        public ParserV3(XmlReader reader, TbxOptions options, TbxSchema schema)
            : base(reader, options, schema)
        {
        }

        /// <summary>
        /// Runs lazily: nothing is read until the caller enumerates, and the reader advances only
        /// as far as the entries taken so far. Returns an empty sequence when no &lt;body&gt;
        /// element is found.
        /// </summary>
        public override IEnumerable<Entry> ReadEntries(CancellationToken cancellationToken)
        {
            // AdvanceToElement matches by local name at any depth, so a <body> under any namespace
            // prefix is accepted.
            if (!AdvanceToElement("body"))
            {
                yield break;
            }

            // A self-closing <body/> holds no entries; stopping here keeps the loop below from
            // treating the nodes after it as body content.
            if (Reader.IsEmptyElement)
            {
                Reader.Read();
                yield break;
            }

            Reader.Read();

            // The first end tag met at this level is </body>, because every child handler consumes
            // its whole element.
            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                // Cancellation is checked once per node at body level, never in the middle of an
                // entry.
                cancellationToken.ThrowIfCancellationRequested();

                if (Reader.NodeType == XmlNodeType.Element &&
                    (Reader.LocalName == "conceptEntry" || Reader.LocalName == "termEntry"))
                {
                    if (TryReadConceptEntry(out var parsed))
                    {
                        // parsed stays null when the entry was skipped after a data error, so a
                        // skipped entry yields nothing.
                        if (parsed != null)
                        {
                            yield return parsed;
                        }
                    }
                    else
                    {
                        // The XML itself is broken, so the sequence ends without throwing; the
                        // cause is left in the warnings.
                        yield break;
                    }
                }
                else if (Reader.NodeType == XmlNodeType.Element)
                {
                    // Other body children are skipped together with all their descendants.
                    Reader.Skip();
                }
                else
                {
                    // Text, whitespace and comments between entries are stepped over one node at a
                    // time.
                    Reader.Read();
                }
            }
        }

        /// <summary>
        /// Reads one term entry. Returns true to continue scanning, false if the XML is
        /// fatally malformed. A failure in the term-entry <i>data</i> (as opposed to the
        /// XML itself) is localized: the bad entry is skipped with a warning, while the
        /// rest of the file is still imported.
        /// </summary>
        private bool TryReadConceptEntry(out Entry parsed)
        {
            parsed = null;
            // Depth of the entry's start tag, taken before any read so that recovery can find
            // where the entry ends.
            var entryDepth = Reader.Depth;

            try
            {
                parsed = ReadConceptEntry();
                return true;
            }
            catch (XmlException ex)
            {
                // XmlException is caught first because the reader's position can't be relied on
                // after it, so no recovery is tried.
                Warn("MalformedTbx", "TBX import stopped at malformed XML: " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                Warn("SkippedTermEntry", "Skipped a term entry that could not be parsed: " + ex.Message);
                try
                {
                    RecoverToNextSibling(entryDepth);
                    return true;
                }
                catch (XmlException recoverEx)
                {
                    Warn("MalformedTbx", "TBX import stopped while recovering from a bad entry: " + recoverEx.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// After a failed read, skips past the broken element and every open element
        /// inside it, landing the reader on the next &lt;conceptEntry&gt;/&lt;termEntry&gt;
        /// sibling (or on the closing &lt;body&gt;). Throws XmlException if the remaining
        /// markup is itself malformed, in which case the caller stops for good.
        /// </summary>
        private void RecoverToNextSibling(int conceptDepth)
        {
            // If the failure came before the start tag was passed, the reader is still on the
            // entry element and Skip steps over it whole.
            if (Reader.NodeType == XmlNodeType.Element && Reader.Depth == conceptDepth)
            {
                Reader.Skip();
                return;
            }

            // Example: entry at depth 3, failure inside a descrip at depth 5. Reading stops on the
            // first node back at depth 3, which is </conceptEntry>, and the Read below then moves
            // to the next sibling.
            while (Reader.Depth > conceptDepth && Reader.Read())
            {
            }

            // Only the entry's own end tag is stepped past; a node at this depth that isn't an end
            // tag is left for the caller's loop.
            if (Reader.NodeType == XmlNodeType.EndElement && Reader.Depth == conceptDepth)
            {
                Reader.Read();
            }
        }

        /// <summary>
        /// Reads forward from the current node only and returns false at end of input, leaving the
        /// reader at EOF.
        /// </summary>
        private bool AdvanceToElement(string localName)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.Element && Reader.LocalName == localName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds one entry from the children of the current start tag. Children may come in any
        /// order and repeat; single-valued fields keep the last value seen.
        /// </summary>
        private Entry ReadConceptEntry()
        {
            var entry = new EntryBuilder();
            // Captured before any Read, since IsEmptyElement describes only the current node.
            var empty = Reader.IsEmptyElement;

            // Step past the <conceptEntry>/<termEntry> start tag; an empty element has
            // nothing inside to read, and is stepped past only once its entry is built.
            if (empty)
            {
                // Built while the reader is still on the empty element, so if ToEntry throws,
                // recovery skips that element itself.
                var emptyEntry = entry.ToEntry(Options.DefaultAuthor);
                Reader.Read();
                return emptyEntry;
            }
            Reader.Read();

            // The loop ends on </conceptEntry>.
            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    Reader.Read();
                    continue;
                }

                switch (Reader.LocalName)
                {
                    case "descrip":
                        ReadEntryDescrip(entry);
                        break;

                    case "descripGrp":
                        ReadEntryDescripGroup(entry);
                        break;

                    case "langSec":
                    case "langSet":
                        ReadLangSec(entry);
                        break;

                    // Notes are appended only at entry level; notes in language and term sections
                    // are skipped.
                    case "note":
                        AppendNote(entry, Reader.ReadElementText());
                        break;

                    case "xref":
                        ReadEntryXref(entry);
                        break;

                    // These and any unlisted element are skipped with their contents, so their
                    // data is not imported.
                    case "transacGrp":
                    case "admin":
                    case "adminGrp":
                    case "ref":
                        Reader.Skip();
                        break;

                    default:
                        Reader.Skip();
                        break;
                }
            }

            // Building while still on the end tag means a ToEntry failure leaves the reader at the
            // entry's depth, where recovery steps over that tag.
            var result = entry.ToEntry(Options.DefaultAuthor);
            Reader.Read(); // step past </conceptEntry>
            return result;
        }

        /// <summary>
        /// Handles an entry-level &lt;xref&gt;. Both attributes are read first because they are
        /// available only while the reader is on the start tag.
        /// </summary>
        private void ReadEntryXref(EntryBuilder entry)
        {
            var type = Reader.GetAttribute("type") ?? string.Empty;
            var target = Reader.GetAttribute("target") ?? string.Empty;

            if (Reader.IsEmptyElement)
            {
                Reader.Read();
            }
            else
            {
                // Skip passes any content and the end tag, so text inside an xref is never read.
                Reader.Skip();
            }

            if (!type.StartsWith("xImage_", StringComparison.Ordinal))
            {
                // Only the xImage_ family carries importable data; anything else is a
                // plain cross-reference and is dropped.
                return;
            }

            // Example: type xImage_Logo gives media Logo, which becomes an image custom meta;
            // xImage_Image gives Image.
            var media = type.Substring("xImage_".Length);

            var satellite = ResolveSatellite(target);

            if (media == "Image")
            {
                // An entry-level xImage_Image reference sets the entry-level image.
                entry.Image = satellite.IsNone ? (SatelliteRef?)null : satellite;
            }
            else
            {
                // A None satellite is still stored here, whereas the entry image above becomes
                // null for None.
                entry.CustomMetas.Add(new MetaValue.Image(media, satellite));
            }
        }

        /// <summary>
        /// Returns SatelliteRef.None without calling the importer when the target is null or empty
        /// or no SatelliteImporter is set; otherwise the importer's result is passed through as is.
        /// </summary>
        private SatelliteRef ResolveSatellite(string target)
        {
            if (string.IsNullOrEmpty(target) || Options.SatelliteImporter == null)
            {
                return SatelliteRef.None;
            }

            return Options.SatelliteImporter(target);
        }

        /// <summary>
        /// Works like ReadEntryXref, except that every xImage_ media, Image included, becomes a
        /// term custom meta.
        /// </summary>
        private void ReadTermXref(TermBuilder term)
        {
            var type = Reader.GetAttribute("type") ?? string.Empty;
            var target = Reader.GetAttribute("target") ?? string.Empty;

            if (Reader.IsEmptyElement)
            {
                Reader.Read();
            }
            else
            {
                Reader.Skip();
            }

            if (!type.StartsWith("xImage_", StringComparison.Ordinal))
            {
                return;
            }

            var media = type.Substring("xImage_".Length);
            var satellite = ResolveSatellite(target);
            term.CustomMetas.Add(new MetaValue.Image(media, satellite));
        }

        /// <summary>
        /// Applies only the &lt;descrip&gt; children of an entry-level &lt;descripGrp&gt;; any
        /// other child is skipped whole.
        /// </summary>
        private void ReadEntryDescripGroup(EntryBuilder entry)
        {
            // Taken before Read, after which the flag would describe the next node.
            var empty = Reader.IsEmptyElement;
            Reader.Read();
            if (empty)
            {
                return;
            }

            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                if (Reader.NodeType == XmlNodeType.Element && Reader.LocalName == "descrip")
                {
                    ReadEntryDescrip(entry);
                }
                else if (Reader.NodeType == XmlNodeType.Element)
                {
                    Reader.Skip();
                }
                else
                {
                    Reader.Read();
                }
            }

            // Steps past </descripGrp> so the caller's loop goes on with the next sibling.
            Reader.Read();
        }

        /// <summary>
        /// The type is read before the text because reading the text moves the reader off the start
        /// tag. A missing type becomes empty and matches no fixed name.
        /// </summary>
        private void ReadEntryDescrip(EntryBuilder entry)
        {
            var type = Reader.GetAttribute("type") ?? string.Empty;
            var text = Reader.ReadElementText();
            ApplyEntryMeta(entry, type, text);
        }

        /// <summary>
        /// Fixed names come first, mostly in a standard and an alternate spelling. A match sets one
        /// builder property and returns, and a later occurrence overwrites an earlier one.
        /// </summary>
        private void ApplyEntryMeta(EntryBuilder entry, string type, string text)
        {
            switch (type)
            {
                case "creator":
                case "Creator":
                    entry.Creator = text;
                    return;

                case "creationDate":
                case "xDate_CreateTime":
                    // A date that fails to parse is dropped without a warning, and any earlier
                    // value is kept.
                    if (MetaValueParser.TryParseDate(text, out var created))
                    {
                        entry.CreatedUtc = created;
                    }
                    return;

                case "modifier":
                case "Modifier":
                    entry.Modifier = text;
                    return;

                case "modificationDate":
                case "xDate_LastModified":
                    if (MetaValueParser.TryParseDate(text, out var modified))
                    {
                        entry.LastModifiedUtc = modified;
                    }
                    return;

                case "subjectField":
                case "Domain":
                    entry.Domain = text;
                    return;

                case "Subject":
                    entry.Subject = text;
                    return;

                case "Client":
                    entry.ClientId = text;
                    return;

                case "Project":
                    entry.ProjectId = text;
                    return;

                // A descrip typed Note is treated the same as a <note> element.
                case "Note":
                    AppendNote(entry, text);
                    return;

                case "ImageCaption":
                    entry.ImageCaption = text;
                    return;
            }

            // A type with a definition is parsed by it. A warning from MetaValueParser is
            // collected, and the value is added all the same.
            if (EntryDefs.TryGetValue(type, out var definition))
            {
                var value = MetaValueParser.Parse(type, text, definition, out var warning);
                if (warning != null)
                {
                    Warnings.Add(warning);
                }
                entry.CustomMetas.Add(value);
            }
            else if (Options.SaveUnknownEntryMetasAsNotes)
            {
                // Example: an unknown type Level with text 2 adds the note line "Level: 2".
                AppendNote(entry, type + ": " + text);
            }
            else
            {
                // Otherwise the raw text is kept as a text meta under its type name.
                entry.CustomMetas.Add(new MetaValue.Text(type, text));
            }
        }

        /// <summary>
        /// Null or empty text is ignored; otherwise the text is joined to the existing note with
        /// Environment.NewLine, so notes a then b give a, a newline, then b. entry.Note must not be
        /// null.
        /// </summary>
        private static void AppendNote(EntryBuilder entry, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            entry.Note = entry.Note.Length == 0 ? text : entry.Note + Environment.NewLine + text;
        }

        private void ReadLangSec(EntryBuilder entry)
        {
            // xml:lang is looked up by its namespace URI first, then by its prefixed name; a
            // section with neither gets an empty code.
            var lang = Reader.GetAttribute("lang", "http://www.w3.org/XML/1998/namespace")
                       ?? Reader.GetAttribute("xml:lang")
                       ?? string.Empty;

            // The language is added before the empty check, so even an empty <langSec/> creates a
            // language on the entry.
            var language = entry.AddLanguage(LanguageCodes.ToThreeLetter(lang));
            var empty = Reader.IsEmptyElement;
            Reader.Read();
            if (empty)
            {
                return;
            }

            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    Reader.Read();
                    continue;
                }

                switch (Reader.LocalName)
                {
                    case "descrip":
                        ReadLangDescrip(language);
                        break;

                    case "descripGrp":
                        ReadLangDescripGroup(language);
                        break;

                    // tig and ntig from older files are read the same way as termSec.
                    case "termSec":
                    case "tig":
                    case "ntig":
                        ReadTermSec(language);
                        break;

                    case "xref":
                        ReadLangXref(language);
                        break;

                    // These are skipped at language level, <note> included.
                    case "transacGrp":
                    case "ref":
                    case "note":
                    case "admin":
                    case "adminGrp":
                        Reader.Skip();
                        break;

                    default:
                        Reader.Skip();
                        break;
                }
            }

            // Steps past </langSec>.
            Reader.Read();
        }

        /// <summary>
        /// Every xImage_ media becomes a language custom meta; other xrefs are consumed and
        /// dropped.
        /// </summary>
        private void ReadLangXref(LangBuilder lang)
        {
            var type = Reader.GetAttribute("type") ?? string.Empty;
            var target = Reader.GetAttribute("target") ?? string.Empty;

            if (Reader.IsEmptyElement)
            {
                Reader.Read();
            }
            else
            {
                Reader.Skip();
            }

            if (!type.StartsWith("xImage_", StringComparison.Ordinal))
            {
                return;
            }

            var media = type.Substring("xImage_".Length);
            var satellite = ResolveSatellite(target);
            lang.CustomMetas.Add(new MetaValue.Image(media, satellite));
        }

        /// <summary>
        /// Applies only the &lt;descrip&gt; children of a language-level &lt;descripGrp&gt; and
        /// steps past its end tag.
        /// </summary>
        private void ReadLangDescripGroup(LangBuilder lang)
        {
            var empty = Reader.IsEmptyElement;
            Reader.Read();
            if (empty)
            {
                return;
            }

            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                if (Reader.NodeType == XmlNodeType.Element && Reader.LocalName == "descrip")
                {
                    ReadLangDescrip(lang);
                }
                else if (Reader.NodeType == XmlNodeType.Element)
                {
                    Reader.Skip();
                }
                else
                {
                    Reader.Read();
                }
            }

            Reader.Read();
        }

        private void ReadLangDescrip(LangBuilder lang)
        {
            var type = Reader.GetAttribute("type") ?? string.Empty;
            var text = Reader.ReadElementText();

            // Both comparisons are ordinal, so only the exact spellings definition and Definition
            // set the definition, the last one seen winning.
            if (type == "definition" || string.Equals(type, "Definition", StringComparison.Ordinal))
            {
                lang.Definition = text;
                return;
            }

            // Unknown types always become text metas here; SaveUnknownEntryMetasAsNotes applies
            // only at entry level.
            if (LangDefs.TryGetValue(type, out var definition))
            {
                var value = MetaValueParser.Parse(type, text, definition, out var warning);
                if (warning != null)
                {
                    Warnings.Add(warning);
                }
                lang.CustomMetas.Add(value);
            }
            else
            {
                lang.CustomMetas.Add(new MetaValue.Text(type, text));
            }
        }

        private void ReadTermSec(LangBuilder lang)
        {
            // The term is added with empty text before its children are read, so a section without
            // <term> still yields a term with empty text, and a later <term> overwrites it.
            var term = lang.AddTerm(string.Empty);
            var empty = Reader.IsEmptyElement;
            Reader.Read();
            if (empty)
            {
                return;
            }

            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    Reader.Read();
                    continue;
                }

                switch (Reader.LocalName)
                {
                    case "term":
                        term.Text = Reader.ReadElementText();
                        break;

                    case "termNote":
                        ReadTermNote(term);
                        break;

                    // A termGrp's content is applied to this same term, so a <term> inside it also
                    // replaces the text.
                    case "termGrp":
                        ReadTermGroup(term);
                        break;

                    case "termNoteGrp":
                        ReadTermNoteGroup(term);
                        break;

                    case "descrip":
                        ReadTermDescrip(term);
                        break;

                    case "descripGrp":
                        ReadTermDescripGroup(term);
                        break;

                    case "xref":
                        ReadTermXref(term);
                        break;

                    case "note":
                    case "adminGrp":
                    case "transacGrp":
                    case "admin":
                    case "ref":
                        Reader.Skip();
                        break;

                    default:
                        Reader.Skip();
                        break;
                }
            }

            Reader.Read();
        }

        /// <summary>
        /// Handles only term, termNote and termNoteGrp; a descrip or xref inside a termGrp is
        /// skipped.
        /// </summary>
        private void ReadTermGroup(TermBuilder term)
        {
            var empty = Reader.IsEmptyElement;
            Reader.Read();
            if (empty)
            {
                return;
            }

            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    Reader.Read();
                    continue;
                }

                switch (Reader.LocalName)
                {
                    case "term":
                        term.Text = Reader.ReadElementText();
                        break;

                    case "termNote":
                        ReadTermNote(term);
                        break;

                    case "termNoteGrp":
                        ReadTermNoteGroup(term);
                        break;

                    default:
                        Reader.Skip();
                        break;
                }
            }

            Reader.Read();
        }

        /// <summary>
        /// Applies only the &lt;termNote&gt; children of a &lt;termNoteGrp&gt; and steps past its
        /// end tag.
        /// </summary>
        private void ReadTermNoteGroup(TermBuilder term)
        {
            var empty = Reader.IsEmptyElement;
            Reader.Read();
            if (empty)
            {
                return;
            }

            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                if (Reader.NodeType == XmlNodeType.Element && Reader.LocalName == "termNote")
                {
                    ReadTermNote(term);
                }
                else if (Reader.NodeType == XmlNodeType.Element)
                {
                    Reader.Skip();
                }
                else
                {
                    Reader.Read();
                }
            }

            Reader.Read();
        }

        /// <summary>
        /// Applies only the &lt;descrip&gt; children of a term-level &lt;descripGrp&gt; and steps
        /// past its end tag.
        /// </summary>
        private void ReadTermDescripGroup(TermBuilder term)
        {
            var empty = Reader.IsEmptyElement;
            Reader.Read();
            if (empty)
            {
                return;
            }

            while (Reader.NodeType != XmlNodeType.EndElement)
            {
                if (Reader.NodeType == XmlNodeType.Element && Reader.LocalName == "descrip")
                {
                    ReadTermDescrip(term);
                }
                else if (Reader.NodeType == XmlNodeType.Element)
                {
                    Reader.Skip();
                }
                else
                {
                    Reader.Read();
                }
            }

            Reader.Read();
        }

        private void ReadTermDescrip(TermBuilder term)
        {
            var type = Reader.GetAttribute("type") ?? string.Empty;
            var text = Reader.ReadElementText();
            ApplyTermMeta(term, type, text);
        }

        private void ReadTermNote(TermBuilder term)
        {
            var type = Reader.GetAttribute("type") ?? string.Empty;
            var text = Reader.ReadElementText();
            // termNote is employed exactly like descrip; dispatch on the type attribute.
            ApplyTermMeta(term, type, text);
        }

        /// <summary>
        /// Fixed names set term properties through MetaValueParser helpers, which report no
        /// warnings here. After that, types found in TermDefs are parsed with their definition.
        /// </summary>
        private void ApplyTermMeta(TermBuilder term, string type, string text)
        {
            switch (type)
            {
                case "caseSense":
                case "CaseSense":
                    term.CaseSense = MetaValueParser.ParseCaseSense(text);
                    return;

                case "partialMatch":
                case "PartialTreshold":
                    term.PartialMatch = MetaValueParser.ParsePartialMatch(text);
                    return;

                case "forbidden":
                case "xBool_Forbidden":
                    term.Forbidden = MetaValueParser.ParseBool(text);
                    return;

                case "example":
                case "Example":
                    term.Example = text;
                    return;

                case "partOfSpeech":
                case "GrammarPartOfSpeech":
                    term.GrammarPartOfSpeech = text;
                    return;

                case "grammaticalGender":
                case "GrammarGender":
                    term.GrammarGender = text;
                    return;

                case "grammaticalNumber":
                case "GrammarNumber":
                    term.GrammarNumber = text;
                    return;

                case "prefixBoundaries":
                case "xIntegerVector_PrefixBoundaries":
                    term.PrefixBoundaries = MetaValueParser.ParseIntVector(text);
                    return;
            }

            // Unlike entry metas there is no notes option: a term type without a definition always
            // becomes a text meta.
            if (TermDefs.TryGetValue(type, out var definition))
            {
                var value = MetaValueParser.Parse(type, text, definition, out var warning);
                if (warning != null)
                {
                    Warnings.Add(warning);
                }
                term.CustomMetas.Add(value);
            }
            else
            {
                term.CustomMetas.Add(new MetaValue.Text(type, text));
            }
        }
    }
}
