/*
 * Holds one run of character data with three flags: whether it is all whitespace, which is
 * computed once when the object is built, whether it is subject to normalization, and whether it
 * should be written as CDATA. Besides writing itself out, it can copy itself, split into pieces at
 * each line break, and produce a form with whitespace runs collapsed. The split pieces and the
 * collapsed string are new values, and this instance stays unchanged.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.DocConverters.XLIFF
{
    internal class XLIFFText : XLIFFElement
    {
        private string value;
        private bool isWS;
        private bool normalize;
        private bool writeAsCDATA;

        public bool Normalize
        {
            get { return normalize; }
        }

        public bool WriteAsCDATA
        {
            get { return writeAsCDATA; }
            set { writeAsCDATA = value; }
        }

        public XLIFFText(string value, bool normalize, bool writeAsCDATA = false)
        {
            this.normalize = normalize;
            this.value = value;
            this.writeAsCDATA = writeAsCDATA;
            // An empty value counts as whitespace, because the loop finds no other character.
            this.isWS = true;

            for (int i = 0; i < value.Length; i++)
                if (!Char.IsWhiteSpace(value[i]))
                {
                    isWS = false;
                    break;
                }
        }

        public string Value
        {
            get { return value; }
        }

        public bool IsWhiteSpace
        {
            get { return isWS; }
        }

        public virtual void WriteToXmlStream(Common.CloseTagValidatingXmlTextWriter dest)
        {
            // CDATA is used only when it was requested and the text has non-whitespace content.
            // Whitespace-only or empty text is written as a plain, escaped string.
            if (this.writeAsCDATA && this.Value.Trim().Length > 0)
                dest.WriteCData(this.Value);
            else
                dest.WriteString(this.Value);
        }

        /// <summary>
        /// isWS is copied even though the constructor recomputes the same value, and writeAsCDATA
        /// is carried over.
        /// </summary>
        internal XLIFFText Clone()
        {
            XLIFFText clone = new XLIFFText(this.value, this.normalize);
            clone.isWS = this.isWS;
            clone.writeAsCDATA = this.writeAsCDATA;
            return clone;
        }

        /// <summary>
        /// Each piece ends with the break that closed it, and CRLF, a lone CR and a lone LF each
        /// count as one break. The last piece is always added and may be empty, so a\r\nb\n gives
        /// a\r\n, b\n and an empty piece. The pieces keep normalize but not WriteAsCDATA.
        /// </summary>
        internal List<XLIFFText> BreakAlongNewLines()
        {
            List<XLIFFText> result = new List<XLIFFText>();

            StringBuilder newString = new StringBuilder();
            for (int i = 0; i < this.value.Length; i++)
            {
                newString.Append(this.value[i]);

                //0x0D0A
                if (this.value[i] == '\r' && i + 1 < this.value.Length && this.value[i + 1] == '\n')
                {
                    newString.Append(this.value[i + 1]);
                    i++;
                    //break
                    result.Add(new XLIFFText(newString.ToString(), this.normalize));
                    newString.Clear();
                    continue;
                }

                //0x0D
                if (this.value[i] == '\r')
                {
                    //break
                    result.Add(new XLIFFText(newString.ToString(), this.normalize));
                    newString.Clear();
                    continue;
                }

                //0x0A
                if (this.value[i] == '\n' && ((i > 0 && this.value[i - 1] != '\r') || i == 0))
                {
                    //break
                    result.Add(new XLIFFText(newString.ToString(), this.normalize));
                    newString.Clear();
                    continue;
                }
            }

            //the rest if any
            result.Add(new XLIFFText(newString.ToString(), this.normalize));

            return result;
        }

        /// <summary>
        /// Each run of whitespace, as CharType defines it, becomes one space, and the ends are not
        /// trimmed: " a \t\n b" gives " a b".
        /// </summary>
        internal string GetNormalizedForm()
        {
            StringBuilder normal = new StringBuilder();
            for (int i = 0; i < this.value.Length; i++)
            {
                if (!CharType.IsWhiteSpace(this.value[i]))
                {
                    normal.Append(this.value[i]);
                }
                else
                {
                    normal.Append(' ');
                    for (; i < this.value.Length && CharType.IsWhiteSpace(this.value[i]); i++)
                        ;
                    // Steps back onto the last whitespace character so that the outer loop's i++
                    // lands on the next non-whitespace character.
                    i--;
                }
            }
            return normal.ToString();
        }

        //Methods

        public List<string> GetSegMrkIds()
        {
            return new List<string>();
        }
    }
}
