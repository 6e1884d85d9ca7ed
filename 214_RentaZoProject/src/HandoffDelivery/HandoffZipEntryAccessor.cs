/*
 * Lists a zip's entries ordered by extension, so documents come before TMs, termbases, their
 * metadata and resources.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.HandoffDelivery
{
    public class HandoffZipEntryAccessor
    {
        private readonly ZipFile zipFile;

        private static readonly List<string> ExtensionOrder = new List<string> { ".mqxlz", ".tmx", ".csv", ".tmi", ".tbi", ".rdi", ".mqres" };

        public HandoffZipEntryAccessor(ZipFile zipFile)
        {
            this.zipFile = zipFile;
        }

        public IEnumerable<ZipEntry> GetEntries()
        {
            var entries = new List<ZipEntry>();
            foreach (ZipEntry entry in zipFile)
            {
                entries.Add(entry);
            }
            // Unlisted extensions get IndexOf -1 and so sort first. OrderBy is stable, so entries
            // with the same extension keep their zip order.
            return entries.OrderBy(entry => ExtensionOrder.IndexOf(System.IO.Path.GetExtension(entry.Name).ToLower(System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
