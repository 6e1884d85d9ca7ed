using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx.Internal;

/// <summary>
/// Emits the <c>dialect="custom"</c> sidecar schema (<c>TBXXCS</c>, version <c>0.4</c>) that accompanies a TBX file.
/// The sidecar carries the languages and the per-entry/language/term metadata descriptors (ordered by scope), with
/// <c>&lt;x_mq&gt;</c> comments for required/default/description, and an image cross-reference for image metas.
/// </summary>
internal static class XcsWriter
{
    public static void Write(Stream xcsStream, TbxSchema schema)
    {
        var settings = new XmlWriterSettings
        {
            Indent = true,
            IndentChars = "\t",
            Encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false),
            CloseOutput = false,
            NewLineHandling = NewLineHandling.Replace,
        };
        // CloseOutput is false, so disposing the writer flushes but leaves the caller's stream
        // open. The caller keeps ownership of it.
        using var writer = XmlWriter.Create(xcsStream, settings);

        writer.WriteStartDocument();
        writer.WriteDocType("TBXXCS", null, "tbxxcsdtd.dtd", null);
        writer.WriteStartElement("TBXXCS");
        writer.WriteAttributeString("name", "master");
        writer.WriteAttributeString("version", "0.4");
        writer.WriteAttributeString("lang", "en");

        writer.WriteStartElement("header");
        writer.WriteElementString("title", "TBX XCS file");
        writer.WriteEndElement();

        WriteLanguages(writer, schema);
        WriteDatCatSet(writer, schema);

        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    // -- <languages>: a <langInfo> per language; <langCode> is the two-letter wire form, <langName> the full tag -

