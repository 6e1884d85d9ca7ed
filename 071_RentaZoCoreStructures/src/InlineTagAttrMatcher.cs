/*
 * Parses and applies a comma-separated list of rules that select inline tags by tag name,
 * attribute name and attribute value. CreateInlineTagAttrItemList splits the text on '>' and ','
 * outside quotes. Each part goes to an InlineTagAttrItem, which fills tag name, attribute name and
 * value in that order, and any syntax error makes the whole result null. MatchesInlineTag tests
 * one tag against one item, treating empty parts as wildcards. EscapeString and ToString write an
 * item back in the same syntax.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.CoreStructures
{
    public class InlineTagAttrItem
    {
        // Item specification is: <tagname>attrname>'attrvalue' or <tagname>attrname>"attrvalue" separated with , (comma)
        // If the attr value has quotes, we must use one kind of quotes, and quote the other quote char by a backslash.
        // If only whitespace follows the closing apostrophe of the attr value then allowAttrSubstringMatch is false

        int phase;
        /// <summary>
        /// Empty parts act as wildcards in MatchesInlineTag.
        /// </summary>
        public string TagName = "";
        public string AttrName = "";
        public string AttrValue = "";
        /// <summary>
        /// When false, the value matches only whole attribute values. The parser clears it when a
        /// closing apostrophe is followed by nothing but whitespace.
        /// </summary>
        public bool allowAttrSubstringMatch = true;

        /// <summary>
        /// Writes the value in double quotes for substring matching and in apostrophes for exact
        /// matching, and nothing after the second '&gt;' when the value is empty. An exact value x
        /// on tag a and attribute href gives a&gt;href&gt;'x'.
        /// </summary>
        public string ToString()
        {
            StringBuilder ss = new StringBuilder();
            ss.Append(TagName);
            ss.Append('>');
            ss.Append(AttrName);
            ss.Append('>');
            if (AttrValue.Length > 0)
            {
                if (allowAttrSubstringMatch)
                {
                    ss.Append('\"');
                    ss.Append(InlineTagAttrMatcher.EscapeString(AttrValue));
                    ss.Append('\"');
                }
                else
                {
                    ss.Append('\'');
                    ss.Append(InlineTagAttrMatcher.EscapeString(AttrValue));
                    ss.Append('\'');
                }
            }
            return ss.ToString();
        }

        /// <summary>
        /// Stores s as the tag name, attribute name or value, depending on how many parts came
        /// before, and returns false for a fourth part. A part holding '&gt;' or ',' gets quote
        /// characters added around it: apostrophes only for a value already set to exact matching.
        /// Other parts are trimmed.
        /// </summary>
        public bool AddStringToItem(string s)
        {
            if (phase > 2) return false;
            if (s.IndexOf('>') != -1 || s.IndexOf(',') != -1)
            {
                // Surround by quotes
                if (phase >= 2 && !allowAttrSubstringMatch)
                    s = "'" + s.Trim() + "'";
                else
                    s = "\"" + s.Trim() + "\"";
            }
            else
            {
                s = s.Trim();
            }
            if (phase == 0) TagName = s.Trim();
            if (phase == 1) AttrName = s.Trim();
            if (phase == 2) AttrValue = s.Trim();
            phase++;
            return true;
        }
        /// <summary>
        /// An item whose three parts are all empty, as parsed from "&gt;&gt;", is rejected.
        /// </summary>
        public bool IsValid()
        {
            if (TagName == null || AttrName == null || AttrValue == null) return false;
            if (TagName == "" && AttrName == "" && AttrValue == "") return false;
            return true;
        }
        /// <summary>
        /// An empty tag name accepts any tag, and an empty attribute name and value accept any
        /// attributes. Otherwise one attribute must have a matching name, or any name when AttrName
        /// is empty. Its value must contain AttrValue ignoring case, or equal it ignoring case when
        /// exact. Attributes flagged IsSeparateRowTranslatable never match a non-empty value.
        /// </summary>
        public bool MatchesInlineTag(InlineTag it)
        {
            if (TagName != "")
            {
                if (!String.Equals(it.Name, TagName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }
            if (AttrName == "" && AttrValue == "")
            {
                // Accept all attributes of the tag
                return true;
            }
            bool bAttrMatched = false;
            IEnumerator<AttrValPair> enumAttrs = it.Attributes.GetEnumerator();
            while (enumAttrs.MoveNext())
            {
                if (AttrName == "" || String.Equals(enumAttrs.Current.Name, AttrName, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (AttrValue == "")
                    {
                        // accept all attribute values
                        bAttrMatched = true;
                        break;
                    }
                    else if (allowAttrSubstringMatch)
                    {
                        if (!enumAttrs.Current.IsSeparateRowTranslatable && enumAttrs.Current.ValueString.ToLower().IndexOf(AttrValue.ToLower()) >= 0)
                        {
                            bAttrMatched = true;
                            break;
                        }
                    }
                    else
                    {
                        if (!enumAttrs.Current.IsSeparateRowTranslatable
                            && String.Equals(enumAttrs.Current.ValueString, AttrValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            bAttrMatched = true;
                            break;
                        }
                    }
                }
            }
            if (!bAttrMatched) return false;

            return true;
        }
    }

    public class InlineTagAttrMatcher
    {
        /// <summary>
        /// Puts a backslash before every double quote and apostrophe, so it's becomes it\'s; inside
        /// quotes the parser reads that back as a literal apostrophe.
        /// </summary>
        public static string EscapeString(string s)
        {
            StringBuilder ss = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '"' || c == '\'') ss.Append('\\');
                ss.Append(c);
            }
            return ss.ToString();
        }

        /// <summary>
        /// Returns an empty list for an empty string and null for null. It also returns null for
        /// text it cannot parse: an unclosed quote, more than three parts in one item, or an item
        /// with all parts empty.
        /// </summary>
        public static List<InlineTagAttrItem> CreateInlineTagAttrItemList(string s)
        {
            if (s == "") return new List<InlineTagAttrItem>();  // empty but not null means "no service attributes"
            if (s == null) return null;

            List<InlineTagAttrItem> itemList = new List<InlineTagAttrItem>();

            bool bInDoubleQuote = false;
            bool bInApostrophe = false;
            bool bBackslashed = false;
            StringBuilder current = new StringBuilder();
            InlineTagAttrItem item = new InlineTagAttrItem();
            // Index of the current character in s; it starts at -1 because it is advanced before
            // each character is handled.
            int sLength = -1;
            int apostropheEndPosition = -1;

            foreach (char c in s)
            {
                sLength++;
                if (bBackslashed)
                {
                    current.Append(c);
                    bBackslashed = false;
                    continue;
                }
                switch (c)
                {
                    // Quote characters only delimit; one is kept as text only inside the other
                    // kind of quote.
                    case '"':
                        if (bInApostrophe)
                        {
                            current.Append(c);
                        }
                        else if (bInDoubleQuote)
                        {
                            // Terminate the string
                            bInDoubleQuote = false;
                        }
                        else
                        {
                            // Start the string
                            bInDoubleQuote = true;
                        }
                        break;
                    case '\'':
                        if (bInDoubleQuote)
                        {
                            current.Append(c);
                        }
                        else if (bInApostrophe)
                        {
                            // Terminate the string
                            apostropheEndPosition = sLength;
                            bInApostrophe = false;
                        }
                        else
                        {
                            // Start the string
                            bInApostrophe = true;
                        }
                        break;
                    // Inside quotes a backslash before a quote character, as EscapeString
                    // writes it, makes that quote literal; any other backslash is kept.
                    case '\\':
                        if ((bInDoubleQuote || bInApostrophe) && sLength + 1 < s.Length && (s[sLength + 1] == '"' || s[sLength + 1] == '\''))
                            bBackslashed = true;
                        else
                            current.Append(c);
                        break;
                    case '>':
                        if (bInDoubleQuote || bInApostrophe)
                            current.Append(c);
                        else
                        {
                            if (!item.AddStringToItem(current.ToString())) return null;
                            current.Length = 0;
                        }
                        break;
                    case ',':
                        if (bInDoubleQuote || bInApostrophe)
                        {
                            current.Append(c);
                            break;
                        }
                        // An unquoted comma ends the last part and the whole item. In a>href>'x' ,
                        // the apostrophe closes at index 9 and only a space lies before the comma
                        // at index 11, so the item matches exact values. Trimming removes the
                        // space from the value.
                        if (!item.AddStringToItem(current.ToString())) return null;
                        current.Length = 0;
                        if (!item.IsValid()) return null;
                        // If only whitespace follows the closing apostrophe, then this rule should match only exact attribute values (no substring matching)
                        if (apostropheEndPosition >= 0)
                        {
                            bool bWhiteSpace = true;
                            for (int apPos = apostropheEndPosition + 1; apPos < sLength; apPos++)
                            {
                                if (!Char.IsWhiteSpace(s[apPos]))
                                {
                                    bWhiteSpace = false;
                                    break;
                                }
                            }
                            if (bWhiteSpace) item.allowAttrSubstringMatch = false;
                            apostropheEndPosition = -1;
                        }

                        itemList.Add(item);
                        item = new InlineTagAttrItem();
                        break;
                    default:
                        current.Append(c);
                        break;
                }
            }
            // Text that ends inside an open quote is rejected.
            if (bBackslashed || bInDoubleQuote || bInApostrophe) return null;
            // If only whitespace follows the closing apostrophe, then this rule should match only exact attribute values
            if (apostropheEndPosition >= 0)
            {
                bool bWhiteSpace = true;
                for (int apPos = apostropheEndPosition + 1; apPos < s.Length; apPos++)
                {
                    if (!Char.IsWhiteSpace(s[apPos]))
                    {
                        bWhiteSpace = false;
                        break;
                    }
                }
                if (bWhiteSpace) item.allowAttrSubstringMatch = false;
            }
            // A lone tag name such as b is a full item; the missing attribute parts stay empty and
            // act as wildcards.
            if (!item.AddStringToItem(current.ToString())) return null;
            if (!item.IsValid()) return null;
            itemList.Add(item);
            return itemList;
        }


    }
}
