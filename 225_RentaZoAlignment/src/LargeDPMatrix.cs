/*
 * A sparse DP matrix: cells live in a Hashtable keyed by their index pair and are created on first
 * access, so memory grows only with the cells that are touched. The constructor sets the cost of
 * cell (0,0) to 0 as the starting point.
 */
using System;
using System.Collections;

namespace RentaZo.Alignment
{
    public class LargeDPMatrix : IDPMatrix
    {
        protected Hashtable ht;

        public LargeDPMatrix()
        {
            ht = new Hashtable();

            this[0, 0].Cost = 0;
        }

        public DPMatrixElement this[int i, int j]
        {
            // Reading an absent cell inserts a fresh element, so every access, even a read, leaves
            // the cell stored.
            get {
                IntPair p = new IntPair(i, j);
                object o = ht[p];
                if (o != null)
                    return (DPMatrixElement)o;
                else
                {
                    DPMatrixElement el = new DPMatrixElement();
                    ht[p] = el;
                    return el;
                }
            }
        }

        private class IntPair
        {
            protected readonly int First;
	        protected readonly int Second;

	        public IntPair(int a, int b)
	        {
		        this.First = a;
		        this.Second = b;
	        }

	        public override int GetHashCode()
	        {
                // Packs both indexes into one hash. Pairs collide once values reach 16 bits: for
                // example, (65536,0) and (0,1) both hash to 65536, but Equals still tells them
                // apart.
                return First ^ (Second << 16);
	        }

	        public override bool Equals(Object obj)
	        {
		        // Casts without a type check; only IntPair keys are ever stored in this table.
		        if (this.First == ((IntPair)obj).First
                    && this.Second == ((IntPair)obj).Second)
			        return true;
                return false;
	        }
        }
    }


}
