// Written for MEDCreator and FormatCatalog (no part holds a MIF reader for this filter): one MIF statement,
// "<Name arguments <Child ...> ...>", read from MIF text. Strings ("`...'") keep their escapes; comments ("# ...") drop.
using System.Collections.Generic;
using System.Text;

namespace RentaZo.DocConverters.MIF
{
    internal class MifStatement
    {
        public string Name;
        /// <summary>The statement's own values (its strings with their quotes), blanks between them made single.</summary>
        public string Args = "";
        public readonly List<MifStatement> Children = new List<MifStatement>();
        /// <summary>The MIF text after the statement's name up to and with its closing '&gt;'.</summary>
        public string Raw;

        /// <summary>The statements of a MIF text; text outside them (comments, a closing '&gt;' left over) is skipped.</summary>
        public static List<MifStatement> ParseAll(string text)
        {
            var statements = new List<MifStatement>();
            int pos = 0;
            while (pos < text.Length)
            {
                char c = text[pos];
                if (c == '#')
                    pos = SkipComment(text, pos);
                else if (c == '<')
                    statements.Add(Parse(text, ref pos));
                else
                    pos++;
            }
            return statements;
        }

        static MifStatement Parse(string text, ref int pos)
        {
            var statement = new MifStatement();
            pos++;
            int nameStart = pos;
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != '<' && text[pos] != '>' && text[pos] != '`')
                pos++;
            statement.Name = text.Substring(nameStart, pos - nameStart);
            if (statement.Name.Length == 0)
                throw new CorruptedMifException();
            int rawStart = pos;
            var args = new StringBuilder();
            bool blank = false;
            while (pos < text.Length)
            {
                char c = text[pos];
                if (char.IsWhiteSpace(c))
                {
                    blank = true;
                    pos++;
                }
                else if (c == '#')
                    pos = SkipComment(text, pos);
                else if (c == '<')
                    statement.Children.Add(Parse(text, ref pos));
                else if (c == '>')
                {
                    pos++;
                    statement.Raw = text.Substring(rawStart, pos - rawStart);
                    statement.Args = args.ToString();
                    return statement;
                }
                else
                {
                    if (blank && args.Length > 0)
                        args.Append(' ');
                    blank = false;
                    if (c == '`')
                    {
                        int start = pos++;
                        while (pos < text.Length && text[pos] != '\'')
                            pos += text[pos] == '\\' ? 2 : 1;
                        if (pos >= text.Length)
                            throw new CorruptedMifException();
                        pos++;
                        args.Append(text, start, pos - start);
                    }
                    else
                    {
                        args.Append(c);
                        pos++;
                    }
                }
            }
            throw new CorruptedMifException();
        }

        static int SkipComment(string text, int pos)
        {
            int end = text.IndexOf('\n', pos);
            return end < 0 ? text.Length : end + 1;
        }
    }
}
