/*
 * Three characters with equality and hashing on all three, used as dictionary keys in the trigram
 * frequency tables.
 */
using System;

namespace RentaZo.Common.LanguageDetection
{
	[Serializable]
    public class Trigram
    {
        #region var

        /// <summary>
        /// Settable, but changing a trigram while it is a dictionary key changes its hash and makes
        /// that entry unreachable.
        /// </summary>
        public char FirstChar { get; set; }

        public char SecondChar { get; set; }

        public char ThirdChar { get; set; }

        /// <summary>
        /// Rejects only three spaces, so a triple of '\0' characters, as from the parameterless
        /// constructor, still counts as proper.
        /// </summary>
        public bool IsProper()
        {
            if (FirstChar == ' ' && SecondChar == ' ' && ThirdChar == ' ')
            {
                return false;
            }
            return true;
        }
        #endregion

        #region build

        public Trigram()
        {
            FirstChar = '\0';
            SecondChar = '\0';
            ThirdChar = '\0';
        }

        /// <summary>
        /// A null source leaves all three characters at '\0'.
        /// </summary>
        public Trigram(Trigram trigram)
        {
            if (trigram != null)
            {
                FirstChar = trigram.FirstChar;
                SecondChar = trigram.SecondChar;
                ThirdChar = trigram.ThirdChar;
            }
        }

        public Trigram(char first, char second, char third)
        {
            FirstChar = first;
            SecondChar = second;
            ThirdChar = third;
        }
        
        public override bool Equals(object obj) 
        {
			Trigram t = obj as Trigram;
            if (t != null && t.FirstChar == FirstChar && t.SecondChar == SecondChar && t.ThirdChar == ThirdChar)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the three-character string, so trigrams that are Equals also share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Format("{0}{1}{2}", this.FirstChar, this.SecondChar, this.ThirdChar).GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}{1}{2}", this.FirstChar, this.SecondChar, this.ThirdChar);
        }

        #endregion
    }
}
