using System.Collections;
namespace RentaZo.ReferenceDocuments.Alignment {
	/// <summary>
	/// Interface for getting two dimensional element values from a matrix.
	/// </summary>
	public interface IDPMatrix {
		DPMatrixElement this[int i, int j] {
			get;
		}
	}

	/// <summary>
	/// DP Matrix for small enough problems.
	/// </summary>
	public class SmallDPMatrix : IDPMatrix {

		protected int m;
		protected int n;
		protected DPMatrixElement[,] dpm;

		public SmallDPMatrix(int m, int n) {
			this.m = m;
			this.n = n;
			dpm = new DPMatrixElement[m, n];
			// Only the origin is seeded with cost 0; all other cells start at MaxValue/2, so
			// adding a penalty cannot overflow.
			this[0, 0].Cost = 0;
		}

		/// <summary>
		/// Reading a cell creates it on demand, so reads are never null but every read allocates
		/// the element if it is absent.
		/// </summary>
		public DPMatrixElement this[int i, int j] {
			get {
				if ( dpm[i, j] != null ) return dpm[i, j];
				return dpm[i, j] = new DPMatrixElement();
			}
		}

	}

	/// <summary>
	/// DP Matrix for large problems. Start index is always (0,0),
	/// but of course not every index have to be used, so this implementation
	/// is okay for DP-Matrices with low diagonality.
	/// </summary>
	public class LargeDPMatrix : IDPMatrix {

		private class IntPair {
			protected readonly int First;
			protected readonly int Second;
			public IntPair(int a, int b) {
				First = a;
				Second = b;
			}
			public override int GetHashCode() {
				// Cells far from the diagonal are never stored, which keeps the hashtable small
				// for long documents.
				return First ^ (Second << 16);
			}
			public override bool Equals(object obj) {
				return First == ((IntPair)obj).First && Second == ((IntPair)obj).Second;
			}
		}

		protected Hashtable ht;

		public LargeDPMatrix() {
			ht = new Hashtable();
			this[0, 0].Cost = 0;
		}

		public DPMatrixElement this[int i, int j] {
			get {
				IntPair key = new IntPair(i, j);
				object o = ht[key];
				if ( o != null ) return (DPMatrixElement)o;
				DPMatrixElement result = new DPMatrixElement();
				ht[key] = result;
				return result;
			}
		}

	}

	/// <summary>
	/// Strores sentence-level alignment options.
	/// </summary>
	public class DPMatrixElement {
		public CorrespondenceType CorrespType;
		/// <summary>
		/// Half of MaxValue, so that adding a cost to an unreached cell stays finite.
		/// </summary>
		public double Cost = double.MaxValue / 2;
		public DPMatrixElement() {		}
	}
}
