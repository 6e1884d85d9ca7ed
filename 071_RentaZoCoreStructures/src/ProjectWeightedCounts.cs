using System;

using Bridarix.Utils.Serialization;

using System.Runtime.Serialization;

namespace RentaZo.CoreStructures {

	/// <summary>
	/// Project-level weighted word and character counts.
	/// </summary>
	[Serializable]
	public class ProjectWeightedCounts : ICompactSerializable, ISerializable {

		/// <summary>
		/// Used only for NotAvailable: counts are -1 and flagged as missing.
		/// </summary>
		private ProjectWeightedCounts() {
			this.CountsAvailable = false;
			this.WeightedChars = this.WeightedWords = -1;
		}

		/// <summary>
		/// Initializes a new instance of ProjectWeightedCounts.
		/// </summary>
		/// <param name="chars">Number of weigthed characters in the project.</param>
		/// <param name="words">Number of weigthed words in the project.</param>
		public ProjectWeightedCounts( float chars, float words ) {
			this.WeightedChars = chars;
			this.WeightedWords = words;
			this.CountsAvailable = true;
		}

		/// <summary>
		/// Invalid weighted counts.
		/// </summary>
		public static readonly ProjectWeightedCounts NotAvailable = new ProjectWeightedCounts();

		/// <summary>
		/// Checks if the counts are valid.
		/// </summary>
		public bool CountsAvailable { get; private set; }

		/// <summary>
		/// Sums project weighted counts.
		/// </summary>
public static ProjectWeightedCounts operator +( ProjectWeightedCounts a, ProjectWeightedCounts b ) {
			// Goes through the accumulator so that a missing value on either side yields
			// NotAvailable.
			return ( new WeightedCountsAccumulator() + a + b ).WeightedCounts;
		}

		/// <summary>
		/// Number of weighted characters in the project.
		/// </summary>
		public readonly float WeightedChars;

		/// <summary>
		/// Number of weighted words in the project.
		/// </summary>
		public readonly float WeightedWords;

		#region ICompactSerialized implementation

		public void CompactSave( ByteBuffer buf ) {
			var helper = new CompactSerializationHelper( buf, false, false );
			// Flags are written before the floats; the reading constructor reads the helper header
			// first, then the same two floats in the same order.
			helper.SaveFlags();
			buf.WriteFloat( this.WeightedChars );
			buf.WriteFloat( this.WeightedWords );
		}

		public ProjectWeightedCounts( ByteBuffer buf ) {
			var helper = new CompactSerializationHelper( buf );
			this.WeightedChars = buf.ReadFloat();
			this.WeightedWords = buf.ReadFloat();

			// NotAvailable is stored as -1 counts, so those values restore the missing flag.
			this.CountsAvailable = !( this.WeightedChars == -1 && this.WeightedWords == -1 );

			// Skips any trailing bytes written by a newer layout so later reads stay aligned.
			if ( helper.GetSkipBytes() )
				helper.SkipToEndOfSkipRegion();
		}

		#endregion
		#region ISerialized implementation

		public void GetObjectData( SerializationInfo info, StreamingContext context ) {
			// Binary serialization just wraps the compact byte form under one key.
			info.AddValue( "compactbytes", ByteBuffer.CompactSaveAndGetBytes( this ) );
		}

		public ProjectWeightedCounts( SerializationInfo info, StreamingContext context ) : this( new ByteBuffer( (byte[])info.GetValue( "compactbytes", typeof( byte[] ) ) ) ) {
		}

		#endregion
	}

	/// <summary>
	/// Weighted counts values accumulator.
	/// </summary>
	public class WeightedCountsAccumulator {
		/// <summary>
		/// Once set, the missing flag stays set; the sums keep adding even the -1 values of missing
		/// counts.
		/// </summary>
		bool hasMissingValue;
		float chars;
		float words;

		/// <summary>
		/// Adds a weighted counts value to the accumulator.
		/// </summary>
		public static WeightedCountsAccumulator operator +( WeightedCountsAccumulator acc, DocumentAnalyzedSize counts ) {
			acc.hasMissingValue |= !counts.WeightedCounts.CountsAvailable;
			acc.chars += counts.WeightedCounts.Chars;
			acc.words += counts.WeightedCounts.Words;
			return acc;
		}

		/// <summary>
		/// Adds a project weighted counts value to the accumulator.
		/// </summary>
		public static WeightedCountsAccumulator operator +( WeightedCountsAccumulator acc, ProjectWeightedCounts counts ) {
			acc.hasMissingValue |= !counts.CountsAvailable;
			acc.chars += counts.WeightedChars;
			acc.words += counts.WeightedWords;
			return acc;
		}

		/// <summary>
		/// Adds an accumulator to the accumulator.
		/// </summary>
		public static WeightedCountsAccumulator operator +( WeightedCountsAccumulator acc, WeightedCountsAccumulator counts ) {
			acc.hasMissingValue |= counts.hasMissingValue;
			acc.chars += counts.WeightedChars;
			acc.words += counts.WeightedWords;
			return acc;
		}

		/// <summary>
		/// Adds a weighted counts value to the accumulator.
		/// </summary>
		public static WeightedCountsAccumulator operator +( WeightedCountsAccumulator acc, WeightedCounts counts ) {
			acc.hasMissingValue |= !counts.CountsAvailable;
			acc.chars += counts.Chars;
			acc.words += counts.Words;
			return acc;
		}

		/// <summary>
		/// Weighted counts converted to ProjectWeightedCounts.
		/// </summary>
		public ProjectWeightedCounts WeightedCounts {
			// Any missing input makes the whole total NotAvailable instead of a partial sum.
			get {
				if ( hasMissingValue )
					return ProjectWeightedCounts.NotAvailable;
				else
					return new ProjectWeightedCounts( chars, words );
			}
		}

		public float WeightedChars { get { return this.chars; } }
		public float WeightedWords { get { return this.words; } }
		public bool HasMissingValue { get { return this.hasMissingValue; } }
	}

	/// <summary>
	/// Helper extensions for weighted counts accumulation.
	/// </summary>
	public static class WeightedCountsExtensions {

		/// <summary>
		/// Sums weighted counts of all DocumentInfos in a sequence.
		/// </summary>
		/// <param name="docInfos">Sequence to sum.</param>
		/// <returns>Weighted counts accumulator.</returns>
		public static WeightedCountsAccumulator SumWeightedCounts( this System.Collections.Generic.IEnumerable<DocumentInfo> docInfos ) {
			var acc = new WeightedCountsAccumulator();
			foreach ( var di in docInfos )
				acc += di.AnalyzedSize;
			return acc;
		}

	}
}
