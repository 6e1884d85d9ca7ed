namespace RentaZo.TMEngineWrapper
{
    /// <summary>
    /// A memory opened by the old engine. The NGTM engine addresses memories by name and hands out
    /// no such object (its Open returns null), so it carries only the engine-wide error rating.
    /// </summary>
    public class TranslationMemory
    {
        /// <summary>
        /// The native engine that told critical from recoverable error codes is not part of this
        /// build, so every engine error code counts as critical: nothing goes on after it.
        /// </summary>
        public static bool IsCriticalError(int code)
        {
            return true;
        }
    }
}
