namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Discussion
{
    /// <summary>
    /// Update Topic information.
    /// </summary>
    /// <param name="topicGuid">The Topic GUID.</param>
    /// <param name="updateInfo">Topic properties to be updated.</param>
    public record UpdateTopic_REQUEST(System.Guid topicGuid, RentaZo.Networking.Common.Discussion.TopicUpdateInfo updateInfo)
    {
        /// <summary>
        /// Parameterless constructor lets serializers create the record empty; topicGuid is then
        /// Guid.Empty and updateInfo is null until fields are set.
        /// </summary>
        public UpdateTopic_REQUEST() : this(default, null) { }
    }
}
