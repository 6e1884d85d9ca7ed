/*
 * Turns a free-text search string into a list of Word tokens, each with its start index.
 * SplitToWords walks the characters. Quoted spans become one token and whitespace runs become
 * whitespace tokens. Any other character goes to ReadWord, which uses ReadOperator to split
 * separator characters off the text around them. CleanWords then drops whitespace tokens and uses
 * MergeWords to join runs of tokens that spell a glossary keyword into one token. Analyze runs
 * these two passes in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    public class LexicalAnalyzer : ILexicalAnalyzer
    {
        private Glossary glossary;

        /// <summary>
        /// Separators are split off even without surrounding whitespace, so "price&gt;100" becomes
        /// "price" at 0, "&gt;" at 5 and "100" at 6.
        /// </summary>
        private List<string> separators = new List<string> {":", "(", ")", ">", "=", "<", ">=", "<=", "=>", "=<", ","};

        public LexicalAnalyzer(Glossary glossary)
        {
            this.glossary = glossary;
        }

        /// <summary>
        /// The actWord builder here only ever holds whitespace, because non-whitespace text is
        /// collected inside ReadWord. So every word flushed from it is a whitespace token, and its
        /// start is its end minus its length.
        /// </summary>
        protected List<Word> SplitToWords(string strExpr)
        {
            int pos = 0;
            List<Word> words = new List<Word>();
            StringBuilder actWord = new StringBuilder();
            while (pos < strExpr.Length)
            {
                int startPos = pos;
                // A quote first flushes any pending whitespace, then emits the quoted span, quotes
                // included, as one token starting at the opening quote.
                if (strExpr[pos] == '\"')
                {
                    if (!String.IsNullOrEmpty(actWord.ToString()))
                    {
                        words.Add(new Word(actWord.ToString(), pos - actWord.ToString().Length));
                    }
                    actWord = new StringBuilder();
                    pos = strExpr.IndexOf('\"', pos + 1);
                    // An unterminated quote runs to the end of the string, so "abc (with a leading
                    // quote) becomes a single token.
                    if (pos < 0)
                    {
                        pos = strExpr.Length - 1;
                    }
                    words.Add(new Word(strExpr.Substring(startPos, pos - startPos + 1), startPos));
                }
                else if (char.IsWhiteSpace(strExpr[pos]))
                {
                    actWord.Append(strExpr[pos]);
                }
                else
                {
                    if (!String.IsNullOrEmpty(actWord.ToString()))
                    {
                        words.Add(new Word(actWord.ToString(), pos - actWord.ToString().Length));
                    }
                    actWord = new StringBuilder();
                    // ReadWord leaves pos on the last character it consumed, and the pos++ below
                    // steps past it.
                    ReadWord(ref pos, strExpr, words);
                }
                pos++;
            }

            if (!String.IsNullOrEmpty(actWord.ToString()))
            {
                words.Add(new Word(actWord.ToString(), strExpr.Length - actWord.ToString().Length));
            }

            return words;
        }

        /// <summary>
        /// Collects characters until whitespace or the end of the string, adding the word at its
        /// start index. At each character it first asks ReadOperator whether a separator lies
        /// ahead. If one does, ReadOperator has already added the words, so this method returns at
        /// once.
        /// </summary>
        protected void ReadWord(ref int pos, string strExpr, List<Word> words)
        {
            StringBuilder actWord = new StringBuilder();
            int origPos = pos;
            while (pos < strExpr.Length)
            {
                if (char.IsWhiteSpace(strExpr[pos]))
                {
                    // Steps back one character so that the caller's pos++ lands on the whitespace
                    // itself.
                    pos = pos - 1;
                    break;
                }

                if (ReadOperator(ref pos, strExpr, words))
                {
                    return;
                }

                actWord.Append(strExpr[pos]);
                ++pos;
            }

            words.Add(new Word(actWord.ToString(), origPos));
        }

        /// <summary>
        /// Looks ahead from pos to the next whitespace or the end, growing a prefix. If the
        /// prefix's first character starts a separator, that character is added as a separator
        /// word. If the prefix ends with a separator, the text before it is added and pos is left
        /// on that text's last character. Returns false with pos restored when no separator
        /// appears.
        /// </summary>
        protected bool ReadOperator(ref int pos, string strExpr, List<Word> words)
        {
            StringBuilder actWord = new StringBuilder();
            int origPos = pos;

            while (pos < strExpr.Length)
            {
                if (char.IsWhiteSpace(strExpr[pos]))
                {
                    pos = origPos;
                    return false;
                }

                actWord.Append(strExpr[pos]);
                List<string> matchingFIRSTs = GetMatchingSeparators(actWord.ToString(), true);
                List<string> matchingLASTs = GetMatchingSeparators(actWord.ToString(), false);

                if (matchingFIRSTs.Count > 0)
                {
                    words.Add(new Word(actWord.ToString(), origPos));
                    return true;
                }
                if (matchingLASTs.Count > 0)
                {

                    string resultWord = actWord.ToString();
                    resultWord = resultWord.Substring(0, resultWord.Length - matchingLASTs[0].Length);
                    words.Add(new Word(resultWord, origPos));
                    // Example: for "abc:" read from 0, the word "abc" is added and pos becomes 2,
                    // so the caller's increment reaches ':' next.
                    pos = origPos = origPos + resultWord.Length - 1;
                    return true;

                }
                ++pos;
            }
            pos = origPos;
            return false;
        }

        /// <summary>
        /// Removes whitespace tokens and replaces each run of tokens that forms a glossary keyword
        /// with one token. That token keeps the first token's start, takes the summed length and
        /// uses the keyword text returned by the glossary.
        /// </summary>
        protected void CleanWords(List<Word> words)
        {
            List<Word> wordsForRemove = new List<Word>();
            for (int i = 0; i < words.Count; i++)
            {
                if (words[i].IsWhiteSpace)
                {
                    wordsForRemove.Add(words[i]);
                    continue;
                }

                string matchString = "";
                // MergeWords returns the index of the last token in the longest run that produced
                // a keyword, or -1. When that index equals i, only the text is replaced.
                int pos = MergeWords(ref i, ref matchString, words);
                if (pos != -1)
                {
                    words[i].Text = matchString;
                    for (int j = i + 1; j <= pos; j++)
                    {
                        // Lengths of the whitespace tokens inside the run are included, so the
                        // merged token spans the original text.
                        words[i].Length = words[i].Length + words[j].Length;
                        wordsForRemove.Add(words[j]);
                    }
                    i = pos;
                }
            }
            // Removal is deferred to the end so that indices stay valid during the scan.
            wordsForRemove.ForEach(w => words.Remove(w));
        }

        /// <summary>
        /// Grows the text token by token from i, writing each whitespace run as a single space. It
        /// stops as soon as the glossary has no keyword starting with the text so far. It remembers
        /// the last index, and its keyword, where the glossary returned a match.
        /// </summary>
        protected int MergeWords(ref int i, ref string matchString, List<Word> words)
        {
            int lastPos = -1;
            string actWord = "";
            for (int j = i; j < words.Count; j++)
            {
                if (words[j].IsWhiteSpace)
                {
                    // actWord is never empty here, because CleanWords only calls this when the
                    // token at i is not whitespace.
                    if (actWord.Last() != ' ')
                    {
                        actWord = actWord + " ";
                    }
                }
                else
                {
                    actWord = actWord + words[j].Text;
                }
                List<string> matchList = glossary.GetKeywordsStartingWith(actWord, true).ToList();
                string lastMatch = glossary.GetLongestMatchingKeyword(actWord);

                if (matchList.Count == 0)
                {
                    return lastPos;
                }

                if (lastMatch != null)
                {
                    lastPos = j;
                    matchString = lastMatch;
                }
            }

            return lastPos;
        }

        public List<Word> Analyze(string strExpr)
        {
            List<Word> words = SplitToWords(strExpr);
            CleanWords(words);
            return words;
        }

        /// <summary>
        /// With start true, returns the separators that begin with s; otherwise, the separators
        /// that s ends with.
        /// </summary>
        protected List<string> GetMatchingSeparators(string s, bool start)
        {
            if (start)
            {
                return separators.Where(sp => sp.StartsWith(s)).ToList();
            }
            return separators.Where(sp => s.EndsWith(sp)).ToList();
        }
    }
}
