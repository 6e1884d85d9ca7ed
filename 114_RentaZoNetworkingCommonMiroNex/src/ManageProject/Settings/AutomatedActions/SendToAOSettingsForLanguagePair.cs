/*
 * Options for one source and target language pair: whether it is enabled, which segment groups to
 * send, the pre-translation match rate, an optional domain combination and project, a job timeout,
 * and optional before and after snapshots with comments. The constructor sets every value once, in
 * property order.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class SendToAOSettingsForLanguagePair
    {
        [DataMember]
        public string SourceLanguage { get; private set; }
        [DataMember]
        public string TargetLanguage { get; private set; }
        [DataMember]
        public bool IsEnabled { get; private set; }
        [DataMember]
        public bool SendEditedSegments { get; private set; }
        [DataMember]
        public bool SendNotStartedOrFragAssSegments { get; private set; }
        [DataMember]
        public bool SendPreTranslatedSegments { get; private set; }
        /// <summary>
        /// Held as a byte, so the value is limited to 0 through 255; no narrower range is checked
        /// here.
        /// </summary>
        [DataMember]
        public byte PreTransMatchRate { get; private set; }
        [DataMember]
        public long? DomainCombinationCode { get; private set; }
        [DataMember]
        public string DomainCombinationName { get; private set; }
        /// <summary>
        /// This is a nullable int, unlike the Guid ProjectId used by the resource requests, so the
        /// two cannot be passed in place of each other.
        /// </summary>
        [DataMember]
        public int? ProjectId { get; private set; }
        /// <summary>
        /// No unit or lower bound is applied here; zero and negative values are stored as given.
        /// </summary>
        [DataMember]
        public int JobTimeout { get; private set; }
        [DataMember]
        public bool CreateBeforeSnapshot { get; private set; }
        /// <summary>
        /// The snapshot comments are stored even when the matching snapshot flag is false; nothing
        /// here links the two.
        /// </summary>
        [DataMember]
        public string BeforeSnapshotComment { get; private set; }
        [DataMember]
        public bool CreateAfterSnapshot { get; private set; }
        [DataMember]
        public string AfterSnapshotComment { get; private set; }

        public SendToAOSettingsForLanguagePair(string sourceLanguage, string targetLanguage, bool isEnabled, bool sendEditedSegments,
            bool sendNotStartedOrFragAssSegments, bool sendPreTranslatedSegments, byte preTransMatchRate, long? domainCombinationCode,
            string domainCombinationName, int? projectId, int jobTimeout, bool createBeforeSnapshot, string beforeSnapshotComment,
            bool createAfterSnapshot, string afterSnapshotComment)
        {
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
            IsEnabled = isEnabled;
            SendEditedSegments = sendEditedSegments;
            SendNotStartedOrFragAssSegments = sendNotStartedOrFragAssSegments;
            SendPreTranslatedSegments = sendPreTranslatedSegments;
            PreTransMatchRate = preTransMatchRate;
            DomainCombinationCode = domainCombinationCode;
            DomainCombinationName = domainCombinationName;
            ProjectId = projectId;
            JobTimeout = jobTimeout;
            CreateBeforeSnapshot = createBeforeSnapshot;
            BeforeSnapshotComment = beforeSnapshotComment;
            CreateAfterSnapshot = createAfterSnapshot;
            AfterSnapshotComment = afterSnapshotComment;
        }
    }
}
