namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// String helpers. Written from its callers (044's MultiTermImporter; no part holds it).
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The first of the strings that is neither null nor empty; null when there is none.
        /// </summary>
        public static string FirstNotNullOrEmpty(params string[] values)
        {
            if (values == null)
                return null;

            foreach (string value in values)
            {
                if (!string.IsNullOrEmpty(value))
                    return value;
            }
            return null;
        }
    }
}
