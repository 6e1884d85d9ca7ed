/*
 * Events at which an automated action can run, from project creation through per-document delivery
 * to whole-project completion. Values run without gaps from 0 to 29, and Unknown at 0 is what an
 * unset field holds. Members are serialized by name, so renaming one breaks callers sharing this
 * contract, and renumbering breaks any stored integer.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum AutomatedActionTrigger
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        ProjectCreation = 1,
        /// <summary>
        /// Values 2 to 5 split both import and reimport into a before and an after moment, giving
        /// four separate triggers.
        /// </summary>
        [EnumMember]
        BeforeDocumentImport = 2,
        [EnumMember]
        BeforeDocumentReimport = 3,
        [EnumMember]
        AfterDocumentImport = 4,
        [EnumMember]
        AfterDocumentReimport = 5,
        [EnumMember]
        ProjectWrapUp = 6,
        [EnumMember]
        FirstAcceptSucceeded = 7,
        [EnumMember]
        FirstAcceptFailed = 8,
        [EnumMember]
        ProjectLaunched = 9,
        [EnumMember]
        WorkStartedOnDocument = 10,
        [EnumMember]
        AOTranslationReceived = 11,
        [EnumMember]
        AOTranslationFailed = 12,
        /// <summary>
        /// Document delivery triggers 13 to 16 have all-documents counterparts at 18 to 21, in the
        /// same TR, R1, R2, completed order.
        /// </summary>
        [EnumMember]
        DocumentTRDelivered = 13,
        [EnumMember]
        DocumentR1Delivered = 14,
        [EnumMember]
        DocumentR2Delivered = 15,
        [EnumMember]
        DocumentCompleted = 16,
        [EnumMember]
        DocumentRemoved = 17,
        [EnumMember]
        AllDocumentsTRDelivered = 18,
        [EnumMember]
        AllDocumentsR1Delivered = 19,
        [EnumMember]
        AllDocumentsR2Delivered = 20,
        [EnumMember]
        AllDocumentsCompleted = 21,
        [EnumMember]
        AllDocumentsForLanguageCompleted = 22,
        [EnumMember]
        UserDeliveredAllDocuments = 23,
        [EnumMember]
        CompletedDocumentRemoved = 24,
        [EnumMember]
        DocumentCompletedInAllLangs = 25,
        [EnumMember]
        UserDeliveredAllDocumentsAsTranslator = 26,
        [EnumMember]
        UserDeliveredAllDocumentsAsTranslatorForLanguage = 27,
        [EnumMember]
        AfterBilingualUpdate = 28,
        [EnumMember]
        CPProjectDelivered = 29
    }
}
