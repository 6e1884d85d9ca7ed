/*
 * Keeps the grammatical errors found for one segment, stored alongside the segment itself, and
 * exposes them read-only through a count, an indexer and enumeration; nothing can be added or
 * removed after construction.
 */
using RentaZo.CoreStructures;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
    public class GrammaticalErrorCollection : IEnumerable<GrammaticalError>
    {
        List<GrammaticalError> segmentErrors;
        Segment segment;
        public GrammaticalErrorCollection(Segment segment)
        {
            this.segmentErrors = new List<GrammaticalError>();
            this.segment = segment;
        }

        /// <summary>
        /// Chains to the segment-only constructor first so the list exists before AddRange runs; a
        /// null errors sequence throws ArgumentNullException here.
        /// </summary>
        public GrammaticalErrorCollection(Segment segment, IEnumerable<GrammaticalError> errors)
            : this(segment)
        {
            this.segmentErrors.AddRange(errors);
        }

        public int Count { get { return segmentErrors.Count; } }
        /// <summary>
        /// Valid indexes run from 0 to Count - 1; any other index throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public GrammaticalError this[int index]
        {
            get { return segmentErrors[index]; }
        }

        public IEnumerator<GrammaticalError> GetEnumerator()
        {
            return segmentErrors.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
