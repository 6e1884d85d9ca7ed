/*
 * Holds a license key, the set of selected memory IDs and one UpdateMemory id. When nothing is
 * selected, the selection methods keep Memories as null rather than an empty array, so null means
 * none.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.FenneVia.Core
{
    public sealed class ProjectSettings
    {
        public readonly string LicenseKey;

        public long[] Memories { get; set; }

        public long UpdateMemory { get; set; }

        public ProjectSettings(string licenseKey = null)
        {
            LicenseKey = licenseKey;
            Memories = null;
            UpdateMemory = 0;
        }

        public void UpdateSelectedMemories(List<long> memories)
        {
            // Null or empty input clears the selection.
            if (memories == null || memories.Count == 0)
            {
                Memories = null;
                return;
            }

            Memories = memories.ToArray();
        }

        public bool IsSelected(long memory)
        {
            if (Memories == null)
            {
                return false;
            }

            return Memories.Contains(memory);
        }

        public void Select(long memory)
        {
            // No duplicate check: selecting 5 twice gives {5, 5}, and one Deselect(5) removes
            // both.
            var newMemories = new long[] { memory };
            if (Memories == null)
            {
                Memories = newMemories;
            }
            else
            {
                Memories = Memories.Concat(newMemories).ToArray();
            }
        }

        public void Deselect(long memory)
        {
            if (Memories != null)
            {
                Memories = Memories.Where(id => id != memory).ToArray();
                // An emptied selection is reset to null to keep the null-means-none rule.
                if (Memories.Length == 0)
                {
                    Memories = null;
                }
            }
        }

        public override string ToString()
        {
            // Only the last four characters of the license key are shown, after "License=*".
            return "UpdateMemory=" + UpdateMemory + ", Memories=" + (Memories == null
                       ? "none"
                       : string.Join(", ", Memories)) + ", License=*"
                   + (LicenseKey == null ? "none" : LicenseKey.Substring(LicenseKey.Length - 4));
        }
    }
}
