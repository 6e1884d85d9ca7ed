/*
 * Edits text kept as a TEXT item's raw bytes: the constructor decodes item.Data as a UString,
 * BaseText drops the final character, and paragraphs split at carriage returns or (char)3. Setting
 * Text to a new value re-encodes it into item.Data, which Item.Write emits because TEXT items are
 * editable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.PSD
{


    class TyShTEXTTextEntry : ITextEntry
    {
        private List<string> paragraphTexts = new List<string>();

        private Item textItem;

        private String myText;

        public String Text
        {
            get { return myText; }
            set {
                if (myText == value)
                    return;
                myText = value;
                byte[] data = UString.GetBytes(myText);
                this.textItem.Data = data;
            }
        }

        public String BaseText { get; set; }

        public String ConvertToBaseFormat(String t)
        {
            return t.Remove(t.Length - 1);
        }

        public String ConvertToMyFormat(String t)
        {
            // The stored form ends with a NUL character instead of a carriage return.
            return t + "\0";
        }

        public TyShTEXTTextEntry(Item item, Layer layer)
        {
            this.textItem = item;
            myText = new UString(item.Data).Value;
            this.BaseText = ConvertToBaseFormat(this.Text);
            this.OwnerLayer = layer;
            this.paragraphTexts = this.SplitTextByParagraphs();
        }

        /// <summary>
        /// The new text becomes BaseText and its NUL-terminated form is written to the item.
        /// </summary>
        public void SetFullText(String t)
        {
            BaseText = t;
            Text = ConvertToMyFormat(t);
            this.paragraphTexts = this.SplitTextByParagraphs();
        }

        public void SaveParagraphText(String s, int i)
        {
            paragraphTexts[i] = s;
        }

        public Layer OwnerLayer { get; set; }

        /// <summary>
        /// Carriage returns go between paragraphs, not after the last, and the NUL is appended
        /// through Text: ["A","B"] becomes "A\rB\0".
        /// </summary>
        public void AssembleTextFromParagraphs()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < paragraphTexts.Count; i++)
            {
                sb.Append(paragraphTexts[i]);
                if (i != paragraphTexts.Count - 1)
                    sb.Append('\r');
            }


            this.BaseText = sb.ToString();
            this.Text = ConvertToMyFormat(this.BaseText);
            byte[] textdata = UString.GetBytes(this.Text);
            this.textItem.Data = textdata;
        }

        public List<string> SplitTextByParagraphs()
        {
            return this.BaseText.Split('\r', (char)3).ToList();
        }

        public List<string> GetParagraphTexts()
        {
            return new List<string>(paragraphTexts);
        }
    }
}
