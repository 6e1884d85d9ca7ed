using Newtonsoft.Json;

namespace NGTM.Model
{
    /// <summary>
    /// What an editing scope holds and in which order; a null filter means every entry.
    /// </summary>
    public class TMEScope
    {
        [JsonProperty("sortOrder")]
        public TMESortOrder SortOrder { get; private set; }
        [JsonProperty("descending")]
        public bool Descending { get; private set; }
        [JsonProperty("filter")]
        public TMEFilter Filter { get; private set; }
        [JsonProperty("duplicateRemovalOptions")]
        public uint DuplicateRemovalOptions { get; private set; }

        public TMEScope(TMESortOrder sortOrder, bool descending, TMEFilter filter, uint duplicateRemovalOptions)
        {
            SortOrder = sortOrder;
            Descending = descending;
            Filter = filter;
            DuplicateRemovalOptions = duplicateRemovalOptions;
        }
    }
}
