/*
 * Holds one plain text context item (kind, two texts and a number) and converts it to and from
 * PlainTextContextItem and a compact binary form. CompactSave and the buffer constructor share the
 * same field order.
 */
using Bridarix.Utils.Serialization;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTRichLookupTranslationBundlePlainTextContextItem : ICompactSerializable
    {
        public string Kind { get; set; }
        public string Text1 { get; set; }
        public string Text2 { get; set; }
        public float NumericValue { get; set; }

        public ServerMTRichLookupTranslationBundlePlainTextContextItem(PlainTextContextItem plainTextContextItem)
        {
            this.Kind = plainTextContextItem.Kind;
            this.NumericValue = plainTextContextItem.NumericValue;
            this.Text1 = plainTextContextItem.Text1;
            this.Text2 = plainTextContextItem.Text2;
        }

        public PlainTextContextItem Convert()
        {
            var plainTextContextItem = new PlainTextContextItem();

            plainTextContextItem.Kind = this.Kind;
            plainTextContextItem.NumericValue = this.NumericValue;
            plainTextContextItem.Text1 = this.Text1;
            plainTextContextItem.Text2 = this.Text2;

            return plainTextContextItem;
        }
        
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            // Only the two texts can be absent, so only they get flags; Kind and NumericValue are
            // written every time.
            if (this.Text1 != null) helper.SetFlag((int)Flags.Text1);
            if (this.Text2 != null) helper.SetFlag((int)Flags.Text2);
            helper.SaveFlags();

            buf.WriteString(this.Kind);
            buf.WriteFloat(this.NumericValue);
            
            // Texts follow the float in the order Text1, Text2, which the reader repeats.
            if (Text1 != null) buf.WriteString(this.Text1);
            if (Text2 != null) buf.WriteString(this.Text2);
        }
        
        private enum Flags
        {
            Text1 = 1,
            Text2 = 2
        }
        
        /// <summary>
        /// Reads Kind and NumericValue first, then a text only when its flag is set, so a text that
        /// was null when saved comes back null rather than empty.
        /// </summary>
        public ServerMTRichLookupTranslationBundlePlainTextContextItem(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            this.Kind = buf.ReadString();
            this.NumericValue = buf.ReadFloat();
            
            if (helper.IsFlagSet((int)Flags.Text1))
                this.Text1 = buf.ReadString();
            if (helper.IsFlagSet((int)Flags.Text2))
                this.Text2 = buf.ReadString();

            // If the helper reports skip bytes, the reader moves to the end of that region before
            // returning.
            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
    }
}
