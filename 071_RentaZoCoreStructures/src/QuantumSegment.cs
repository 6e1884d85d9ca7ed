using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Describes a specific character position in a text.
	/// </summary>
	[Serializable]
	public struct CharIndex : IComparable<CharIndex>
	{
		/// <summary>
		/// Character zero-based position index in text.
		/// </summary>
		public int Value;

		public static readonly CharIndex Zero = new CharIndex(0);

		/// <summary>
		/// -1 marks no position. Arithmetic on Invalid is not guarded and produces other negative
		/// values.
		/// </summary>
		public static readonly CharIndex Invalid = new CharIndex(-1);

		/// <summary>
		/// Initializes this object.
		/// </summary>
		public CharIndex(int i)
		{
			Value = i;
		}

		/// <summary>
		/// Adds an Integer to this object to calculate relative position.
		/// </summary>
		public static CharIndex operator +(CharIndex p, int i)
		{
			return new CharIndex(p.Value + i);
		}

		/// <summary>
		/// Adds two CharIndex objects.
		/// </summary>
		public static CharIndex operator +(CharIndex p, CharIndex q)
		{
			return new CharIndex(p.Value + q.Value);
		}

		/// <summary>
		/// Subtracts an Integer from this object to calculate relative position.
		/// </summary>
		public static CharIndex operator -(CharIndex p, int i)
		{
			return new CharIndex(p.Value - i);
		}

		/// <summary>
		/// Subtracts one CharIndex from another to calculate distance.
		/// </summary>
		public static CharIndex operator -(CharIndex p, CharIndex q)
		{
			return new CharIndex(p.Value - q.Value);
		}

		/// <summary>
		/// Decrements the index value by 1.
		/// </summary>
		public static CharIndex operator --(CharIndex p)
		{
			// p is a copy of the struct, so the caller's variable changes only through the
			// assignment that ++ or -- performs.
			p.Value--;
			return p;
		}

		/// <summary>
		/// Increments the index value by 1.
		/// </summary>
		public static CharIndex operator ++(CharIndex p)
		{
			p.Value++;
			return p;
		}

		/// <summary>
		/// Divides one CharIndex with another.
		/// </summary>
		public static CharIndex operator /(CharIndex p, CharIndex q)
		{
			// This is integer division, so the result is truncated; a zero divisor throws
			// DivideByZeroException.
			return new CharIndex(p.Value / q.Value);
		}

		/// <summary>
		/// Divides one CharIndex with an integer.
		/// </summary>
		public static CharIndex operator /(CharIndex p, int q)
		{
			return new CharIndex(p.Value / q);
		}

		/// <summary>
		/// Inequality comparer.
		/// </summary>
		public static bool operator !=(CharIndex p, CharIndex q)
		{
			return p.Value != q.Value;
		}

		/// <summary>
		/// Equality comparer.
		/// </summary>
		public static bool operator ==(CharIndex p, CharIndex q)
		{
			return p.Value == q.Value;
		}

		/// <summary>
		/// Equality comparer.
		/// </summary>
		public static bool operator ==(CharIndex p, int i)
		{
			return p.Value == i;
		}

		/// <summary>
		/// Inequality comparer.
		/// </summary>
		public static bool operator !=(CharIndex p, int i)
		{
			return p.Value != i;
		}

		/// <summary>
		/// Greater-than comparer.
		/// </summary>
		public static bool operator >=(CharIndex p, CharIndex q)
		{
			return p.Value >= q.Value;
		}

		/// <summary>
		/// Less-than comparer.
		/// </summary>
		public static bool operator <=(CharIndex p, CharIndex q)
		{
			return p.Value <= q.Value;
		}

		/// <summary>
		/// Comparer.
		/// </summary>
		public int CompareTo(CharIndex q)
		{
			return Value.CompareTo(q.Value);
		}

		public override bool Equals(object q)
		{
			if (q == null)
			{
				return false;
			}
			if (!(q is CharIndex charIndex))
			{
				return false;
			}
			return Value == charIndex.Value;
		}

		public override int GetHashCode()
		{
			// The hash is the raw index, which is consistent with Equals comparing Value only.
			return Value;
		}

		/// <summary>
		/// Less-than comparer.
		/// </summary>
		public static bool operator <(CharIndex p, CharIndex q)
		{
			return p.Value < q.Value;
		}

		/// <summary>
		/// Less-than comparer.
		/// </summary>
		public static bool operator <(CharIndex p, int q)
		{
			return p.Value < q;
		}

		/// <summary>
		/// Greater-than comparer.
		/// </summary>
		public static bool operator >(CharIndex p, CharIndex q)
		{
			return p.Value > q.Value;
		}

		/// <summary>
		/// Greater-than comparer.
		/// </summary>
		public static bool operator >(CharIndex p, int q)
		{
			return p.Value > q;
		}

		/// <summary>
		/// Explicit constructor with the integer value.
		/// </summary>
		public static implicit operator CharIndex(int i)
		{
			return new CharIndex(i);
		}

		/// <summary>
		/// Surrogate of the ToString() method.
		/// </summary>
		public override string ToString()
		{
			return Value.ToString();
		}
	}

	/// <summary>
	/// Two shared instances cover the two modes. GetHashCode follows the same mode as Equals, so
	/// the instances are usable as dictionary comparers.
	/// </summary>
	public class ChangeTrackRangeComparer : IEqualityComparer<ChangeTrackRange>
	{
		public enum EqualityMode
		{
			FullContent,
			WithoutAuthorAndTime, SameStartEnd, References
		}

		private readonly EqualityMode _mode;

		[SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
		public static readonly ChangeTrackRangeComparer FullContentComparer = new ChangeTrackRangeComparer(EqualityMode.FullContent);

		[SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
		public static readonly ChangeTrackRangeComparer WithoutAuthorAndTimeStampComparer = new ChangeTrackRangeComparer(EqualityMode.WithoutAuthorAndTime);

		private ChangeTrackRangeComparer(EqualityMode mode)
		{
			_mode = mode;
		}

		public static ChangeTrackRangeComparer GetForEqualityMode(EqualityMode mode)
		{
			switch (mode)
			{
				case EqualityMode.FullContent:
					return FullContentComparer;
				case EqualityMode.WithoutAuthorAndTime:
				case EqualityMode.SameStartEnd:	// the ranges' start and end only, as Equals and the hash compare every mode but FullContent
				case EqualityMode.References:
					return WithoutAuthorAndTimeStampComparer;
				default:
					throw new ArgumentOutOfRangeException("mode", mode, null);
			}
		}

		public EqualityMode Mode => _mode;

		public bool Equals(ChangeTrackRange x, ChangeTrackRange y)
		{
			if (x == null && y == null)
			{
				return true;
			}
			if (x == null || y == null)
			{
				return false;
			}
			switch (_mode)
			{
				case EqualityMode.FullContent:
					return x.Equals(y);
				default:
					// WithoutAuthorAndTime compares only position and length.
					return x.Start == y.Start && x.Length == y.Length;
			}
		}

		public bool SequenceEqual(ChangeTrackRange[] x, ChangeTrackRange[] y)
		{
			if (x == null && y == null)
			{
				return true;
			}
			if (x == null || y == null)
			{
				return false;
			}
			// Arrays are compared element by element in order, so equal sets stored in a different
			// order are unequal.
			return x.SequenceEqual(y, this);
		}

		public int GetHashCode(ChangeTrackRange ctRange)
		{
			switch (_mode)
			{
				case EqualityMode.FullContent:
					return ctRange.GetHashCode();
				default:
					return SegmentHashCalculator.GetChangeTrackRangeHashCode(ctRange, _mode);
			}
		}
	}
}
