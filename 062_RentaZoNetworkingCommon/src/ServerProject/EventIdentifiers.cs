/*
 * Defines the numeric event ids stored on event log entries and turns each into a localized
 * message through the shared resource manager. The ids run from 0 to 16 with no gaps.
 * GetLocalizedErrorMessage switches on the same constants, so each id has its own resource key.
 * Any other number gives an empty string rather than an exception.
 */
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    public static class EventIdentifiers
    {
        /// <summary>
        /// Zero is also the event id that ToEventLogEntry writes for import-problem entries, which
        /// carry no id of their own.
        /// </summary>
        public const int UnexpectedError = 0;
        /// <summary>
        /// Ids 1 through 16 each pair an automated action with the condition that stopped it. A new
        /// id needs the next free number and a matching case in GetLocalizedErrorMessage, or its
        /// lookup returns an empty string.
        /// </summary>
        public const int AutomatedAction_CalculateReviewerEditDistance_DocNotVersioned = 1;
        public const int AutomatedAction_CalculateReviewerEditDistance_DocNotDelivered = 2;
        public const int AutomatedAction_ConfirmAndUpdate_NoMasterTM = 3;
        public const int AutomatedAction_CreateSnapshot_DocNotVersioned = 4;
        public const int AutomatedAction_DeleteWorkingTMs_PrimaryTMsIsMaster = 5;
        public const int AutomatedAction_LaunchProject_ProjectIsAlreadyDistributed = 6;
        public const int AutomatedAction_PutUpForFirstAccept_LessThanTwoUsers = 7;
        public const int AutomatedAction_ReturnToSource_ProjectIsNotSourceConnected = 8;
        public const int AutomatedAction_XTranslate_DocsWithoutPrevMajorVersion = 9;
        public const int AutomatedAction_SendToAO_NoSettingsForLanguage = 10;
        public const int AutomatedAction_AutoAssign_NoSuitableTranslator = 11;
        public const int AutomatedAction_AutoAssign_NoSuitableReviewer1 = 12;
        public const int AutomatedAction_AutoAssign_NoSuitableReviewer2 = 13;
        public const int AutomatedAction_ChangeWorkflowStatus_DocsSliced = 14;
        public const int AutomatedAction_ChangeWorkflowStatus_DocsAssignedToSubvendor = 15;
        public const int AutomatedAction_CustomMinorNotExisting = 16;

        /// <summary>
        /// Fetches the text from RentaZoResourceManager.Instance on every call; nothing is cached
        /// here.
        /// </summary>
        public static string GetLocalizedErrorMessage(int eventId)
        {
            switch (eventId)
            {
                // The case labels are the constants above, and EventLogAdapters writes these
                // numbers into serialized alert details as ProblemId. Changing a constant's value
                // therefore changes which message an already stored id resolves to.
                case UnexpectedError:
                    // UnexpectedError reads its key from the Alerts section, while every other id
                    // reads from AutomatedAction.BusinessError.
                    return RentaZoResourceManager.Instance.GetString("Alerts.UnexpectedError");
                case AutomatedAction_CalculateReviewerEditDistance_DocNotVersioned:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.CalculateReviewerEditDistance_DocNotVersioned");
                case AutomatedAction_CalculateReviewerEditDistance_DocNotDelivered:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.CalculateReviewerEditDistance_DocNotDelivered");
                case AutomatedAction_ConfirmAndUpdate_NoMasterTM:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ConfirmAndUpdate_NoMasterTM");
                case AutomatedAction_CreateSnapshot_DocNotVersioned:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.CreateSnapshot_DocNotVersioned");
                case AutomatedAction_DeleteWorkingTMs_PrimaryTMsIsMaster:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.DeleteWorkingTMs_PrimaryTMsIsMaster");
                case AutomatedAction_LaunchProject_ProjectIsAlreadyDistributed:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.LaunchProject_ProjectIsAlreadyDistributed");
                case AutomatedAction_PutUpForFirstAccept_LessThanTwoUsers:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.PutUpForFirstAccept_LessThanTwoUsers");
                case AutomatedAction_ReturnToSource_ProjectIsNotSourceConnected:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ReturnToSource_ProjectIsNotSourceConnected");
                case AutomatedAction_XTranslate_DocsWithoutPrevMajorVersion:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.XTranslate_DocsWithoutPrevMajorVersion");
                case AutomatedAction_SendToAO_NoSettingsForLanguage:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.SendToAO_NoSettingsForLanguage");
                case AutomatedAction_AutoAssign_NoSuitableTranslator:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableTranslator");
                case AutomatedAction_AutoAssign_NoSuitableReviewer1:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableReviewer1");
                case AutomatedAction_AutoAssign_NoSuitableReviewer2:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableReviewer2");
                case AutomatedAction_ChangeWorkflowStatus_DocsSliced:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ChangeWorkflowStatus_DocsSliced");
                case AutomatedAction_ChangeWorkflowStatus_DocsAssignedToSubvendor:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ChangeWorkflowStatus_DocsAssignedToSubvendor");
                case AutomatedAction_CustomMinorNotExisting:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.CustomMinorNotExisiting");

                // Reached for any id outside 0 to 16, including negative numbers, so a blank
                // message means the id has no entry here.
                default:
                    return string.Empty;
            }
        }
    }
}
