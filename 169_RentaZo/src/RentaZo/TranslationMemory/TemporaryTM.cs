using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.TMEngineWrapper;
using System;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// In-memory store used only for scoring segments, never persisted; callers must dispose it to
    /// release the wrapped memory.
    /// </summary>
    public class TemporaryTM : IDisposable
    {
        static TemporaryTM()
        {
            // Forces the exception handler registration before any temporary memory is used, so
            // engine errors get rated.
            TMExceptionHandlerHelper.EnsureInit();
        }

        [Serializable]
        public class TemporaryMemoryHit
        {
            public readonly int Score;
            public readonly bool Fragments;

            internal TemporaryMemoryHit(int score, bool fragments)
            {
                Score = score;
                Fragments = fragments;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryTM"/> class.
        /// </summary>
        /// <param name="langShortName">Language of words to be added to the temporary memory.
        /// This is an ISO 639-1 short name, e.g. "en"</param>
        /// <param name="fragments">Set true to add fragments, false to add whole segments.</param>
        /// <param name="iTagStrictness">Strictness settings for inline tags.</param>
        internal TemporaryTM(string langShortName, bool fragments, TMITagStrictness iTagStrictness)
        {
            // The third argument is always false here.
            temporaryTM = new TemporaryMemory(langShortName, fragments, false, iTagStrictness);
        }

        /// <summary>
        /// The finalizer passes false, so it never touches the wrapped memory, which may already be
        /// finalized.
        /// </summary>
        ~TemporaryTM()
        {
            dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        TemporaryMemory temporaryTM;
        bool disposed = false;

        private void dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    temporaryTM.Dispose();
                }
            }
            // Set even on the finalizer path, so a later Dispose does nothing.
            disposed = true;
        }

        public void AddSegment(Segment sourceSegment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            temporaryTM.AddSegment(sourceSegment, contextId, precedingSegment, followingSegment);
        }

        /// <summary>
        /// Only the best score and the fragments flag leave this method; the rest of the engine
        /// result is dropped.
        /// </summary>
        public TemporaryMemoryHit GetBestHit(TMEngineType tmEngineType, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            TemporaryMemoryResult tmResult = temporaryTM.BestHit(tmEngineType, segment, contextId, precedingSegment, followingSegment);
            return new TemporaryMemoryHit(tmResult.BestHitScore, tmResult.Fragments);
        }
    }
}
