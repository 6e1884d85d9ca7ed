using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.WCFCommunication;
using RentaZo.MTInterfaces;
using RentaZo.Networking.Common.CMSGateway.Events;
using RentaZo.Networking.Common.HeavyResources.TermBases;
using RentaZo.Networking.Common.TranslationMemory;
using System.ServiceModel;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// Byte codes for the kind of item an event relates to. The values are written out explicitly,
    /// so changing one changes what stored or transmitted codes mean.
    /// </summary>
    public static class CGRelatedItemTypes
    {
        public const byte Connection = 0;
        public const byte Workflow = 1;
        public const byte Order = 2;
        public const byte Job = 3;
    }

    /// <summary>
    /// Byte codes for event kinds. Codes 0 to 3 cover completion and delivery; codes 4 to 9 cover
    /// intake and project creation. Add new codes after 9 and do not reuse existing ones.
    /// </summary>
    public static class CGEventTypes
    {
        public const byte JobsBecameCompleted = 0;
        public const byte JobsReadyForDelivery = 1;
        public const byte JobDelivered = 2;
        public const byte DeliveryFailed = 3;

        public const byte OrderReceived = 4;
        public const byte NewJobsWaiting = 5;
        public const byte ProjectCreated = 6;
        public const byte ContentImported = 7;
        public const byte ProjectCreationFailed = 8;
        public const byte ContentImportFailed = 9;
    }

    /// <summary>
    /// Severity codes, ordered so that a higher value means a more serious event.
    /// </summary>
    public static class CGEventSeverities
    {
        public const byte Info = 0;
        public const byte Warning = 1;
        public const byte Error = 2;
    }

    /// <summary>
    /// Implicit values follow declaration order, starting at New = 0; reordering changes the
    /// meaning of any stored number.
    /// </summary>
    public enum CGTranslationJobStatus
    {
        New,
        ImportFailed,
        InProgress,
        Completed,
        InDelivery,
        ExportFailed,
        DeliveryFailed,
        Delivered,
        Cancelled
    }

    public enum CGConnectorOriginType
    {
        BuiltIn,
        ThirdParty
    }

    public enum CGConnectorLicenseType
    {
        Licensed,
        NotLicensed,
        /// <summary>
        /// Written from its caller (120's CGActivationChecker, where a MemoWeb connector needs no server licence check).
        /// A value of its own that nothing sets or grants yet, so every connector still goes through the check.
        /// </summary>
        MemoWeb
    }
}
