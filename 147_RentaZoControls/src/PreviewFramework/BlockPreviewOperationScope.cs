using System;

namespace RentaZo.Controls.PreviewFramework {
    /// <summary>
    /// Helper class.
    ///
    /// Creates a scope on the calling thread where calls to PreviewDispatcher.UpdateSegmentRange() and PreviewDispatcher.UpdateHighlight() are blocked on the calling thread.
    /// </summary>
    public class BlockPreviewOperationScope : IDisposable {
        /// <summary>
        /// Gets a thread static member that is used between the constructor and Dispose().
        /// </summary>
        [ThreadStatic]
        public static Scope Current;

        /// <summary>
        /// Creates an instance and initializes Current on the calling thread.
        /// </summary>
        public BlockPreviewOperationScope() {
            // Marks this thread as inside a preview-originated change so the dispatcher ignores
            // echoed update calls. Scopes do not nest: disposing an inner one clears Current for
            // the outer one too.
            Current = new Scope();
        }

        /// <summary>
        /// Clears the thread static Current member.
        /// </summary>
        public void Dispose() {
            // Only clears the calling thread's value, so Dispose must run on the thread that
            // created the scope.
            Current = null;
        }

        public class Scope {}
    }
}
