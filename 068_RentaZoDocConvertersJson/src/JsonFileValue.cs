using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Bridarix.Utils;

namespace RentaZo.DocConverters.Json
{
    // The JSON value model the converter, KeyStructure and the settings UI read files into (in no part; written from
    // their callers). Every value keeps the whitespace around it, and a string keeps its escaped text as read until it
    // is changed, so writing the values back gives the file unchanged except for the changed strings.

    /// <summary>
    /// A JSON value read from a file: an object, an array, a string or any other atom (number, true, false, null).
    /// </summary>
    public abstract class JsonFileValue
    {
        /// <summary>Whitespace before the value.</summary>
        internal string Prefix = "";

        /// <summary>Whitespace after the value (up to the next comma, closing bracket or the next root value).</summary>
        internal string Suffix = "";

        private const string AtomBreakingCharacters = ",:[]{}\" \t\r\n";

        /// <summary>
        /// Reads every root value of a file (a file may hold more than one, as JSON lines do). A syntax error throws
        /// with the warning handler's text and the part of the file after the error.
        /// </summary>
        public static List<JsonFileValue> ReadFromFile(string filePath, Encoding encoding, JsonWarningHandler warningHandler)
        {
            var ret = new List<JsonFileValue>();
            using (var reader = new JsonStreamReader(filePath, encoding))
            {
                // A byte order mark the reader passes on is not part of the JSON text.
                if (reader.Peek() == 0xFEFF)
                {
                    reader.Read();
                }

                while (true)
                {
                    string ws = readWhiteSpace(reader);
                    if (reader.EndOfStream)
                    {
                        if (ret.Count > 0)
                        {
                            ret[ret.Count - 1].Suffix += ws;
                        }
                        break;
                    }

                    JsonFileValue value = readValue(reader, warningHandler);
                    value.Prefix = ws;
                    ret.Add(value);
                }
            }

            if (ret.Count == 0)
            {
                throw new InvalidDataException(warningHandler.GetExceptionText("JSONConverter.NoJsonValueInFile"));
            }

            return ret;
        }

        private static string readWhiteSpace(JsonStreamReader reader)
        {
            return FormattingReader.CreateReaderUntilNonWsChar("").ReadFromStream(reader);
        }

        private static Exception syntaxError(JsonWarningHandler warningHandler, JsonStreamReader reader)
        {
            return new InvalidDataException(warningHandler.GetExceptionText("JSONConverter.InvalidJsonSyntax", reader));
        }

        private static void expect(JsonStreamReader reader, char ch, JsonWarningHandler warningHandler)
        {
            if (reader.EndOfStream || reader.Peek() != ch)
            {
                throw syntaxError(warningHandler, reader);
            }
            reader.Read();
        }

        private static JsonFileValue readValue(JsonStreamReader reader, JsonWarningHandler warningHandler)
        {
            if (reader.EndOfStream)
            {
                throw syntaxError(warningHandler, reader);
            }

            switch ((char)reader.Peek())
            {
                case '{': return readObject(reader, warningHandler);
                case '[': return readArray(reader, warningHandler);
                case '"': return JsonFileString.Read(reader, warningHandler);
                default:
                    string atom = FormattingReader.CreateReaderUntilBreakingCharacters(AtomBreakingCharacters).ReadFromStream(reader);
                    if (!JsonFileNonStringAtomicValue.IsValidAtom(atom))
                    {
                        throw syntaxError(warningHandler, reader);
                    }
                    return new JsonFileNonStringAtomicValue(atom);
            }
        }

        private static JsonFileObject readObject(JsonStreamReader reader, JsonWarningHandler warningHandler)
        {
            var obj = new JsonFileObject();
            expect(reader, '{', warningHandler);
            string ws = readWhiteSpace(reader);
            if (!reader.EndOfStream && reader.Peek() == '}')
            {
                reader.Read();
                obj.EmptyInside = ws;
                return obj;
            }

            while (true)
            {
                if (reader.EndOfStream || reader.Peek() != '"')
                {
                    throw syntaxError(warningHandler, reader);
                }
                JsonFileString key = JsonFileString.Read(reader, warningHandler);
                key.Prefix = ws;
                key.Suffix = readWhiteSpace(reader);
                expect(reader, ':', warningHandler);
                string valuePrefix = readWhiteSpace(reader);
                JsonFileValue value = readValue(reader, warningHandler);
                value.Prefix = valuePrefix;
                value.Suffix = readWhiteSpace(reader);
                obj.Members.Add(new JsonFilePair(key, value));

                if (reader.EndOfStream)
                {
                    throw syntaxError(warningHandler, reader);
                }
                char ch = (char)reader.Read();
                if (ch == '}')
                {
                    return obj;
                }
                if (ch != ',')
                {
                    throw syntaxError(warningHandler, reader);
                }
                ws = readWhiteSpace(reader);
            }
        }

