/*
 * One character with equality and hashing on it, used as a dictionary key in the unigram frequency
 * tables.
 */
using System;

namespace RentaZo.Common.LanguageDetection
{
	[Serializable]
    public class Unigram
    {
        public char FirstChar { get; set; }

        /// <summary>
        /// Letters and any whitespace pass. '\0', from the parameterless constructor or a null copy
        /// source, fails, so GetUnigramFrequencies returns null for it.
        /// </summary>
        public bool IsProper()
        {
            if (char.IsLetter(FirstChar) || char.IsWhiteSpace(FirstChar))
            {
                return true;
            }
            return false;
        }

        #region build

        public Unigram()
        {
            FirstChar = '\0';
        }

        /// <summary>
        /// A null source leaves the character at '\0'.
        /// </summary>
        public Unigram(Unigram unigram)
        {
            if (unigram != null)
            {
                FirstChar = unigram.FirstChar;
            }
        }

        public Unigram(char first)
        {
            FirstChar = first;
        }

        public override bool Equals(object obj)
        {
            Unigram u = obj as Unigram;
            if (u != null && u.FirstChar == FirstChar)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the one-character string, so unigrams that are Equals also share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Format("{0}", this.FirstChar).GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}", this.FirstChar);
        }

        #endregion
    }
}
