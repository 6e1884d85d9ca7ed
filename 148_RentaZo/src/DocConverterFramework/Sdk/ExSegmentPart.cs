#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace RentaZo.DocConverterFramework.Sdk
{
    [Serializable]
    public class ExTag
    {
        public int pos;
    }

    ///--------------------------------------------------------------------------------
    /// <summary>
    /// This class keeps the original strings for each segment parts
    /// </summary>
    [Serializable]
    public sealed class ExSegmentPart : ExTag
    {
        public string PartID;

        // True if another no-tag run object that is not at the same position as this one is also part of this segment
        public bool HasFollowingObject;

        //--------------------------------------------------------------------------------
        public ExSegmentPart()
        {
            pos = 0;
            PartID = "none";
            HasFollowingObject = false;
        }


        public ExSegmentPart Clone()
        {
            ExSegmentPart result = new ExSegmentPart();
            result.PartID = this.PartID;
            result.pos = this.pos;
            result.HasFollowingObject = this.HasFollowingObject;
            return result;
        }

        //--------------------------------------------------------------------------------
        public ExSegmentPart(string partID)
        {
            pos = 0;
            PartID = partID;
            HasFollowingObject = false;
        }

        //--------------------------------------------------------------------------------
        public bool Equals(ExSegmentPart sp)
        {
            // sp must not be null. This overload does not override object.Equals, so List.IndexOf
            // and other framework lookups still compare references.
            return PartID == sp.PartID && pos == sp.pos && HasFollowingObject == sp.HasFollowingObject;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// This method returns the label-only part of the PartID of the segment part.
        /// In another words, if the PartID equals "ST#5A" then this function returns "ST#5", while in case of
        /// "ST#5" it returns "ST#5" since it is the same.
        /// Return null if there is no label index
        /// </summary>
        /// <returns></returns>
        public string GetLabelIndex()
        {
            if ((PartID == null) || (PartID.Length == 0))
                return null;

            // Attribute parts carry no label index.
            if (PartID.Contains("|"))  // means that this segment part is an attribute
                return null;

            if (String.IsNullOrEmpty(PartID.Trim()))
                return null;

            string result = PartID;
            // Every trailing 'A' or 'B' is stripped, so "ST#5AB" also gives "ST#5". A PartID made
            // only of those letters yields an empty string, not null.
            while (result.Length > 0 && ((result[result.Length - 1] == 'B') || (result[result.Length - 1] == 'A')))
                result = result.Remove(result.Length - 1);

            return result;
        }

        /// <summary>
        /// This method the PartID's number value which belongs to a row
        /// It returns the number from the back of PartID string (like PartID = "TT#156" result is 156
        /// </summary>
        public int GetNumLabelIndex()
        {
            if (PartID == null || PartID.Length == 0)
            {
                return -1;
            }

            // Reads the digit run after the last '#'. Without a '#' it starts at index 0. For
            // example, "TT#156" gives 156, "TT#15A" gives 15 and "TT#" gives 0.
            int indexCounter = PartID.LastIndexOf('#') + 1;
            int numMarked = 0;

            try
            {
                while (indexCounter < PartID.Length && Char.IsDigit(PartID[indexCounter]))
                {
                    numMarked = numMarked * 10 + PartID[indexCounter++] - '0';
                }

                // Still zero only when there is no '#' and PartID does not start with a digit, so
                // "TT" gives -1.
                if (indexCounter == 0)
                {
                    return -1;
                }

                return numMarked;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns true if the seg corresponds to a fake attribute segment (which is made from a tag attribute in a base text segment)
        /// </summary>
        /// <returns></returns>
        public bool CorrespondsToTranslatableAttribute()
        {
            // Unlike GetLabelIndex, this throws when PartID is null.
            return PartID.Contains("|");
        }
    }
}
