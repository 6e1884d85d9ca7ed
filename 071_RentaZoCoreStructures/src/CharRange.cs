/*
 * Immutable half-open character range [Start, End), built from a start index and a non-negative
 * length. It has value equality over both fields and a shared Invalid marker.
 */
using System;
using System.Diagnostics;

namespace RentaZo.CoreStructures
{
  [DebuggerDisplay("{ddt,nq}")]
  public struct CharRange
  {
    public static readonly CharRange Invalid = CharRange.CreateFromStartLength(CharIndex.Invalid, 0);
    
    public readonly CharIndex Start;
    public readonly int Length;
    public CharIndex End { get { return Start + Length; } }

    /// <summary>
    /// All factories route here, so a negative length, including an end before the start, throws
    /// ArgumentException.
    /// </summary>
    private CharRange(CharIndex start, int length)
    {
      if (length < 0)
      {
        throw new ArgumentException("CharRange cannot have negative length.");
      }
      Start = start;
      Length = length;
    }

    public static CharRange CreateFromStartEnd(CharIndex start, CharIndex end)
    {
      return new CharRange(start, (end - start).Value);
    }

    public static CharRange CreateFromStartLength(CharIndex start, int length)
    {
      return new CharRange(start, length);
    }

    public static CharRange CreateFromStartWithOneLength(CharIndex start)
    {
      return new CharRange(start, 1);
    }

    /// <summary>
    /// Returns true, if the intervals intersect.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool Intersect(CharRange obj)
    {
      // Strict comparisons keep touching ranges apart: [0,3) and [3,5) do not intersect. A
      // zero-length range strictly inside the other, such as [2,2) against [0,5), still counts as
      // intersecting.
      return obj.End > Start && End > obj.Start;
    }

    /// <summary>
    /// The end is excluded, so a zero-length range contains no index.
    /// </summary>
    public bool Contains(CharIndex val)
    {
      return val >= Start && val < this.End;
    }

    public bool IsInvalid
    {
      // Compares both Start and Length, so an invalid start with a nonzero length is not reported
      // as invalid.
      get { return this == Invalid; }
    }

    public bool Equals(CharRange obj)
    {
      if (Start.Equals(obj.Start))
      {
        return Length.Equals(obj.Length);
      }
      return false;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is CharRange))
        return false;
      return Equals((CharRange)obj);
    }

    public override int GetHashCode()
    {
      // Overflow in the multiply-add wraps instead of throwing.
      unchecked
      {
        int result = 19;
        result = (result * 31) + Start.GetHashCode();
        result = (result * 31) + Length.GetHashCode();
        return result;
      }
    }

    public static bool operator !=(CharRange p, CharRange q)
    {
      return !p.Equals(q);
    }

    public static bool operator ==(CharRange p, CharRange q)
    {
      return p.Equals(q);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string ddt
    {
      get
      {
        return string.Format("[{0}-{1}), length: {2}", this.Start, this.End, this.Length);
      }
    }

  }
}
