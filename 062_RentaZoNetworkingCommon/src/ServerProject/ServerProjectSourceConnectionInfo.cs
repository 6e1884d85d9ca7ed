using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The content-connector source of a server project: the connection plus how the server polls
    /// it, assigns and returns its documents.
    /// </summary>
    [Serializable]
    public class ServerProjectSourceConnectionInfo : SourceConnectionInfo
    {
        protected bool isActive;
        protected decimal pollingFrequency;
        protected AutoAssignMode autoAssignMode;
        protected short firstAcceptDeadline;
        protected bool autoReturnToTheSource;
        protected bool autoReimportChangedDocs;
        protected bool keepUserAssignmentsAfterReimport;
        protected bool skipTranslationPhase;
        protected bool skipReviewPhase;
        protected bool skipOutOfContextAlso;
        protected string notificationEmailAddress;
        protected Dictionary<ushort, ushort> autoAssignDeadlines = new Dictionary<ushort, ushort>();

        public bool IsActive { get => isActive; set => isActive = value; }
        public decimal PollingFrequency { get => pollingFrequency; set => pollingFrequency = value; }
        public AutoAssignMode AutoAssignMode { get => autoAssignMode; set => autoAssignMode = value; }
        public short FirstAcceptDeadline { get => firstAcceptDeadline; set => firstAcceptDeadline = value; }
        public bool AutoReturnToTheSource { get => autoReturnToTheSource; set => autoReturnToTheSource = value; }
        public bool AutoReimportChangedDocs { get => autoReimportChangedDocs; set => autoReimportChangedDocs = value; }
        public bool KeepUserAssignmentsAfterReimport { get => keepUserAssignmentsAfterReimport; set => keepUserAssignmentsAfterReimport = value; }
        public bool SkipTranslationPhase { get => skipTranslationPhase; set => skipTranslationPhase = value; }
        public bool SkipReviewPhase { get => skipReviewPhase; set => skipReviewPhase = value; }
        public bool SkipOutOfContextAlso { get => skipOutOfContextAlso; set => skipOutOfContextAlso = value; }
        public string NotificationEmailAddress { get => notificationEmailAddress; set => notificationEmailAddress = value; }
        /// <summary>Deadline (hours) per role (1000 translator, 2000/3000 reviewers).</summary>
        public Dictionary<ushort, ushort> AutoAssignmentDeadlines => autoAssignDeadlines;
    }
}
