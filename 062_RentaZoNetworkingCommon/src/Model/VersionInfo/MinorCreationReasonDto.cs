/*
 * Lists the reasons a version record can be created as a protobuf-net contract enum. The reasons
 * cover imports, exports, deliveries, handoffs, pre-translation, bilingual and monolingual
 * updates, reverts and machine translation. Many come in Before/After pairs around one operation.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo {
    /// <summary>
    /// Identifies the reason when creating a version.
    /// </summary>
    [ProtoContract]
    public enum MinorCreationReasonDto {
        /// <summary>
        /// Members carry no explicit numbers, so each goes on the wire as its position counted from
        /// zero: Import is 0 and BilingualExport is 1. Inserting or reordering members changes what
        /// stored or received numbers mean.
        /// </summary>
        [ProtoEnum]
        Import,
        [ProtoEnum]
        BilingualExport,
        [ProtoEnum]
        Reimport,
        [ProtoEnum]
        ClonedFromOtherTargetLang,
        [ProtoEnum]
        CreateHandoff,
        [ProtoEnum]
        CreateDelivery,
        [ProtoEnum]
        BeforeReceivingDelivery,
        [ProtoEnum]
        AfterReceivingDelivery,
        [ProtoEnum]
        BeforeBilingualUpdate,
        [ProtoEnum]
        AfterBilingualUpdate,
        [ProtoEnum]
        Snapshot,
        [ProtoEnum]
        Export,
        [ProtoEnum]
        EnterProject,
        [ProtoEnum]
        Synchro,
        [ProtoEnum]
        BeforePreTranslate,
        [ProtoEnum]
        AfterPreTranslate,
        [ProtoEnum]
        Delivered,
        [ProtoEnum]
        Returned,
        [ProtoEnum]
        WorkflowStatusChanged,
        [ProtoEnum]
        FinalizeBeforeReimport,
        [ProtoEnum]
        LaunchProject,
        [ProtoEnum]
        MachineTranslationInitiated,
        [ProtoEnum]
        MachineTranslationResultsFetched,
        /// <summary>
        /// UnknownReason has the value 23, not zero, so a default value of this enum reads as
        /// Import.
        /// </summary>
        [ProtoEnum]
        UnknownReason,
        [ProtoEnum]
        BeforeVersionRevert,
        [ProtoEnum]
        VersionReverted,
        [ProtoEnum]
        BeforeUpdateFromHandoff,
        [ProtoEnum]
        AfterUpdateFromHandoff,
        [ProtoEnum]
        BeforeMonolingualUpdate,
        [ProtoEnum]
        AfterMonolingualUpdate,
    }

}
