/*
 * Carries one concordance error, a kind plus an optional query fragment, in a compact binary form.
 * CompactSave writes a flag header with flag 1 set when QueryPart is non-null, then the kind as a
 * compact number, then the string only when that flag is set. The ByteBuffer constructor reads the
 * same fields in the same order, so the two must be changed together.
 */
using System;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    [Serializable]
    public class ConcordanceError : ICompactSerializable
    {
        public enum ErrorTypes
        {
            TooManySimilarWords = 0,
            TooManySegments = 1,
            Unknown = 2,
            // the name 120's concordance window uses
            TooManyWords = TooManySimilarWords
        }

        public ErrorTypes ErrorType;
        public string QueryPart;

        public ConcordanceError() { }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            var csh = new CompactSerializationHelper(buf, false, false);
            if (QueryPart != null)
            {
                csh.SetFlag(1);
            }

            csh.SaveFlags();

            buf.WriteCompactNumber((int)ErrorType);
            if (QueryPart != null)
            {
                buf.WriteString(QueryPart);
            }
        }

        public ConcordanceError(ByteBuffer buf)
        {
            var csh = new CompactSerializationHelper(buf);

            // The number is cast without a range check, so a value outside 0 to 2 becomes an
            // ErrorTypes value with no name.
            ErrorType = (ConcordanceError.ErrorTypes)buf.ReadCompactNumber();
            if (csh.IsFlagSet(1))
            {
                QueryPart = buf.ReadString();
            }
            else
            {
                QueryPart = null;
            }

            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
