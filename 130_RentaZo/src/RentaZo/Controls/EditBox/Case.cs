/*
 * Changes the letter case of a string for one language and keeps an edit box content's
 * per-character formatting aligned with the result. The constructor picks a culture's TextInfo
 * from the language code and falls back to the invariant culture. toggled applies one of four case
 * styles. German and Greek text goes character by character with their own rules, and other
 * languages use whole-string TextInfo calls. Only the German upper-case path can lengthen the
 * text; it reports where through an array that ToggledContent uses to grow the attribute and
 * highlight lists and shift inline tags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Bridarix.Utils;
using RentaZo.Languages;
using Uniscribe;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Controls.EditBox
{
    public class Case
    {
        /// <summary>
        /// ToggleCasePickHandler walks these values in declaration order, so reordering them
        /// changes the order of its pick list.
        /// </summary>
        public enum Type { allcaps, nocaps, titlecaps, firstcap };

        Language language;
        TextInfo ti;

        public Case(Language language)
        {
            this.language = language;
            CultureInfo ci = CultureInfo.InvariantCulture;
            try
            {
                // Any failure to look up or build the culture leaves ci as the invariant culture,
                // so ti is set after every construction.
                ci = new CultureInfo(LanguageData.GetLocaleCodeFromIsoCode3Letter(language.LangCode));
            }
            catch
            {
                // ignore
                // Reason: sometimes synthetic 2 or 3 letter codes arrive here
                //         however, they cannot be looked up in .NET CultureInfo class
            }
            ti = ci.TextInfo;
        }

        /// <summary>
        /// Returns the case-changed text only and drops the insertion map from toggled.
        /// </summary>
        public string Toggled(string text, Type state)
        {
            short[] insDel;
            return toggled(text, state, out insDel);
        }

        string toggled(string text, Type state, out short[] insDel)
        {
            insDel = null;

            // Whitespace-only or empty text comes back unchanged with insDel still null; text
            // itself must not be null.
            if (text.Trim().Length == 0)
                return text;

            //the index of the first character that isn't whitespace
            int skip = text.Length - text.TrimStart().Length; //not the best way, but it works.

            if (language.MajorLang == "ger")
            {
                StringBuilder result = new StringBuilder(text.Length);
                bool expand = false;

                // One entry per input character: 0 means the length is unchanged there, and 1
                // means one extra output character was produced at that index.
                insDel = new short[text.Length];
                for (int i = 0; i < text.Length; i++)
                {
                    char originalC = text[i];
                    char lowerC = ti.ToLower(originalC);
                    insDel[i] = 0;
                    // A word start is index 0, or a character after whitespace or after U+FFFC,
                    // the object replacement character.
                    bool isFirstChar = i == 0 || Char.IsWhiteSpace(text[i - 1]) || text[i - 1] == '\uFFFC';
                    switch (state)
                    {
                        case Type.allcaps:
                            // ß is written as the two letters "SS", so "Straße" gives "STRASSE"
                            // with insDel[4] = 1.
                            if (originalC == 'ß')
                            {
                                result.Append("SS");
                                insDel[i] = 1;
                                expand = true;
                            }
                            else
                                result.Append(ti.ToUpper(originalC));
                            break;
                        case Type.nocaps:
                            result.Append(lowerC.ToString());
                            break;
                        case Type.firstcap:
                            // firstcap capitalises only the first non-whitespace character of the
                            // whole text and lowers the rest, while titlecaps capitalises each
                            // word start.
                            if (i == skip)
                                result.Append(ti.ToTitleCase(originalC.ToString())); // title case handles too many chars, e.g. Wycliff Act = Act of Parliament
                            else
                                result.Append(lowerC.ToString());
                            break;
                        case Type.titlecaps:
                            if (isFirstChar)
                                result.Append(ti.ToTitleCase(originalC.ToString())); // title case handles too many chars, e.g. Wycliff Act = Act of Parliament
                            else
                                result.Append(lowerC.ToString());
                            break;
                        default:
                            result.Append(originalC);
                            break;
                    }
                }
                // Without a ß expansion the output has the input's length, so the map is dropped
                // and ToggledContent treats the text as a plain same-length replacement.
                if (!expand)
                    insDel = null;
                return result.ToString();
            }

            if (language.MajorLang == "gre")
            {
                // Each accented vowel in a1 maps to the capital at the same index in a2, so upper
                // case drops the accent: 'ά' and 'Ά' both become 'Α', and 'ΐ' becomes 'Ϊ'.
                string a1 = "άέήίόύώΆΈΉΊΌΎΏΐΰ";
                string a2 = "ΑΕΗΙΟΥΩΑΕΗΙΟΥΩΪΫ";

                // Every Greek rule maps one character to one, so insDel stays null and the length
                // never changes.
                StringBuilder result = new StringBuilder(text.Length);
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    bool isFirstChar = i == 0 || Char.IsWhiteSpace(text[i - 1]) || text[i - 1] == '\uFFFC';
                    // A capital sigma at the end of the text or before whitespace lowers to the
                    // final form 'ς'. Anywhere else TextInfo decides, so "ΟΔΟΣ" in nocaps ends in
                    // 'ς'.
                    char lower = (c == 'Σ' && (i == (text.Length - 1) || Char.IsWhiteSpace(text[i + 1]))) ? 'ς' : ti.ToLower(c);
                    switch (state)
                    {
                        case Type.allcaps:
                            int ix = a1.IndexOf(c);
                            result.Append(ix == -1 ? ti.ToUpper(c) : a2[ix]);
                            break;
                        case Type.nocaps:
                            result.Append(lower);
                            break;
                        case Type.firstcap:
                            if (i == skip)
                                result.Append(ti.ToTitleCase(c.ToString())); // title case handles too many chars, e.g. Wycliff Act = Act of Parliament
                            else
                                result.Append(lower);
                            break;
                        case Type.titlecaps:
                            if (isFirstChar)
                                result.Append(ti.ToTitleCase(c.ToString())); // title case handles too many chars, e.g. Wycliff Act = Act of Parliament
                            else
                                result.Append(lower);
                            break;
                        default:
                            result.Append(c);
                            break;
                    }
                }
                return result.ToString();
            }
            // Other languages use whole-string TextInfo calls and report no insertion map, so
            // ToggledContent treats the result as having the input's length.
            switch (state)
            {
                case Type.allcaps:
                    return ti.ToUpper(text);
                case Type.nocaps:
                    return ti.ToLower(text);
                case Type.firstcap:
                    // Keeps the title-cased prefix up to and including the first visible character
                    // and lower-cases the rest: "  hELLO wORLD" with skip 2 gives "  H" + "ello
                    // world".
                    return ti.ToTitleCase(text).Substring(0, skip + 1) + ti.ToLower(text).Substring(skip + 1);
                case Type.titlecaps:
                    // Lower-casing first matters because TextInfo.ToTitleCase leaves all-capital
                    // words unchanged, so "NEW YORK" would otherwise stay as it is.
                    return ti.ToTitleCase(ti.ToLower(text));
                default:
                    return text;
            }
        }

        /// <summary>
        /// Builds new content with toggled text. Attrs and HLs must hold one entry per character,
        /// because the code indexes them by character position.
        /// </summary>
        public EditContent ToggledContent(EditContent content, Type state)
        {
            short[] insDel;
            string newText = toggled(content.Text, state, out insDel);
            if (insDel != null)
            {
                List<Attr> newAttrs = new List<Attr>(content.Attrs);
                List<InlineObject> newTags = new List<InlineObject>(content.Tags);
                List<HLObject> newHLs = new List<HLObject>(content.HLs);

                // Runs from the end so that inserting at i does not shift the indices below i that
                // are still to be visited.
                for (int i = insDel.Length - 1; i >= 0; i--)
                {
                    int id = insDel[i];
                    if (id != 0)
                    {
                        if (id > 0)
                        {
                            for (int j = 0; j < id; j++)
                            {
                                // Copies the entry at i once per added character, so the added
                                // letters take the formatting of the one they replace; for
                                // "Straße" the ß entry is doubled, giving seven entries for
                                // "STRASSE".
                                newAttrs.Insert(i, newAttrs[i]);
                                newHLs.Insert(i, newHLs[i]);
                            }
                        }
                        else if (id == -1)
                        {
                            newAttrs.RemoveAt(i);
                            newHLs.RemoveAt(i);
                        }
                        // Only tags after position i move, so a tag at Pos 5 in "Straße" moves to
                        // 6. Each moved tag is replaced by a clone, which leaves the input
                        // content's tag objects as they were.
                        for (int j = 0; j < newTags.Count; j++)
                        {
                            if (newTags[j].Pos > i)
                            {
                                InlineObject newTag = (InlineObject)newTags[j].Clone();
                                newTag.Pos += id;
                                newTags[j] = newTag;
                            }
                        }
                    }
                }
                return new EditContent(newText, newAttrs.ToArray(), newTags.ToArray(), newHLs.ToArray());
            }

            // The length is unchanged, so the arrays keep their positions; each is taken from its
            // own Clone of content.
            return new EditContent(newText, (content.Clone() as EditContent).Attrs,
                    (content.Clone() as EditContent).Tags, (content.Clone() as EditContent).HLs);
        }

    }
}
