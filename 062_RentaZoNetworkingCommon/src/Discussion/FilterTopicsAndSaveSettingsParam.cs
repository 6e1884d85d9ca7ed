using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of ListFilteredTopicsAndSaveSettingsToProfile.</summary>
    [Serializable]
    public class FilterTopicsAndSaveSettingsParam
    {
        // Registered with the protobuf model under these names (167).
        public TopicFilter Filter { get; set; }
        public int ProfileDbKey { get; set; }
        public string SelectTopicParam { get; set; }
        public string profileData { get; set; }

    }
}
