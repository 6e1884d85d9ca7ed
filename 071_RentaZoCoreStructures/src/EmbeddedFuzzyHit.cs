/*
 * Presents an EmbeddedFuzzyExactMatch as a fuzzy hit and as a text pair. Data the match holds,
 * such as rate, timestamps, user, origin, state and the source and target segments, is read from
 * it on every access. Members the match has no data for return fixed values: no role, no fragment,
 * an empty resource guid and an empty name. Clone builds a new wrapper around a clone of the
 * match.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
	public class EmbeddedFuzzyHit : IFuzzyHit, ITextPairProvider
	{
		private EmbeddedFuzzyExactMatch embeddedMatch;

		public IEnumerable<KeyValuePair<string, string>> Attributes
		{
			get { return this.embeddedMatch.Attributes; }
		}

		public float MatchRate
		{
			get { return this.embeddedMatch.MatchRate; }
		}

		public TimeStamp ModifiedAt
		{
			get { return this.embeddedMatch.ModifiedAt; }
		}

		public string Origin
		{
			get { return this.embeddedMatch.Origin; }
		}

		public string State
		{
			get { return this.embeddedMatch.State; }
		}

		public EmbeddedFuzzyHit( EmbeddedFuzzyExactMatch embeddedMatch )
		{
			this.embeddedMatch = embeddedMatch;
		}

		/// <summary>
		/// Callers going through IFuzzyHit get the float rate cast to int, which truncates toward
		/// zero, so 87.9 becomes 87 and is never rounded up.
		/// </summary>
		int IFuzzyHit.MatchRate
		{
			get
			{
				return (int)this.embeddedMatch.MatchRate;
			}
		}

		public Roles Role
		{
			get
			{
				return Roles.None;
			}
		}

		public bool BelowFuzzyThreshold
		{
			get
			{
				return false;
			}
		}

		public NearExactFreckles NearExactFreckles
		{
			get
			{
				return null;
			}
		}

		public bool FragmentHit
		{
			get
			{
				return false;
			}
		}

		public int FragmentStart
		{
			get
			{
				// Together with a length of 0 and FragmentHit false, -1 means the hit covers no
				// fragment.
				return -1;
			}
		}

		public int FragmentLength
		{
			get
			{
				return 0;
			}
		}

		public DateTime LastModified
		{
			get
			{
				return this.embeddedMatch.ModifiedAt.AsUtcDateTime();
			}
		}

		public string UserName
		{
			get
			{
				return this.embeddedMatch.ModifierUser;
			}
		}

		public Segment SourceSegment
		{
			get
			{
				return this.embeddedMatch.Source;
			}
		}

		public Segment TargetSegment
		{
			get
			{
				return this.embeddedMatch.Target;
			}
		}

		public Guid SourceResourceGuid
		{
			get
			{
				return Guid.Empty;
			}
		}

		public string SourceResourceName
		{
			get
			{
				return "";
			}
		}

		public void ChangeFragmentLength( int newFragmentLength )
		{
		}

		public IFuzzyHit Clone()
		{
			return new EmbeddedFuzzyHit( this.embeddedMatch.Clone());
		}

		#region ITextPairProvider Members

		/// <summary>
		/// Stored on the wrapper rather than the match, so it starts null and Clone does not carry
		/// it over.
		/// </summary>
		public TextCompareData TextCompareData
		{
			get;
			set;
		}

		public Segment GetText1
		{
			get { return this.embeddedMatch.Source; }
		}

		public Segment GetText2
		{
			get { return this.embeddedMatch.Target; }
		}

		public string Description
		{
			get { throw new NotImplementedException(); }
		}

		public UnambiguityCheckResult Unambiguity
		{
			get { return UnambiguityCheckResult.Undefined; }
		}
		#endregion
	}
}
