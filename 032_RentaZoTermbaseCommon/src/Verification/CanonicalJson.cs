/*
 * Turns a TBSnapshot into one JSON string with no whitespace by walking the snapshot tree from the
 * top down. Write hands a StringBuilder-backed writer to WriteSnapshot, which calls one Write
 * method per snapshot type, and each of those emits its keys in a fixed order. All output goes
 * through the nested JsonWriter, whose stack of per-level flags decides where commas go, so the
 * Write methods only open, key and close containers. Lists pass through WriteArray or its string
 * and int variants, which write a missing list as an empty array. A missing nested object is
 * written as null, and a few optional members are left out entirely when null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RentaZo.Termbase.Common.Verification
{
    /// <summary>
    /// Writes a snapshot in a canonical form. Two contracts matter:
    ///   1. Determinism — same snapshot yields the same text. The writer is order-preserving.
    ///   2. Inter-build stability — this is compared across builds. Numbers are rendered invariant-
    ///      culture; strings use \u-style escaping for control characters.
    ///
    /// Hand-rolled rather than JsonSerializer so the encoding is explicit and there is exactly one
    /// place where the canonical form is defined.
    /// </summary>
    internal static class CanonicalJson
    {
        /// <summary>
        /// Canonical text of a snapshot. Structure only - no satellite binary content here.
        /// </summary>
        public static string Write(TBSnapshot snapshot)
        {
            // The StringWriter appends into sb, and disposing the writer does not clear the
            // builder, so sb still holds the full text afterwards.
            var sb = new StringBuilder(4096);
            using (var sw = new System.IO.StringWriter(sb, CultureInfo.InvariantCulture))
            {
                var w = new JsonWriter(sw);
                // snapshot must be non-null, because WriteSnapshot reads its members directly and
                // would throw NullReferenceException.
                WriteSnapshot(w, snapshot);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The order of these calls fixes the top-level key order of the canonical form, so
        /// reordering them changes the text for every snapshot. The opening StartObject also pushes
        /// the first nesting level that Comma relies on.
        /// </summary>
        private static void WriteSnapshot(JsonWriter w, TBSnapshot s)
        {
            w.StartObject();
            WriteGlobalInfo(w, "GlobalInfo", s.GlobalInfo);
            // Array-valued members get their key here because WriteArray writes only the value.
            // WriteGlobalInfo and WriteMetaData take the key as an argument so they can handle
            // null themselves.
            w.Key("MetaDefinitions");
            WriteArray(w, s.MetaDefinitions, WriteMetaDefinition);
            WriteMetaData(w, "GlobalCustomMetas", s.GlobalCustomMetas);
            w.Key("Entries");
            WriteArray(w, s.Entries, WriteEntry);
            w.Key("Relationships");
            WriteArray(w, s.Relationships, WriteRelationship);
            w.Key("Satellites");
            WriteArray(w, s.Satellites, WriteSatelliteIndex);
            w.EndObject();
        }

        private static void WriteGlobalInfo(JsonWriter w, string key, GlobalInfoSnapshot g)
        {
            w.Key(key);
            // A null GlobalInfo still produces its key, as "GlobalInfo":null, so the set of
            // top-level keys does not depend on the data.
            if (g == null)
            {
                w.WriteNull();
                return;
            }
            w.StartObject();
            w.KeyValue("TBType", g.TBType);
            w.KeyValue("Version", g.Version);
            w.KeyValue("IsModerated", g.IsModerated);
            w.KeyValue("ModLateDisclosure", g.ModLateDisclosure);
            w.KeyValue("IsLogged", g.IsLogged);
            w.KeyValue("IsQTerm", g.IsQTerm);
            w.KeyValue("Name", g.Name);
            w.KeyValue("Guid", g.Guid);
            w.KeyValue("DefaultDomain", g.DefaultDomain);
            w.KeyValue("DefaultSubject", g.DefaultSubject);
            w.KeyValue("Description", g.Description);
            w.KeyValue("AuthorInfo", g.AuthorInfo);
            w.KeyValue("ClientID", g.ClientID);
            w.KeyValue("ProjectID", g.ProjectID);
            w.KeyValue("ReadOnly", g.ReadOnly);
            w.Key("Languages");
            WriteStringArray(w, g.Languages);
            w.Key("LanguageNewDefaultOptions");
            WriteArray(w, g.LanguageNewDefaultOptions, WriteLanguageSettings);
            w.EndObject();
        }

        private static void WriteLanguageSettings(JsonWriter w, LanguageSettingsSnapshot ls)
        {
            w.StartObject();
            w.KeyValue("Language", ls.Language);
            w.KeyValue("CaseSensitivity", ls.CaseSensitivity);
            w.KeyValue("PrefixMatching", ls.PrefixMatching);
            w.EndObject();
        }

        private static void WriteMetaDefinition(JsonWriter w, MetaDefinitionSnapshot m)
        {
            w.StartObject();
            w.KeyValue("Name", m.Name);
            w.KeyValue("Scope", m.Scope);
            w.KeyValue("Kind", m.Kind);
            w.KeyValue("BuiltIn", m.BuiltIn);
            w.KeyValue("ReadOnly", m.ReadOnly);
            w.KeyValue("Description", m.Description);
            w.KeyValue("Unique", m.Unique);
            w.KeyValue("Required", m.Required);
            WriteMetaValue(w, "DefaultValue", m.DefaultValue);
            // AllowedValues is left out when null but written as [] when empty, so these two cases
            // stay distinguishable. Lists passed straight to WriteStringArray cannot be told apart
            // this way.
            if (m.AllowedValues != null)
            {
                w.Key("AllowedValues");
                WriteStringArray(w, m.AllowedValues);
            }
            w.EndObject();
        }

        private static void WriteEntry(JsonWriter w, EntrySnapshot e)
        {
            w.StartObject();
            w.KeyValue("IdentityKey", e.IdentityKey);
            w.KeyValue("NeedsModeration", e.NeedsModeration);
            w.KeyValue("ClientID", e.ClientID);
            w.KeyValue("ProjectID", e.ProjectID);
            w.KeyValue("Domain", e.Domain);
            w.KeyValue("Subject", e.Subject);
            w.KeyValue("Creator", e.Creator);
            w.KeyValue("CreatedUtc", e.CreatedUtc);
            w.KeyValue("Modifier", e.Modifier);
            w.KeyValue("LastModifiedUtc", e.LastModifiedUtc);
            w.KeyValue("Note", e.Note);
            w.KeyValue("ImageCaption", e.ImageCaption);
            WriteSatelliteRef(w, "Image", e.Image);
            w.Key("Languages");
            WriteArray(w, e.Languages, WriteLanguage);
            WriteMetaData(w, "CustomMetas", e.CustomMetas);
            // ChangeLog follows the same rule: the key is absent for null, and an empty log is
            // written as [].
            if (e.ChangeLog != null)
            {
                w.Key("ChangeLog");
                WriteArray(w, e.ChangeLog, WriteChangeLog);
            }
            w.EndObject();
        }

        private static void WriteLanguage(JsonWriter w, LanguageSnapshot l)
        {
            w.StartObject();
            w.KeyValue("Language", l.Language);
            w.KeyValue("NeedsModeration", l.NeedsModeration);
            w.KeyValue("Definition", l.Definition);
            w.Key("Terms");
            WriteArray(w, l.Terms, WriteTerm);
            WriteMetaData(w, "CustomMetas", l.CustomMetas);
            w.EndObject();
        }

        private static void WriteTerm(JsonWriter w, TermSnapshot t)
        {
            w.StartObject();
            w.KeyValue("Text", t.Text);
            w.KeyValue("CaseSense", t.CaseSense);
            w.KeyValue("PartialMatch", t.PartialMatch);
            w.Key("PrefixBoundaries");
            // A null list and an empty list both come out here as [].
            WriteIntArray(w, t.PrefixBoundaries);
            w.KeyValue("IsForbidden", t.IsForbidden);
            w.KeyValue("Example", t.Example);
            w.KeyValue("GrammarGender", t.GrammarGender);
            w.KeyValue("GrammarNumber", t.GrammarNumber);
            w.KeyValue("GrammarPartOfSpeech", t.GrammarPartOfSpeech);
            WriteMetaData(w, "CustomMetas", t.CustomMetas);
            w.EndObject();
        }

        /// <summary>
        /// Shared by the snapshot, entry, language and term levels, with the caller's key naming
        /// the slot. A null MetaDataSnapshot is written as null rather than being skipped.
        /// </summary>
        private static void WriteMetaData(JsonWriter w, string key, MetaDataSnapshot m)
        {
            w.Key(key);
            if (m == null)
            {
                w.WriteNull();
                return;
            }
            w.StartObject();
            w.KeyValue("Scope", m.Scope);
            w.Key("Values");
            WriteArray(w, m.Values, WriteMetaValueEntry);
            w.EndObject();
        }

        private static void WriteMetaValueEntry(JsonWriter w, MetaValueEntry mv)
        {
            w.StartObject();
            w.KeyValue("Name", mv.Name);
            w.KeyValue("Scope", mv.Scope);
            WriteMetaValue(w, "Value", mv.Value);
            w.EndObject();
        }

        /// <summary>
        /// Kind and ImageValue are always written, while each typed value field appears only when
        /// non-null. A value with just StringValue set yields
        /// {"Kind":…,"StringValue":"x","ImageValue":null}.
        /// </summary>
        private static void WriteMetaValue(JsonWriter w, string key, MetaValueSnapshot v)
        {
            w.Key(key);
            if (v == null)
            {
                w.WriteNull();
                return;
            }
            w.StartObject();
            w.KeyValue("Kind", v.Kind);
            if (v.StringValue != null) w.KeyValue("StringValue", v.StringValue);
            // The nullable is unwrapped with .Value so the plain number or bool reaches the
            // matching KeyValue overload.
            if (v.IntegerValue != null) w.KeyValue("IntegerValue", v.IntegerValue.Value);
            if (v.FloatingPointBits != null) w.KeyValue("FloatingPointBits", v.FloatingPointBits);
            if (v.BooleanValue != null) w.KeyValue("BooleanValue", v.BooleanValue.Value);
            if (v.DateTimeUtcValue != null) w.KeyValue("DateTimeUtcValue", v.DateTimeUtcValue);
            if (v.CaseSenseValue != null) w.KeyValue("CaseSenseValue", v.CaseSenseValue);
            if (v.PartialMatchValue != null) w.KeyValue("PartialMatchValue", v.PartialMatchValue);
            if (v.IntegerVectorValue != null)
            {
                w.Key("IntegerVectorValue");
                WriteIntArray(w, v.IntegerVectorValue);
            }
            WriteSatelliteRef(w, "ImageValue", v.ImageValue);
            w.EndObject();
        }

        /// <summary>
        /// Only the reference fields of a satellite are emitted, never its content. They use the
        /// same three keys in the same order as WriteSatelliteIndex.
        /// </summary>
        private static void WriteSatelliteRef(JsonWriter w, string key, SatelliteRef s)
        {
            w.Key(key);
            if (s == null)
            {
                w.WriteNull();
                return;
            }
            w.StartObject();
            w.KeyValue("Sha256", s.Sha256);
            w.KeyValue("MimeType", s.MimeType);
            w.KeyValue("ByteLength", s.ByteLength);
            w.EndObject();
        }

        /// <summary>
        /// There is no null check here, so a null item in the Satellites list throws
        /// NullReferenceException.
        /// </summary>
        private static void WriteSatelliteIndex(JsonWriter w, SatelliteIndexEntry s)
        {
            w.StartObject();
            w.KeyValue("Sha256", s.Sha256);
            w.KeyValue("MimeType", s.MimeType);
            w.KeyValue("ByteLength", s.ByteLength);
            w.EndObject();
        }

        private static void WriteRelationship(JsonWriter w, RelationshipSnapshot r)
        {
            w.StartObject();
            w.KeyValue("SourceIdentityKey", r.SourceIdentityKey);
            w.KeyValue("TargetIdentityKey", r.TargetIdentityKey);
            w.KeyValue("RelationshipType", r.RelationshipType);
            w.EndObject();
        }

        private static void WriteChangeLog(JsonWriter w, ChangeLogSnapshot c)
        {
            w.StartObject();
            w.KeyValue("Modifier", c.Modifier);
            w.KeyValue("ModifTimeUtc", c.ModifTimeUtc);
            w.KeyValue("Target", c.Target);
            w.KeyValue("Action", c.Action);
            w.KeyValue("Conflict", c.Conflict);
            w.KeyValue("Language", c.Language);
            w.KeyValue("Term", c.Term);
            w.KeyValue("Meta", c.Meta);
            w.KeyValue("NewValue", c.NewValue);
            w.KeyValue("OldValue", c.OldValue);
            w.EndObject();
        }

        /// <summary>
        /// Lets WriteArray take the per-type methods above as method groups.
        /// </summary>
        private delegate void ItemWriter<T>(JsonWriter w, T item);

        /// <summary>
        /// Each item is preceded by Comma, so two entries give [{…},{…}]. A null list writes []
        /// just like an empty one, while null items go straight to writeItem, whose member reads
        /// throw.
        /// </summary>
        private static void WriteArray<T>(JsonWriter w, List<T> items, ItemWriter<T> writeItem)
        {
            w.StartArray();
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    w.Comma();
                    writeItem(w, items[i]);
                }
            }
            w.EndArray();
        }

        /// <summary>
        /// A null string inside the list comes out as JSON null through WriteString.
        /// </summary>
        private static void WriteStringArray(JsonWriter w, List<string> items)
        {
            w.StartArray();
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    w.Comma();
                    w.WriteString(items[i]);
                }
            }
            w.EndArray();
        }

        private static void WriteIntArray(JsonWriter w, List<int> items)
        {
            w.StartArray();
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    w.Comma();
                    w.WriteInt(items[i]);
                }
            }
            w.EndArray();
        }

        /// <summary>
        /// Minimal ordered JSON emitter. Tracks object/array nesting so commas are placed correctly.
        /// </summary>
        private sealed class JsonWriter
        {
            /// <summary>
            /// JsonWriter never flushes or disposes this writer, so the using block in Write owns
            /// its lifetime.
            /// </summary>
            private readonly System.IO.TextWriter _out;

            // One entry per open container; true while no element has been written at that level yet.
            private readonly Stack<bool> _firstAtLevel = new Stack<bool>();

            public JsonWriter(System.IO.TextWriter outWriter)
            {
                _out = outWriter;
            }

            /// <summary>
            /// Start and End calls must pair up, because each End call pops whatever level is on
            /// top.
            /// </summary>
            public void StartObject()
            {
                _out.Write('{');
                _firstAtLevel.Push(true);
            }

            public void EndObject()
            {
                _out.Write('}');
                _firstAtLevel.Pop();
            }

            public void StartArray()
            {
                _out.Write('[');
                _firstAtLevel.Push(true);
            }

            public void EndArray()
            {
                _out.Write(']');
                _firstAtLevel.Pop();
            }

            /// <summary>
            /// Called before every key and every array item. For the first element at a level it
            /// only flips the flag to false, and for later elements it writes ','. Trace:
            /// StartObject pushes true, Key("A") flips the flag and writes "A":, then Key("B")
            /// writes ,"B":, giving {"A":…,"B":…}. With no open container, Peek throws
            /// InvalidOperationException on the empty stack.
            /// </summary>
            public void Comma()
            {
                if (_firstAtLevel.Peek())
                {
                    _firstAtLevel.Pop();
                    _firstAtLevel.Push(false);
                }
                else
                {
                    _out.Write(',');
                }
            }

            /// <summary>
            /// The separator is bundled with the name, so object members never need a separate
            /// Comma call, and the value must be written immediately after.
            /// </summary>
            public void Key(string key)
            {
                Comma();
                WriteString(key);
                _out.Write(':');
            }

            public void KeyValue(string key, string value)
            {
                Key(key);
                WriteString(value);
            }

            public void KeyValue(string key, bool value)
            {
                Key(key);
                // Writes lowercase JSON literals; bool.ToString would give True or False.
                _out.Write(value ? "true" : "false");
            }

            public void KeyValue(string key, int value)
            {
                Key(key);
                WriteInt(value);
            }

            /// <summary>
            /// Uses the same invariant formatting as WriteInt, here for 64-bit values.
            /// </summary>
            public void KeyValue(string key, long value)
            {
                Key(key);
                _out.Write(value.ToString(CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// The invariant culture keeps the minus sign and digits the same on every machine
            /// locale, so -12 always prints as -12.
            /// </summary>
            public void WriteInt(int value)
            {
                _out.Write(value.ToString(CultureInfo.InvariantCulture));
            }

            public void WriteNull()
            {
                _out.Write("null");
            }

            /// <summary>
            /// A null string becomes the bare literal null rather than an empty quoted string, so
            /// null and "" differ in the output.
            /// </summary>
            public void WriteString(string s)
            {
                if (s == null)
                {
                    _out.Write("null");
                    return;
                }
                _out.Write('"');
                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];
                    // Quote, backslash and the five named control characters use their short
                    // escapes.
                    switch (c)
                    {
                        case '"': _out.Write("\\\""); break;
                        case '\\': _out.Write("\\\\"); break;
                        case '\b': _out.Write("\\b"); break;
                        case '\f': _out.Write("\\f"); break;
                        case '\n': _out.Write("\\n"); break;
                        case '\r': _out.Write("\\r"); break;
                        case '\t': _out.Write("\\t"); break;
                        default:
                            if (c < 0x20)
                            {
                                _out.Write("\\u");
                                _out.Write(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                _out.Write(c);
                            }
                            break;
                    }
                }
                _out.Write('"');
            }
        }
    }
}