    private static void WriteLanguages(XmlWriter writer, TbxSchema schema)
    {
        writer.WriteStartElement("languages");
        // A default (uninitialised) ImmutableArray would throw on enumeration. The check still
        // writes an empty <languages> element so the document keeps its fixed shape.
        if (!schema.Languages.IsDefaultOrEmpty)
        {
            foreach (string tag in schema.Languages)
            {
                writer.WriteStartElement("langInfo");
                // langName keeps the full tag, so the language can be recovered even when two tags
                // reduce to the same two-letter code.
                writer.WriteElementString("langCode", LanguageCodes.ToTwoLetter(tag));
                writer.WriteElementString("langName", tag);
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    // -- <datCatSet>: descripSpec/xrefSpec per metadata descriptor, ordered entry-then-lang-then-term -----------

    private static void WriteDatCatSet(XmlWriter writer, TbxSchema schema)
    {
        writer.WriteStartElement("datCatSet");
        // The empty <datCatSet> element is written even when there are no definitions.
        if (!schema.MetaDefinitions.IsDefaultOrEmpty)
        {
            // A name that was already written gets a scope-tagged _mmq_ suffix.
            var seenNames = new HashSet<string>(StringComparer.Ordinal);
            foreach (MetaDefinition def in OrderByScope(schema.MetaDefinitions))
            {
                string name = def.Name;
                if (!seenNames.Add(name))
                {
                    // Only the second and later definitions with a repeated name get the suffix;
                    // the first keeps the plain name. A Term-scope "Note" after an Entry-scope
                    // "Note" becomes "Note_mmq_Term". Ordering by scope first makes the
                    // Entry-scope definition the one that keeps the plain name.
                    name = name + "_mmq_" + def.Scope.ToString();
                }
                WriteDef(writer, def, name);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>Entry-scope descriptors, then language-scope, then term-scope.</summary>
    private static IEnumerable<MetaDefinition> OrderByScope(
        System.Collections.Immutable.ImmutableArray<MetaDefinition> defs)
    {
        // Definitions whose scope is none of Entry, Language or Term are never yielded, so they
        // are left out of the sidecar altogether.
        foreach (MetaDefinition d in defs) { if (d.Scope == MetaScope.Entry) { yield return d; } }
        foreach (MetaDefinition d in defs) { if (d.Scope == MetaScope.Language) { yield return d; } }
        foreach (MetaDefinition d in defs) { if (d.Scope == MetaScope.Term) { yield return d; } }
    }

    private static void WriteDef(XmlWriter writer, MetaDefinition def, string name)
    {
        // Image definitions become an xrefSpec with an empty contents element and no levels or
        // x_mq data. Their required, default and description values are not written.
        if (def.Kind == MetaKind.Image)
        {
            writer.WriteStartElement("xrefSpec");
            writer.WriteAttributeString("name", "xImage_" + name);
            writer.WriteAttributeString("datcatId", string.Empty);
            writer.WriteStartElement("contents");
            writer.WriteEndElement(); // contents
            writer.WriteEndElement(); // xrefSpec
            return;
        }

        writer.WriteStartElement("descripSpec");
        writer.WriteAttributeString("name", PrefixFor(def) + name);
        writer.WriteAttributeString("datcatId", string.Empty);
        writer.WriteStartElement("contents");
        if (def.Kind == MetaKind.ValueSet)
        {
            writer.WriteAttributeString("datatype", "picklist");
            // The picklist options go in as the text of <contents>, after its datatype attribute.
            // The attribute has to be written first, before any content.
            writer.WriteString(JoinAllowed(def.AllowedValues));
        }
        else
        {
            writer.WriteAttributeString("datatype", "plainText");
        }
        writer.WriteEndElement(); // contents
        writer.WriteElementString("levels", LevelFor(def.Scope));

        WriteQTermSpecificMetas(writer, def);

        writer.WriteEndElement(); // descripSpec
    }

    /// <summary>
    /// Emits a single <c>&lt;x_mq&gt;</c> comment child of the descripSpec carrying the metadata bits that
    /// have no native TBX home: <c>isrequired</c> with <c>defaultvalue</c> (for required metas) and
    /// <c>description</c> (free-text hint). Skipped entirely when neither applies.
    /// </summary>
    private static void WriteQTermSpecificMetas(XmlWriter writer, MetaDefinition def)
    {
        bool hasDescription = !string.IsNullOrEmpty(def.Description);
        if (!def.Required && !hasDescription)
        {
            return;
        }
        var body = new System.Xml.Linq.XElement("x_mq");
        if (def.Required)
        {
            body.Add(
                new System.Xml.Linq.XElement("isrequired", true),
                new System.Xml.Linq.XElement("defaultvalue", DefaultValueWire(def)));
        }
        if (hasDescription)
        {
            body.Add(new System.Xml.Linq.XElement("description", def.Description));
        }
        // The x_mq block goes out as an XML comment, not as an element. A comment cannot hold
        // "--", so the second hyphen of each pair is written as the character reference &#45;.
        writer.WriteComment("\n" + body.ToString().Replace("--", "-&#45;") + "\n");
    }

    /// <summary>
    /// The default value to serialize on the wire. For Picklist metas a stored default that parses as an
    /// index into AllowedValues is replaced by the matching option name; spaces are then converted to underscores.
    /// Other kinds pass through unchanged.
    /// </summary>
    private static string DefaultValueWire(MetaDefinition def)
    {
        string raw = def.DefaultValue ?? string.Empty;
        if (def.Kind == MetaKind.ValueSet)
        {
            if (!def.AllowedValues.IsDefaultOrEmpty
                && int.TryParse(raw, System.Globalization.NumberStyles.Integer,
                                System.Globalization.CultureInfo.InvariantCulture, out int idx)
                && idx >= 0 && idx < def.AllowedValues.Length)
            {
                // An out-of-range or non-numeric default is kept as it is. For example, "1" with
                // options [Low, High Value] becomes "High_Value", while "7" stays "7".
                raw = def.AllowedValues[idx];
            }
            // Underscoring matches JoinAllowed, where the options list is space-separated, so a
            // default with a space would otherwise not match any listed option.
            raw = raw.Replace(' ', '_');
        }
        return raw;
    }

    private static string PrefixFor(MetaDefinition def)
    {
        switch (def.Kind)
        {
            case MetaKind.Integer: return "xInteger_";
            case MetaKind.IntegerVector: return "xIntegerVector_";
            case MetaKind.Float: return "xFloat_";
            case MetaKind.DateTime: return "xDate_";
            case MetaKind.Bool: return "xBool_";
            // A unique picklist gets no prefix at all. Only a non-unique picklist is marked as
            // multiple-choice.
            case MetaKind.ValueSet: return def.Unique ? string.Empty : "xMultiplePicklist_";
            default: return string.Empty; // other kinds (Image returns above)
        }
    }

    private static string LevelFor(MetaScope scope)
    {
        switch (scope)
        {
            case MetaScope.Language: return "langSet";
            case MetaScope.Term: return "term";
            // Entry and any unrecognised scope map to the entry level.
            default: return "termEntry";
        }
    }

    // Multiple-choice list: allowed names space-separated, internal spaces underscored.
    private static string JoinAllowed(System.Collections.Immutable.ImmutableArray<string> allowed)
    {
        if (allowed.IsDefaultOrEmpty)
        {
            return string.Empty;
        }
        var sb = new StringBuilder();
        for (int i = 0; i < allowed.Length; i++)
        {
            if (i > 0)
            {
                sb.Append(' ');
            }
            sb.Append(allowed[i].Replace(' ', '_'));
        }
        return sb.ToString();
    }
}
