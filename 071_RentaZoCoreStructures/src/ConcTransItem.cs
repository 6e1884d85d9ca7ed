/*
 * Holds one scored expression that doesn't change after construction, and writes it as flags, the
 * score and the expression; the ByteBuffer constructor reads the same fields back in the same
 * order.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	[Serializable]
    public class ConcTransItem : ICompactSerializable
	{
	    private double score = -1;
		public double Score {
            get { return score; }
		}

		private string expression = "";
		public string Expression {
            get { return expression; }
		}

		public ConcTransItem()
		{
		}

		public ConcTransItem(double score, string expression)
		{
			this.score = score;
			this.expression = expression;
		}


        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
            csh.SaveFlags();

            // The score is narrowed to a float, so the value read back is the float-rounded score,
            // not the original double.
            buf.WriteFloat((float)score);
            buf.WriteString(expression);
        }

        public ConcTransItem(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);

            score = buf.ReadFloat();
            expression = buf.ReadString();

            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
        }
	}
}
