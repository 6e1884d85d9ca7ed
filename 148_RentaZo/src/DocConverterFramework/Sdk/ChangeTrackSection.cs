using Bridarix.Utils;
using RentaZo.CoreStructures;
using System;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Helper class for tracking changes in the source text.
	/// </summary>
	public class ChangeTrackSection
	{
		/// <summary>
		/// Gets the range of the change section.
		/// </summary>
		public readonly CharRange Range;

		/// <summary>
		/// Gets the (possibly empty) author who made the change.
		/// </summary>
		public readonly string Author;
		/// <summary>
		/// Gets the UTC timestamp of the change.
		/// </summary>
		public readonly TimeStamp TimeStamp;

		/// <summary>
		/// The starting position of the change.
		/// </summary>
		public CharIndex Start { get { return Range.Start; } }

		/// <summary>
		/// The length of the change section.
		/// </summary>
		public int Length { get { return Range.Length; } }

		/// <summary>
		/// End position of the change section.
		/// </summary>
		public CharIndex End { get { return Start + Length; } }

		/// <summary>
		/// Constructor to initialize all fields.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="len"></param>
		/// <param name="author"></param>
		/// <param name="changetime"></param>
		public ChangeTrackSection(CharIndex start, int len, string author, TimeStamp changetime)
		{
			this.Range = CharRange.CreateFromStartLength(start, len);
			this.Author = author;
			this.TimeStamp = changetime;
		}

		private int hash;
		private bool hashCalculated;
		/// <summary>
		/// Returns the hash of this wrapper object.
		/// <remarks>Hash is calculated on first request and cached.</remarks>
		/// </summary>
		/// <returns>Hash of the instance.</returns>
		public override int GetHashCode()
		{
			if (hashCalculated)
			{
				return hash;
			}
			int res = Start.Value * 31 + Length;
			res = res * 31 + StringHasher.GetHash(Author);
			res = res * 31 + TimeStamp.GetHashCode();
			hash = res;
			hashCalculated = true;
			return res;
		}

		/// <summary>
		/// Compares the two <see cref="ChangeTrackSection"/> instances' hash, start points, lengths, timestamps and author values.
		/// </summary>
		/// <param name="r1">The left side instance.</param>
		/// <param name="r2">The right side instance.</param>
		/// <returns><see langword="true"/> if equal, <see langword="false"/> otherwise.</returns>
		public static bool Equals(ChangeTrackSection r1, ChangeTrackSection r2)
		{
			if (r1 == null)
			{ // if the first is null, the second other should be also null
				return r2 == null;
			}
			else if (r2 == null)
			{ // first is not null, but second is, which means -> not equal
				return false;
			}
			if (r1.GetHashCode() != r2.GetHashCode())
			{
				return false;
			}
			if (r1.Start.Value != r2.Start.Value)
			{
				return false;
			}
			if (r1.Length != r2.Length)
			{
				return false;
			}
			if (r1.Author != r2.Author)
			{
				return false;
			}
			if (!r1.TimeStamp.Equals(r2.TimeStamp))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns whether another object is equal to this one.
		/// </summary>
		/// <param name="obj">The object to test for.</param>
		/// <returns><see langword="true"/> if equal, <see langword="false"/> otherwise.</returns>
		public override bool Equals(object obj)
		{
			return obj != null && obj is ChangeTrackSection ? Equals(this, obj as ChangeTrackSection) : false;
		}
	}
}
