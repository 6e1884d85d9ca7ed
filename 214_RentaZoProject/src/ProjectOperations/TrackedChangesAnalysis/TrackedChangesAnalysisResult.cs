/*
 * Holds the figures of a tracked-changes analysis as plain mutable data. Counts split units into
 * plain, inserted and deleted, with a percentage. An entry groups word and character counts per
 * match category, and the entries hold one such entry per category plus a total. A top-level
 * result adds the creation time, document names, equivalents and tag weights. Each level below the
 * result overrides Equals and GetHashCode by comparing its fields, nested objects included, and
 * counts and entries define + so that totals can be built by adding them field by field.
 */
using System.Collections.Generic;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
	/// <summary>
	/// Stands for the Tracked Changes result
	/// </summary>
	public class TrackedChangesAnalysisCounts
	{
		/// <summary>
		/// Construtor
		/// </summary>
		public TrackedChangesAnalysisCounts() { }

		/// <summary>
		/// Sets the three counts; Percentage stays 0 until it is assigned.
		/// </summary>
		public TrackedChangesAnalysisCounts( int plainCount, int insertionCount, int deletionCount )
		{
			this.PlainCount = plainCount;
			this.InsertionCount = insertionCount;
			this.DeletionCount = deletionCount;
		} // ctor

		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals( object obj )
		{
			// Any object that is not a counts instance, null included, gives false; Percentage is
			// compared with ==, so a NaN percentage never equals anything, not even itself.
			TrackedChangesAnalysisCounts other = obj as TrackedChangesAnalysisCounts;

			if ( other == null )
			{
				return false;
			}
			else
			{
				return
					this.DeletionCount == other.DeletionCount &&
					this.InsertionCount == other.InsertionCount &&
					this.Percentage == other.Percentage &&
					this.PlainCount == other.PlainCount;
			} // fi
		} // fn 

		/// <summary>
		/// Hash
		/// </summary>
		public override int GetHashCode()
		{
			// Mixes the same four fields that Equals compares, seeded and multiplied by 17; since
			// the fields are public and mutable, changing one after the object is used as a
			// dictionary key or set member makes it unfindable.
			int hash = 17;

			hash = hash * 17 + DeletionCount.GetHashCode();
			hash = hash * 17 + InsertionCount.GetHashCode();
			hash = hash * 17 + Percentage.GetHashCode();
			hash = hash * 17 + PlainCount.GetHashCode();

			return hash;
		}  // fn

		/// <summary>
		/// Addition operator
		/// </summary>
		public static TrackedChangesAnalysisCounts operator +( TrackedChangesAnalysisCounts c1, TrackedChangesAnalysisCounts c2 )
		{
			// Adds each field, Percentage included; for example counts (plain 1, insertions 2,
			// deletions 3) plus (4, 5, 6) give (5, 7, 9) with the two percentages summed. A null
			// operand throws NullReferenceException.
			return new TrackedChangesAnalysisCounts
			{
				DeletionCount = c1.DeletionCount + c2.DeletionCount,
				InsertionCount = c1.InsertionCount + c2.InsertionCount,
				Percentage = c1.Percentage + c2.Percentage,
				PlainCount = c1.PlainCount + c2.PlainCount
			};
		} // fn

		/// <summary>
		/// Totals the three counts and leaves Percentage out, e.g. 4 deletions, 2 insertions and 10
		/// plain give 16.
		/// </summary>
		public int Sum
		{
			get { return this.DeletionCount + this.InsertionCount + this.PlainCount; }
		} // fn

		public int DeletionCount;

		public int InsertionCount;

		public double Percentage;

		public int PlainCount;
	} // CLASS

	/// <summary>
	/// Figures for one match category: character and word counts, each split into plain, inserted
	/// and deleted, plus segment and tag totals.
	/// </summary>
	public class TrackedChangesAnalysisEntry
	{
		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals( object obj )
		{
			TrackedChangesAnalysisEntry other = obj as TrackedChangesAnalysisEntry;

			if ( other == null )
			{
				return false;
			}
			else
			{
				// Compares the nested counts by value through their Equals; a CharacterCount or
				// WordCount set to null here throws.
				return
					this.CharacterCount.Equals( other.CharacterCount ) &&
					this.SegmentCount == other.SegmentCount &&
					this.TagCount == other.TagCount &&
					this.WordCount.Equals( other.WordCount );
			} // fi
		} // fn

		/// <summary>
		/// Hash
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 17;

			hash = hash * 17 + CharacterCount.GetHashCode();
			hash = hash * 17 + SegmentCount.GetHashCode();
			hash = hash * 17 + TagCount.GetHashCode();
			hash = hash * 17 + WordCount.GetHashCode();

			return hash;
		}  // fn

		/// <summary>
		/// Addition
		/// </summary>
		public static TrackedChangesAnalysisEntry operator +( TrackedChangesAnalysisEntry e1, TrackedChangesAnalysisEntry e2 )
		{
			// Sums segments and tags and adds the nested counts with the counts + operator, so the
			// result holds new counts objects and shares none with either operand.
			TrackedChangesAnalysisEntry result = new TrackedChangesAnalysisEntry
			{
				CharacterCount = e1.CharacterCount + e2.CharacterCount,
				SegmentCount = e1.SegmentCount + e2.SegmentCount,
				TagCount = e1.TagCount + e2.TagCount,
				WordCount = e1.WordCount + e2.WordCount
			};
			return result;
		} // fn

		/// <summary>
		/// Created up front so a fresh entry can be compared, hashed and added without null checks.
		/// </summary>
		public TrackedChangesAnalysisCounts CharacterCount = new TrackedChangesAnalysisCounts();

		public int SegmentCount;

		public int TagCount;

		public TrackedChangesAnalysisCounts WordCount = new TrackedChangesAnalysisCounts();
	} // CLASS

	/// <summary>
	/// One entry per match category plus Total; Total is a field of its own and nothing here
	/// computes it from the other categories.
	/// </summary>
	public class TrackedChangesAnalysisEntries
	{
		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals( object obj )
		{
			TrackedChangesAnalysisEntries other = obj as TrackedChangesAnalysisEntries;

			if ( other == null )
			{
				return false;
			}
			else
			{
				// Entry-by-entry value comparison over all six categories.
				return
					this.Match95_99.Equals( other.Match95_99 ) &&
					this.MatchCleanExact.Equals( other.MatchCleanExact ) &&
					this.MatchOther.Equals( other.MatchOther ) &&
					this.MatchTc.Equals( other.MatchTc ) &&
					this.Repetition.Equals( other.Repetition ) &&
					this.Total.Equals( other.Total );
			} // fi
		} // fn

		/// <summary>
		/// Hash
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 17;

			hash = hash * 17 + Match95_99.GetHashCode();
			hash = hash * 17 + MatchCleanExact.GetHashCode();
			hash = hash * 17 + MatchOther.GetHashCode();
			hash = hash * 17 + MatchTc.GetHashCode();
			hash = hash * 17 + Repetition.GetHashCode();
			hash = hash * 17 + Total.GetHashCode();

			return hash;
		}  // fn

		public TrackedChangesAnalysisEntry Match95_99 = new TrackedChangesAnalysisEntry();

		public TrackedChangesAnalysisEntry MatchCleanExact = new TrackedChangesAnalysisEntry();

		public TrackedChangesAnalysisEntry MatchOther = new TrackedChangesAnalysisEntry();

		public TrackedChangesAnalysisEntry MatchTc = new TrackedChangesAnalysisEntry();

		public TrackedChangesAnalysisEntry Repetition = new TrackedChangesAnalysisEntry();

		public TrackedChangesAnalysisEntry Total = new TrackedChangesAnalysisEntry();
	} // CLASS

	/// <summary>
	/// Character and word equivalents of the analysis as whole numbers, compared by value.
	/// </summary>
	public class TrackedChangesEquivalent
	{
		public TrackedChangesEquivalent() { }

		public TrackedChangesEquivalent( int characters, int words )
		{
			this.Characters = characters;
			this.Words = words;
		} // FUNC

		public int Characters;

		public int Words;

		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals( object obj )
		{
			TrackedChangesEquivalent other = obj as TrackedChangesEquivalent;

			if ( other == null )
			{
				return false;
			}
			else
			{
				return
					this.Characters.Equals( other.Characters ) &&
					this.Words.Equals( other.Words );
			} // fi
		} // fn 

		/// <summary>
		/// Hash
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 17;

			hash = hash * 17 + Characters.GetHashCode();
			hash = hash * 17 + Words.GetHashCode();

			return hash;
		}  // fn
	} // CLASS

	/// <summary>
	/// Tag weights for characters and words as doubles; Equals uses double.Equals, under which two
	/// NaN values count as equal.
	/// </summary>
	public class TrackedChangesTagWeights
	{
		public TrackedChangesTagWeights() { }

		public TrackedChangesTagWeights( double characters, double words )
		{
			this.Characters = characters;
			this.Words = words;
		} // FUNC

		public double Characters;

		public double Words;

		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals( object obj )
		{
			TrackedChangesTagWeights other = obj as TrackedChangesTagWeights;

			if ( other == null )
			{
				return false;
			}
			else
			{
				return
					this.Characters.Equals( other.Characters ) &&
					this.Words.Equals( other.Words );
			} // fi
		} // fn 

		/// <summary>
		/// Hash
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 17;

			hash = hash * 17 + Characters.GetHashCode();
			hash = hash * 17 + Words.GetHashCode();

			return hash;
		}  // fn
	} // CLASS

	/// <summary>
	/// Top-level result; the constructor fills every reference property so callers can read nested
	/// values without null checks, and CreationTime keeps its default until it is set. Equals is
	/// not overridden, so two results compare by reference.
	/// </summary>
	public class TrackedChangesAnalysisResult
	{
		public TrackedChangesAnalysisResult()
		{
			this.Details = new TrackedChangesAnalysisEntries();
			this.DocumentNames = new List<string>();
			this.Equivalent = new TrackedChangesEquivalent();
			this.TagWeights = new TrackedChangesTagWeights();
		}

		public System.DateTime CreationTime { get; set; }

		public TrackedChangesAnalysisEntries Details { get; set; }

		public List<string> DocumentNames { get; set; }

		public TrackedChangesEquivalent Equivalent { get; set; }

		public TrackedChangesTagWeights TagWeights { get; set; }
	} // CLASS
} // NS
