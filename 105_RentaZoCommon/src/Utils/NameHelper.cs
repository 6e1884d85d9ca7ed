using System.Globalization;

namespace RentaZo.Common.Utils
{
    /// <summary>
    /// Unique document names among the names a project already holds. Written from its callers (the server
    /// project's document import controllers, 120's and 237's); numbered as the local project numbers its
    /// documents (ProjectDocument.UniqueDocumentName): "Intro", then "Intro1", "Intro2".
    /// </summary>
    public static class NameHelper
    {
        /// <summary>
        /// The original name when no existing name equals it (case-insensitively, in the invariant
        /// culture), else the original name with the first free running number appended.
        /// </summary>
        public static string GetUniqueName(string originalName, string[] existingNames)
        {
            string candidate = originalName;
            int number = 1;
            while (contains(existingNames, candidate))
            {
                candidate = originalName + number.ToString(CultureInfo.InvariantCulture);
                number++;
            }
            return candidate;
        }

        private static bool contains(string[] names, string name)
        {
            string lower = name.ToLower(CultureInfo.InvariantCulture);
            foreach (string n in names)
            {
                if (n != null && n.ToLower(CultureInfo.InvariantCulture) == lower)
                    return true;
            }
            return false;
        }
    }
}
