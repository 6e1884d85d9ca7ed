/*
 * Tracks how many times an integer character value occurs, starting from one when created and
 * growing by one with each IncreaseOccurence call. It saves as a flag header with no flags set,
 * then the count, then the character, and the buffer constructor reads them back in that same
 * order.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// A character and its occurence number in a document.
    /// </summary>
    public class TagDefinitionEntityInformation : ICompactSerializable
    {
        private readonly int character;
        public int Character { get { return character; } }
        
        private int occurence;
        public int Occurence { get { return occurence; } }
        public TagDefinitionEntityInformation(int character)
        {
            this.character = character;
            this.occurence = 1;
        }
        
        public void IncreaseOccurence()
        {
            occurence++;
        }
        
        #region Compact serialization
        
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            //1st byte: 8 flags that are globaly applicable.
            helper.SaveFlags();


            // Occurence is written before Character, and the buffer constructor reads them in that
            // order; swapping either side would mix the two values on load.
            buf.WriteInt(Occurence);
            buf.WriteInt(Character);
        }

        public TagDefinitionEntityInformation(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            //1st byte: 8 flags that are globaly applicable.
            this.occurence = buf.ReadInt();
            this.character = buf.ReadInt();

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
        #endregion
    }
}
