/*
 * Holds the grammatical errors found for one segment, in the order given. It exposes a count, an
 * indexer and enumeration over them, with no way to add errors after construction.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
	public class GrammaticalErrorCollection : IEnumerable<GrammaticalError>
	{
		private List<GrammaticalError> segmentErrors;
		private Segment segment;

		public GrammaticalErrorCollection(Segment segment)
		{
			this.segmentErrors = new List<GrammaticalError>();
			this.segment = segment;
		}

		public GrammaticalErrorCollection(Segment segment, IEnumerable<GrammaticalError> errors)
			: this(segment)
		{
			// Runs after the chained constructor has created the empty list and stored the
			// segment, so the errors are appended to that list.
			this.segmentErrors.AddRange(errors);
		}

		public int Count
		{
			get { return this.segmentErrors.Count; }
		}

		public GrammaticalError this[int index]
		{
			// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
			// underlying list.
			get { return this.segmentErrors[index]; }
		}

		#region IEnumerable<GrammaticalError> Members

		public IEnumerator<GrammaticalError> GetEnumerator()
		{
			return this.segmentErrors.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}