        private static JsonFileArray readArray(JsonStreamReader reader, JsonWarningHandler warningHandler)
        {
            var arr = new JsonFileArray();
            expect(reader, '[', warningHandler);
            string ws = readWhiteSpace(reader);
            if (!reader.EndOfStream && reader.Peek() == ']')
            {
                reader.Read();
                arr.EmptyInside = ws;
                return arr;
            }

            while (true)
            {
                JsonFileValue element = readValue(reader, warningHandler);
                element.Prefix = ws;
                element.Suffix = readWhiteSpace(reader);
                arr.Elements.Add(element);

                if (reader.EndOfStream)
                {
                    throw syntaxError(warningHandler, reader);
                }
                char ch = (char)reader.Read();
                if (ch == ']')
                {
                    return arr;
                }
                if (ch != ',')
                {
                    throw syntaxError(warningHandler, reader);
                }
                ws = readWhiteSpace(reader);
            }
        }

        /// <summary>
        /// Writes the value with the whitespace around it, as read (strings changed since are written escaped).
        /// </summary>
        public void WriteFullJsonValueToBuilder(StringBuilder builder)
        {
            builder.Append(this.Prefix);
            this.WriteJsonValueToBuilder(builder);
            builder.Append(this.Suffix);
        }

        /// <summary>
        /// Writes the value itself, without the whitespace around it.
        /// </summary>
        protected abstract void WriteJsonValueToBuilder(StringBuilder builder);

        /// <summary>
        /// Sets whether every string value in this value (member keys excluded) is translated.
        /// </summary>
        public abstract void OverrideTranslatabilityOfStrings(bool translatable);

        /// <summary>
        /// Hands a sibling member's value to every string value in this value: as a comment, and as the context.
        /// </summary>
        public abstract void OverrideCommentContextOfStrings(string text, bool comment, bool context);
    }

    /// <summary>
    /// A JSON object: its members in file order.
    /// </summary>
    public class JsonFileObject : JsonFileValue
    {
        public List<JsonFilePair> Members { get; } = new List<JsonFilePair>();

        /// <summary>Whitespace between the braces of an empty object.</summary>
        internal string EmptyInside = "";

        protected override void WriteJsonValueToBuilder(StringBuilder builder)
        {
            builder.Append('{');
            if (this.Members.Count == 0)
            {
                builder.Append(this.EmptyInside);
            }
            for (int i = 0; i < this.Members.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                this.Members[i].Key.WriteFullJsonValueToBuilder(builder);
                builder.Append(':');
                this.Members[i].Value.WriteFullJsonValueToBuilder(builder);
            }
            builder.Append('}');
        }

        public override void OverrideTranslatabilityOfStrings(bool translatable)
        {
            foreach (var member in this.Members)
            {
                member.Value.OverrideTranslatabilityOfStrings(translatable);
            }
        }

        public override void OverrideCommentContextOfStrings(string text, bool comment, bool context)
        {
            foreach (var member in this.Members)
            {
                member.Value.OverrideCommentContextOfStrings(text, comment, context);
            }
        }
    }

    /// <summary>
    /// A member of a JSON object: its key and its value.
    /// </summary>
    public class JsonFilePair
    {
        public JsonFileString Key { get; }
        public JsonFileValue Value { get; }

        public JsonFilePair(JsonFileString key, JsonFileValue value)
        {
            this.Key = key;
            this.Value = value;
        }
    }

    /// <summary>
    /// A JSON array: its elements in file order.
    /// </summary>
    public class JsonFileArray : JsonFileValue
    {
        public List<JsonFileValue> Elements { get; } = new List<JsonFileValue>();

        /// <summary>Whitespace between the brackets of an empty array.</summary>
        internal string EmptyInside = "";

        protected override void WriteJsonValueToBuilder(StringBuilder builder)
        {
            builder.Append('[');
            if (this.Elements.Count == 0)
            {
                builder.Append(this.EmptyInside);
            }
            for (int i = 0; i < this.Elements.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                this.Elements[i].WriteFullJsonValueToBuilder(builder);
            }
            builder.Append(']');
        }

        public override void OverrideTranslatabilityOfStrings(bool translatable)
        {
            foreach (var element in this.Elements)
            {
                element.OverrideTranslatabilityOfStrings(translatable);
            }
        }

        public override void OverrideCommentContextOfStrings(string text, bool comment, bool context)
        {
            foreach (var element in this.Elements)
            {
                element.OverrideCommentContextOfStrings(text, comment, context);
            }
        }
    }

    /// <summary>
    /// A number, true, false or null, kept as written.
    /// </summary>
    public class JsonFileNonStringAtomicValue : JsonFileValue
    {
        public string Value { get; }

        public JsonFileNonStringAtomicValue(string value)
        {
            this.Value = value;
        }

        internal static bool IsValidAtom(string atom)
        {
            if (atom == "true" || atom == "false" || atom == "null")
            {
                return true;
            }
            // JSON numbers: an optional minus, digits, an optional fraction and exponent.
            return System.Text.RegularExpressions.Regex.IsMatch(atom, @"^-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?$");
        }

        protected override void WriteJsonValueToBuilder(StringBuilder builder)
        {
            builder.Append(this.Value);
        }

        public override void OverrideTranslatabilityOfStrings(bool translatable)
        {
        }

        public override void OverrideCommentContextOfStrings(string text, bool comment, bool context)
        {
        }
    }

    /// <summary>
    /// A JSON string: its value, its escaped text as written, and what the import gives it (translatability, comments,
    /// context).
    /// </summary>
    public class JsonFileString : JsonFileValue
    {
        private string value;
        private string escaped;

        internal StringImportMetadata Metadata { get; } = new StringImportMetadata();

        /// <summary>The string's value, escapes resolved.</summary>
        public string Value => this.value;

        private JsonFileString(string value, string escaped)
        {
            this.value = value;
            this.escaped = escaped;
        }

        internal static JsonFileString Read(JsonStreamReader reader, JsonWarningHandler warningHandler)
        {
            reader.Read(); // the opening quote
            var raw = new StringBuilder();
            while (true)
            {
                if (reader.EndOfStream)
                {
                    throw new InvalidDataException(warningHandler.GetExceptionText("JSONConverter.InvalidJsonSyntax", reader));
                }
                char ch = (char)reader.Read();
                if (ch == '"')
                {
                    break;
                }
                raw.Append(ch);
                if (ch == '\\' && !reader.EndOfStream)
                {
                    raw.Append((char)reader.Read());
                }
            }

            string unescaped;
            try
            {
                unescaped = Unescape(raw.ToString());
            }
            catch (FormatException)
            {
                throw new InvalidDataException(warningHandler.GetExceptionText("JSONConverter.InvalidJsonSyntax", reader));
            }
            return new JsonFileString(unescaped, raw.ToString());
        }

        /// <summary>
        /// Gives the string a new value; it is written escaped, and a character the output code page can't hold (by the
        /// detector, when one is given) as a \u escape.
        /// </summary>
        public void ChangeValue(string newValue, CodePageDetector cpdetector)
        {
            this.value = newValue;
            var builder = new StringBuilder(EscapeIllegalCharacters(newValue, false));
            if (cpdetector != null && cpdetector.Valid)
            {
                for (int i = builder.Length - 1; i >= 0; i--)
                {
                    if (!cpdetector.isThisCharPartOfTheEncoding(builder[i]))
                    {
                        string esc = "\\u" + ((int)builder[i]).ToString("x4");
                        builder.Remove(i, 1).Insert(i, esc);
                    }
                }
            }
            this.escaped = builder.ToString();
        }

        /// <summary>
        /// Escapes what a JSON string can't hold as it is: quote, backslash and control characters; with
        /// <paramref name="escapeNonAscii"/> every character above ASCII too.
        /// </summary>
        public static string EscapeIllegalCharacters(string text, bool escapeNonAscii)
        {
            var builder = new StringBuilder();
            foreach (char ch in text)
            {
                switch (ch)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (ch < 0x20 || (escapeNonAscii && ch > 0x7e))
                        {
                            builder.Append("\\u").Append(((int)ch).ToString("x4"));
                        }
                        else
                        {
                            builder.Append(ch);
                        }
                        break;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Resolves the escapes of a JSON string's text; a broken escape throws a <see cref="FormatException"/>.
        /// </summary>
        public static string Unescape(string text)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch != '\\')
                {
                    builder.Append(ch);
                    continue;
                }
                if (++i >= text.Length)
                {
                    throw new FormatException("Unfinished escape.");
                }
                switch (text[i])
                {
                    case '"': builder.Append('"'); break;
                    case '\\': builder.Append('\\'); break;
                    case '/': builder.Append('/'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'u':
                        int code;
                        if (i + 4 >= text.Length
                            || !int.TryParse(text.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                        {
                            throw new FormatException("Broken unicode escape.");
                        }
                        builder.Append((char)code);
                        i += 4;
                        break;
                    default:
                        throw new FormatException("Unknown escape.");
                }
            }
            return builder.ToString();
        }

        internal void OverrideStructuralContext(string structuralContext)
        {
            this.Metadata.StructuralContext = structuralContext;
        }

        internal void OverrideContextIfMissing(string context)
        {
            if (string.IsNullOrEmpty(this.Metadata.Context))
            {
                this.Metadata.Context = context;
            }
        }

        protected override void WriteJsonValueToBuilder(StringBuilder builder)
        {
            builder.Append('"').Append(this.escaped).Append('"');
        }

        public override void OverrideTranslatabilityOfStrings(bool translatable)
        {
            this.Metadata.Translate = translatable;
        }

        public override void OverrideCommentContextOfStrings(string text, bool comment, bool context)
        {
            if (comment)
            {
                this.Metadata.Comments.Add(text);
            }
            if (context)
            {
                this.Metadata.Context = text;
            }
        }
    }
}
