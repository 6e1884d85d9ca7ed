/*
 * Supplies shared display assets for a translation list: status images and localized tooltips kept
 * in static dictionaries, frozen color brushes, per-stage progress counts and deadline coloring.
 * Each Load method fills its dictionaries only when they are still null, so a caller must call the
 * matching Load method before reading a dictionary, and later calls leave the existing entries
 * alone. The deadline methods use the brush getters: they compare a UTC deadline with the current
 * UTC time to choose an overdue, approaching or neutral brush, and they build a new ToolTip on
 * each call. The progress method reads the user's calculation mode to count segments, words or
 * characters.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RentaZo.Project
{
    /// <summary>
    /// All members are static, so the dictionaries and brushes belong to the whole process and
    /// every caller of this helper shares them. Once set, nothing in this class clears or rebuilds
    /// them.
    /// </summary>
    internal static class TranslationsTabViewModelHelper
    {
        // static image dictionaries to prevent flickering
        public static Dictionary<ushort, BitmapImage> DocumentStatusImages;
        /// <summary>
        /// Keyed by WorkflowStatuses values cast to ushort and filled by
        /// LoadWorkflowStatusImagesAndTooltips. A status value that the loader never adds has no
        /// entry.
        /// </summary>
        public static Dictionary<ushort, BitmapImage> WorkflowStatusImages;
        /// <summary>
        /// Keyed by the AssignmentStatus_ string constants below rather than by an enum, so a
        /// lookup must pass one of those exact strings. The default string comparer is
        /// case-sensitive.
        /// </summary>
        public static Dictionary<string, BitmapImage> AssignmentStatusImages;
        /// <summary>
        /// Keyed by DocHandoffStatus values cast to byte. The cast keeps only the low eight bits,
        /// so an enum value above 255 would share a key with a smaller one.
        /// </summary>
        public static Dictionary<byte, BitmapImage> HandoffStatusImages;
        /// <summary>
        /// Keyed by the Comments_ string constants below, whose values also match the image file
        /// names in LoadCommentImagesAndToolitps.
        /// </summary>
        public static Dictionary<string, BitmapImage> CommentImages;

        // nobody directly uses these, but we keep these for performance
        public static Dictionary<ushort, string> DocumentStatusTooltips;
        public static Dictionary<ushort, string> WorkflowStatusTooltips;
        public static Dictionary<string, string> AssignmentStatusTooltips;
        public static Dictionary<byte, string> HandoffStatusTooltips;
        public static Dictionary<string, string> CommentTooltips;
        /// <summary>
        /// The role tooltips have no matching image dictionary. UserRoleTooltips holds four roles,
        /// ProjectManager among them, while HandoffRoleTooltips holds only Translator, Reviewer1
        /// and Reviewer2.
        /// </summary>
        public static Dictionary<ushort, string> UserRoleTooltips;
        public static Dictionary<ushort, string> HandoffRoleTooltips;

        // additional document states
        public const ushort TranslationStatus_FirstAcceptInProgress = 1000;

        // assignment statuses
        public const string AssignmentStatus_NotAssigned = "not_assigned";
        /// <summary>
        /// Each of these strings is a key in both AssignmentStatusImages and
        /// AssignmentStatusTooltips. Changing a value changes the key that every lookup must use.
        /// </summary>
        public const string AssignmentStatus_SingleUser = "single_user_assignment";
        public const string AssignmentStatus_GroupSourcing = "group_sourcing";
        public const string AssignmentStatus_Subvendor = "subvendor_assignment";
        public const string AssignmentStatus_FirstAcceptFailed = "first_accept_failed";
        public const string AssignmentStatus_FirstAcceptExpired = "first_accept_expired";
        public const string AssignmentStatus_FirstAcceptInProgress = "first_accept_in_progress";

        // comment statuses
        public const string Comments_HasCommentsHasTopics = "HasCommentsHasTopics";
        /// <summary>
        /// The four constants cover each combination of having comments and having topics. They key
        /// both CommentImages and CommentTooltips.
        /// </summary>
        public const string Comments_NoCommentsHasTopics = "NoCommentsHasTopics";
        public const string Comments_HasCommentsNoTopics = "HasCommentsNoTopics";
        public const string Comments_NoCommentsNoTopics = "NoCommentsNoTopics";

        #region brushes

        /// <summary>
        /// Each brush starts as null and is built on first read by its property getter in the brush
        /// getters region. The deadline methods here read brushes only through those getters, never
        /// through these fields.
        /// </summary>
        private static SolidColorBrush colorNone = null;
        private static SolidColorBrush colorPending = null;
        private static SolidColorBrush colorNotStarted = null;
        private static SolidColorBrush colorInProgress = null;
        private static SolidColorBrush colorReady = null;
        private static SolidColorBrush colorDeadlineApproaching = null;
        private static SolidColorBrush colorOverdue = null;

        #endregion

        #region static image & tooltip keepers

        /// <summary>
        /// Builds each of the two dictionaries only if it is still null, so a repeat call never
        /// reaches Dictionary.Add's duplicate-key exception. Three keys come from TranslationStatus
        /// and one from the local constant 1000. That constant must differ from the three cast
        /// values, or Add throws while the dictionary is being built.
        /// </summary>
        public static void LoadDocumentStatusImagesAndTooltips()
        {
            // The images are loaded through ImageProviderProxy.LoadAndFreezeBitmapImage from pack
            // URIs in the RentaZo.Controls assembly. A missing resource surfaces while loading.
            if (DocumentStatusImages == null)
            {
                DocumentStatusImages = new Dictionary<ushort, BitmapImage>();
                DocumentStatusImages.Add((ushort)TranslationStatus.TranslationInProgress, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/TRStatus_Translation.png"));
                DocumentStatusImages.Add((ushort)TranslationStatus.TranslationFinished, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/TRStatus_Confirmed.png"));
                DocumentStatusImages.Add((ushort)TranslationStatus.ProofreadingFinished, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/TRStatus_Proofread.png"));
                // This is the same image resource that LoadAssignmentStatusImagesAndTooltips uses
                // for the first-accept assignment state. It is loaded here a second time into a
                // separate entry.
                DocumentStatusImages.Add((ushort)TranslationStatus_FirstAcceptInProgress, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/AssStatus_FirstAcceptInProgress.png"));
            }
            // The tooltip dictionary is checked apart from the image dictionary, so when only one
            // of them is null, only that one is built.
            if (DocumentStatusTooltips == null)
            {
                DocumentStatusTooltips = new Dictionary<ushort, string>();
                // The tooltip keys are resource names resolved through RentaZoResourceManager.
                // The tooltip text is read once when the dictionary is built and then stays as
                // first loaded.
                DocumentStatusTooltips.Add((ushort)TranslationStatus.TranslationInProgress, RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.TranslationInProgress.Tooltip"));
                DocumentStatusTooltips.Add((ushort)TranslationStatus.TranslationFinished, RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.TranslationFinished.Tooltip"));
                DocumentStatusTooltips.Add((ushort)TranslationStatus.ProofreadingFinished, RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.ProofreadingFinished.Tooltip"));
                DocumentStatusTooltips.Add((ushort)TranslationStatus_FirstAcceptInProgress, RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.FirstAcceptInProgress.Tooltip"));
            }
        }

        /// <summary>
        /// Adds eight entries, from Unknown through Completed, with the same separate null guards
        /// as the document status loader. Each image key has a tooltip entry with the same
        /// WorkflowStatuses value.
        /// </summary>
        public static void LoadWorkflowStatusImagesAndTooltips()
        {
            if (WorkflowStatusImages == null)
            {
                WorkflowStatusImages = new Dictionary<ushort, BitmapImage>();
                WorkflowStatusImages.Add((ushort)WorkflowStatuses.Unknown, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/WFStatus_Unknown.png"));
                WorkflowStatusImages.Add((ushort)WorkflowStatuses.TrNotStarted, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/WFStatus_TRNotStarted.png"));
                WorkflowStatusImages.Add((ushort)WorkflowStatuses.TrInProgress, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/WFStatus_TRInProgress.png"));
                WorkflowStatusImages.Add((ushort)WorkflowStatuses.R1NotStarted, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/WFStatus_R1NotStarted.png"));
                WorkflowStatusImages.Add((ushort)WorkflowStatuses.R1InProgress, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/WFStatus_R1InProgress.png"));
                WorkflowStatusImages.Add((ushort)WorkflowStatuses.R2NotStarted, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/WFStatus_R2NotStarted.png"));
                WorkflowStatusImages.Add((ushort)WorkflowStatuses.R2InProgress, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/WFStatus_R2InProgress.png"));
                WorkflowStatusImages.Add((ushort)WorkflowStatuses.Completed, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/WFStatus_Completed.png"));
            }
            if (WorkflowStatusTooltips == null)
            {
                WorkflowStatusTooltips = new Dictionary<ushort, string>();
                WorkflowStatusTooltips.Add((ushort)WorkflowStatuses.Unknown, RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Unknown.Tooltip"));
                WorkflowStatusTooltips.Add((ushort)WorkflowStatuses.TrNotStarted, RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.TRNotStarted.Tooltip"));
                WorkflowStatusTooltips.Add((ushort)WorkflowStatuses.TrInProgress, RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.TRInProgress.Tooltip"));
                WorkflowStatusTooltips.Add((ushort)WorkflowStatuses.R1NotStarted, RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R1NotStarted.Tooltip"));
                WorkflowStatusTooltips.Add((ushort)WorkflowStatuses.R1InProgress, RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R1InProgress.Tooltip"));
                WorkflowStatusTooltips.Add((ushort)WorkflowStatuses.R2NotStarted, RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R2NotStarted.Tooltip"));
                WorkflowStatusTooltips.Add((ushort)WorkflowStatuses.R2InProgress, RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R2InProgress.Tooltip"));
                WorkflowStatusTooltips.Add((ushort)WorkflowStatuses.Completed, RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Completed.Tooltip"));
            }
        }

        /// <summary>
        /// Adds seven string-keyed entries, one for each AssignmentStatus_ constant. Images and
        /// tooltips are again guarded separately.
        /// </summary>
        public static void LoadAssignmentStatusImagesAndTooltips()
        {
            if (AssignmentStatusImages == null)
            {
                AssignmentStatusImages = new Dictionary<string, BitmapImage>();
                AssignmentStatusImages.Add(AssignmentStatus_NotAssigned, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/AssStatus_NotAssigned.png"));
                AssignmentStatusImages.Add(AssignmentStatus_SingleUser, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/AssStatus_SingleUser.png"));
                // GroupSourcing and Subvendor both show the MultipleUser image, each from its own
                // load call. Their tooltips still differ because they use different resource keys.
                AssignmentStatusImages.Add(AssignmentStatus_GroupSourcing, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/AssStatus_MultipleUser.png"));
                AssignmentStatusImages.Add(AssignmentStatus_Subvendor, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/AssStatus_MultipleUser.png"));
                AssignmentStatusImages.Add(AssignmentStatus_FirstAcceptFailed, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/AssStatus_FirstAcceptFailed.png"));
                AssignmentStatusImages.Add(AssignmentStatus_FirstAcceptExpired, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/AssStatus_FirstAcceptExpired.png"));
                AssignmentStatusImages.Add(AssignmentStatus_FirstAcceptInProgress, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/AssStatus_FirstAcceptInProgress.png"));
            }
            if (AssignmentStatusTooltips == null)
            {
                AssignmentStatusTooltips = new Dictionary<string, string>();
                AssignmentStatusTooltips.Add(AssignmentStatus_NotAssigned, RentaZoResourceManager.Instance.GetTrickyString("AssignmentStatus.NotAssigned.Tooltip"));
                AssignmentStatusTooltips.Add(AssignmentStatus_SingleUser, RentaZoResourceManager.Instance.GetTrickyString("AssignmentStatus.SingleUserAssignment.Tooltip"));
                AssignmentStatusTooltips.Add(AssignmentStatus_GroupSourcing, RentaZoResourceManager.Instance.GetTrickyString("AssignmentStatus.GroupSourcing.Tooltip"));
                AssignmentStatusTooltips.Add(AssignmentStatus_Subvendor, RentaZoResourceManager.Instance.GetTrickyString("AssignmentStatus.SubvendorAssignment.Tooltip"));
                AssignmentStatusTooltips.Add(AssignmentStatus_FirstAcceptFailed, RentaZoResourceManager.Instance.GetTrickyString("AssignmentStatus.FirstAcceptFailed.Tooltip"));
                AssignmentStatusTooltips.Add(AssignmentStatus_FirstAcceptExpired, RentaZoResourceManager.Instance.GetTrickyString("AssignmentStatus.FirstAcceptExpired.Tooltip"));
                AssignmentStatusTooltips.Add(AssignmentStatus_FirstAcceptInProgress, RentaZoResourceManager.Instance.GetTrickyString("AssignmentStatus.FirstAcceptInProgress.Tooltip"));
            }
        }

        /// <summary>
        /// Adds five handoff states to both dictionaries under the same byte keys, so any status
        /// that has an image also has a tooltip.
        /// </summary>
        public static void LoadHandoffStatusImagesAndTooltips()
        {
            if (HandoffStatusImages == null)
            {
                HandoffStatusImages = new Dictionary<byte, BitmapImage>();
                HandoffStatusImages.Add((byte)DocHandoffStatus.NotApplicable, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/HOStatus_NotApplicable.png"));
                HandoffStatusImages.Add((byte)DocHandoffStatus.HandoffNeeded, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/HOStatus_HandoffNeeded.png"));
                HandoffStatusImages.Add((byte)DocHandoffStatus.HandedOff, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/HOStatus_HandedOff.png"));
                HandoffStatusImages.Add((byte)DocHandoffStatus.PartiallyDelivered, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/HOStatus_PartiallyDelivered.png"));
                HandoffStatusImages.Add((byte)DocHandoffStatus.Delivered, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/HOStatus_Delivered.png"));
            }
            if (HandoffStatusTooltips == null)
            {
                HandoffStatusTooltips = new Dictionary<byte, string>();
                HandoffStatusTooltips.Add((byte)DocHandoffStatus.NotApplicable, RentaZoResourceManager.Instance.GetTrickyString("HandoffStatus.NotApplicable.Tooltip"));
                HandoffStatusTooltips.Add((byte)DocHandoffStatus.HandoffNeeded, RentaZoResourceManager.Instance.GetTrickyString("HandoffStatus.HandoffNeeded.Tooltip"));
                HandoffStatusTooltips.Add((byte)DocHandoffStatus.HandedOff, RentaZoResourceManager.Instance.GetTrickyString("HandoffStatus.HandedOff.Tooltip"));
                HandoffStatusTooltips.Add((byte)DocHandoffStatus.PartiallyDelivered, RentaZoResourceManager.Instance.GetTrickyString("HandoffStatus.PartiallyDelivered.Tooltip"));
                HandoffStatusTooltips.Add((byte)DocHandoffStatus.Delivered, RentaZoResourceManager.Instance.GetTrickyString("HandoffStatus.Delivered.Tooltip"));
            }
        }

        /// <summary>
        /// Adds the four comment states. The images are keyed by the Comments_ constants and loaded
        /// from files named after those constant values.
        /// </summary>
        public static void LoadCommentImagesAndToolitps()
        {
            if (CommentImages == null)
            {
                CommentImages = new Dictionary<string, BitmapImage>();
                CommentImages.Add(Comments_HasCommentsHasTopics, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/Comments_HasCommentsHasTopics.png"));
                CommentImages.Add(Comments_NoCommentsHasTopics, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/Comments_NoCommentsHasTopics.png"));
                CommentImages.Add(Comments_HasCommentsNoTopics, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/Comments_HasCommentsNoTopics.png"));
                CommentImages.Add(Comments_NoCommentsNoTopics, ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/Comments_NoCommentsNoTopics.png"));

                // Runs only in the call that has just built CommentImages. It calls Freeze on
                // every image stored in the dictionary.
                foreach (BitmapImage picture in CommentImages.Values)
                {
                    picture.Freeze();
                }
            }
            // Each of the four tooltip resource keys is passed to GetTrickyString exactly as
            // written here.
            if (CommentTooltips == null)
            {
                CommentTooltips = new Dictionary<string, string>();
                CommentTooltips.Add(Comments_HasCommentsHasTopics, RentaZoResourceManager.Instance.GetTrickyString("Comments.HasCommentsHasTopics.Tooltip"));
                CommentTooltips.Add(Comments_NoCommentsHasTopics, RentaZoResourceManager.Instance.GetTrickyString("Comments.NoCommentsHasTopics.Tooltip"));
                CommentTooltips.Add(Comments_HasCommentsNoTopics, RentaZoResourceManager.Instance.GetTrickyString("Comments.HasCommentsNoTopics.Tooltip"));
                CommentTooltips.Add(Comments_NoCommentsNoTopics, RentaZoResourceManager.Instance.GetTrickyString("Comments.NoCommentsNotTopics.Tooltip"));
            }
        }

        /// <summary>
        /// Adds four roles, ProjectManager among them. It is the only role dictionary here that
        /// contains ProjectManager.
        /// </summary>
        public static void LoadUserRoleTooltips()
        {
            if (UserRoleTooltips == null)
            {
                UserRoleTooltips = new Dictionary<ushort, string>();
                UserRoleTooltips.Add((ushort)DocumentAssignmentRoles.Translator, RentaZoResourceManager.Instance.GetTrickyString("UserRole.Translator.Tooltip"));
                UserRoleTooltips.Add((ushort)DocumentAssignmentRoles.Reviewer1, RentaZoResourceManager.Instance.GetTrickyString("UserRole.Reviewer1.Tooltip"));
                UserRoleTooltips.Add((ushort)DocumentAssignmentRoles.Reviewer2, RentaZoResourceManager.Instance.GetTrickyString("UserRole.Reviewer2.Tooltip"));
                UserRoleTooltips.Add((ushort)DocumentAssignmentRoles.ProjectManager, RentaZoResourceManager.Instance.GetTrickyString("UserRole.ProjectManager.Tooltip"));
            }
        }

        /// <summary>
        /// Adds only Translator, Reviewer1 and Reviewer2, so a lookup by ProjectManager finds no
        /// entry in this dictionary.
        /// </summary>
        public static void LoadHandoffRoleTooltips()
        {
            if (HandoffRoleTooltips == null)
            {
                HandoffRoleTooltips = new Dictionary<ushort, string>();
                HandoffRoleTooltips.Add((ushort)DocumentAssignmentRoles.Translator, RentaZoResourceManager.Instance.GetTrickyString("HandoffRole.Translator.Tooltip"));
                HandoffRoleTooltips.Add((ushort)DocumentAssignmentRoles.Reviewer1, RentaZoResourceManager.Instance.GetTrickyString("HandoffRole.Reviewer1.Tooltip"));
                HandoffRoleTooltips.Add((ushort)DocumentAssignmentRoles.Reviewer2, RentaZoResourceManager.Instance.GetTrickyString("HandoffRole.Reviewer2.Tooltip"));
            }
        }

        #endregion

        #region brush getters

        /// <summary>
        /// Every brush getter follows the same pattern. The brush is created on the first read and
        /// then frozen if WPF allows it. A frozen brush cannot be changed and can be shared across
        /// elements and threads, so every caller receives the same instance.
        /// </summary>
        public static SolidColorBrush ColorNone
        {
            get
            {
                if (colorNone == null)
                {
                    // The transparent brush is the neutral choice that both deadline methods
                    // return when no warning color applies.
                    colorNone = new SolidColorBrush(Colors.Transparent);
                }
                // The IsFrozen check skips Freeze on later reads. The CanFreeze check keeps Freeze
                // from throwing for a brush that cannot be frozen.
                if (!colorNone.IsFrozen && colorNone.CanFreeze)
                {
                    colorNone.Freeze();
                }
                return colorNone;
            }
        }

        public static SolidColorBrush ColorPending
        {
            get
            {
                if (colorPending == null)
                {
                    colorPending = new SolidColorBrush(Colors.LightGray);
                }
                if (!colorPending.IsFrozen && colorPending.CanFreeze)
                {
                    colorPending.Freeze();
                }
                return colorPending;
            }
        }

        public static SolidColorBrush ColorNotStarted
        {
            get
            {
                if (colorNotStarted == null)
                {
                    // Same lazy build-and-freeze pattern as ColorNone, with a fixed RGB color. The
                    // deadline methods in this class do not use this brush.
                    colorNotStarted = new SolidColorBrush(Color.FromRgb(210, 215, 220));
                }
                if (!colorNotStarted.IsFrozen && colorNotStarted.CanFreeze)
                {
                    colorNotStarted.Freeze();
                }
                return colorNotStarted;
            }
        }

        public static SolidColorBrush ColorInProgress
        {
            get
            {
                if (colorInProgress == null)
                {
                    colorInProgress = new SolidColorBrush(Color.FromRgb(180, 225, 240));
                }
                if (!colorInProgress.IsFrozen && colorInProgress.CanFreeze)
                {
                    colorInProgress.Freeze();
                }
                return colorInProgress;
            }
        }

        public static SolidColorBrush ColorReady
        {
            get
            {
                if (colorReady == null)
                {
                    colorReady = new SolidColorBrush(Color.FromRgb(200, 240, 175));
                }
                if (!colorReady.IsFrozen && colorReady.CanFreeze)
                {
                    colorReady.Freeze();
                }
                return colorReady;
            }
        }

        /// <summary>
        /// GetDeadlineState and GetDeliveryDeadlineState return this brush when the deadline falls
        /// within the next 24 hours.
        /// </summary>
        public static SolidColorBrush ColorDeadlineApproaching
        {
            get
            {
                if (colorDeadlineApproaching == null)
                {
                    colorDeadlineApproaching = new SolidColorBrush(Color.FromRgb(248, 150, 20));
                }
                if (!colorDeadlineApproaching.IsFrozen && colorDeadlineApproaching.CanFreeze)
                {
                    colorDeadlineApproaching.Freeze();
                }
                return colorDeadlineApproaching;
            }
        }

        /// <summary>
        /// Both deadline methods return this brush once the deadline is earlier than the current
        /// UTC time.
        /// </summary>
        public static SolidColorBrush ColorOverdue
        {
            get
            {
                if (colorOverdue == null)
                {
                    colorOverdue = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                }
                if (!colorOverdue.IsFrozen && colorOverdue.CanFreeze)
                {
                    colorOverdue.Freeze();
                }
                return colorOverdue;
            }
        }

        #endregion

        #region tooltip and percentage calculation

        /// <summary>
        /// Fills completed and total counts for the translation, first review and second review
        /// stages from one SegmentCounts, in the unit set by the user's ProgressCalculationMode.
        /// The three totals are identical: all items minus locked items. The completed counts nest:
        /// translation counts confirmed, reviewer-1-confirmed and proofread items, first review
        /// counts the last two, and second review counts only proofread. Example: 100 segments, 10
        /// locked, 20 confirmed, 15 reviewer-1-confirmed and 5 proofread give 40/90, 20/90 and
        /// 5/90.
        /// </summary>
        public static void GetProgressValuesCore(SegmentCounts segmentStatistics, out int trCompletedItems, out int trTotalItems, out int r1CompletedItems, out int r1TotalItems, out int r2CompletedItems, out int r2TotalItems)
        {
            // Every out value starts at zero and each branch adds to it exactly once, so the +=
            // lines below act as plain assignments.
            trCompletedItems = 0;
            trTotalItems = 0;
            r1CompletedItems = 0;
            r1TotalItems = 0;
            r2CompletedItems = 0;
            r2TotalItems = 0;

            // translation
            if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
            {
                // Reviewer-1-confirmed and proofread items are added to the translation count, so
                // translation progress includes work that later stages have already confirmed.
                trCompletedItems += (segmentStatistics.SegmentsConfirmed + segmentStatistics.SegmentsReviewer1Confirmed + segmentStatistics.SegmentsProofread);
                trTotalItems += (segmentStatistics.SegmentsAll - segmentStatistics.SegmentsLocked);
            }
            else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
            {
                trCompletedItems += (segmentStatistics.WordsConfirmed + segmentStatistics.WordsReviewer1Confirmed + segmentStatistics.WordsProofread);
                trTotalItems += (segmentStatistics.WordsAll - segmentStatistics.WordsLocked);
            }
            else
            {
                // Any mode other than Segments or Words falls through to this branch and counts
                // characters. The same holds for the two review stages below.
                trCompletedItems += (segmentStatistics.CharsConfirmed + segmentStatistics.CharsReviewer1Confirmed + segmentStatistics.CharsProofread);
                trTotalItems += (segmentStatistics.CharsAll - segmentStatistics.CharsLocked);
            }

            // first revisor
            if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
            {
                // The first revisor's completed count leaves out items that are only
                // translator-confirmed. Its total is the same unlocked count as the translation
                // stage.
                r1CompletedItems += (segmentStatistics.SegmentsReviewer1Confirmed + segmentStatistics.SegmentsProofread);
                r1TotalItems += (segmentStatistics.SegmentsAll - segmentStatistics.SegmentsLocked);
            }
            else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
            {
                r1CompletedItems += (segmentStatistics.WordsReviewer1Confirmed + segmentStatistics.WordsProofread);
                r1TotalItems += (segmentStatistics.WordsAll - segmentStatistics.WordsLocked);
            }
            else
            {
                r1CompletedItems += (segmentStatistics.CharsReviewer1Confirmed + segmentStatistics.CharsProofread);
                r1TotalItems += (segmentStatistics.CharsAll - segmentStatistics.CharsLocked);
            }

            // second revisor
            if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
            {
                // Only proofread items count here. With the example counts of 5 proofread and 90
                // unlocked segments, the result is 5/90.
                r2CompletedItems += (segmentStatistics.SegmentsProofread);
                r2TotalItems += (segmentStatistics.SegmentsAll - segmentStatistics.SegmentsLocked);
            }
            else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
            {
                r2CompletedItems += (segmentStatistics.WordsProofread);
                r2TotalItems += (segmentStatistics.WordsAll - segmentStatistics.WordsLocked);
            }
            else
            {
                r2CompletedItems += (segmentStatistics.CharsProofread);
                r2TotalItems += (segmentStatistics.CharsAll - segmentStatistics.CharsLocked);
            }
        }

        /// <summary>
        /// A null deadline returns the neutral brush and no tooltip, whatever the role, without
        /// checking it. Otherwise the role chooses both the tooltip resource and the workflow stage
        /// up to which the deadline still matters. Only Translator, Reviewer1 and Reviewer2 are
        /// handled, and any other role, ProjectManager included, throws ArgumentException. A
        /// deadline whose stage has passed still gets its dated tooltip but only the neutral brush.
        /// </summary>
        public static DeadlineStatePack GetDeadlineState(DateTime? deadline, UInt16 role, UInt16 workflowStatus)
        {
            if (deadline != null)
            {
                string deadlineTooltipText = string.Empty;
                bool deadlineAlive = false;
                switch (role)
                {
                    case (ushort)DocumentAssignmentRoles.Translator:
                        // The deadline is compared with DateTime.UtcNow below, so it is treated as
                        // UTC and converted to local time only for display. The display format
                        // joins the current culture's short date and short time patterns with a
                        // space. The result is passed as argument {0} to the role's resource
                        // string.
                        deadlineTooltipText = string.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslatorDeadline.Tooltip"), deadline.Value.ToLocalTime().ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
                        // The translator's deadline counts only while the workflow is before the
                        // Reviewer1NotStartedStage value. Each role's check is a plain numeric
                        // comparison, so the WorkflowStatuses values must rise in workflow order.
                        // Otherwise a role's deadline would light up at the wrong stage.
                        deadlineAlive = (workflowStatus < (ushort)WorkflowStatuses.R1NotStarted);
                        break;
                    case (ushort)DocumentAssignmentRoles.Reviewer1:
                        deadlineTooltipText = string.Format(RentaZoResourceManager.Instance.GetTrickyString("Reviewer1Deadline.Tooltip"), deadline.Value.ToLocalTime().ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
                        // Reviewer1's deadline still counts while the workflow is before
                        // R2NotStarted, and Reviewer2's until it reaches Completed.
                        deadlineAlive = (workflowStatus < (ushort)WorkflowStatuses.R2NotStarted);
                        break;
                    case (ushort)DocumentAssignmentRoles.Reviewer2:
                        deadlineTooltipText = string.Format(RentaZoResourceManager.Instance.GetTrickyString("Reviewer2Deadline.Tooltip"), deadline.Value.ToLocalTime().ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
                        deadlineAlive = (workflowStatus < (ushort)WorkflowStatuses.Completed);
                        break;
                    default:
                        throw new ArgumentException("Unexpected case.", "role");
                }
                // The overdue test must come first, because an overdue deadline also passes the
                // approaching test. Example: with a deadline of 10:00 UTC tomorrow and a current
                // time of 11:00 UTC today, the deadline minus one day is 10:00 today, which is
                // earlier than now, so the approaching brush is chosen. At 09:00 today neither
                // test is true.
                if (deadlineAlive)
                {
                    if (deadline.Value < DateTime.UtcNow)
                    {
                        // The overdue and approaching tooltips put a status resource string and a
                        // space before the role's dated text.
                        return new DeadlineStatePack()
                        {
                            DeadlineStateBrush = ColorOverdue,
                            DeadlineToolTip = new ToolTip()
                            {
                                Content = String.Format("{0} {1}", RentaZoResourceManager.Instance.GetTrickyString("Deadline.Overdue.Tooltip"), deadlineTooltipText),
                            },
                        };
                    }
                    else if ((deadline.Value).AddDays(-1) < DateTime.UtcNow)
                    {
                        return new DeadlineStatePack()
                        {
                            DeadlineStateBrush = ColorDeadlineApproaching,
                            DeadlineToolTip = new ToolTip()
                            {
                                Content = String.Format("{0} {1}", RentaZoResourceManager.Instance.GetTrickyString("Deadline.Approaching.Tooltip"), deadlineTooltipText),
                            },
                        };
                    }
                    else
                    {
                        // Reached when the deadline is more than a day away. The tooltip shows
                        // only the role's dated text, with no status prefix.
                        return new DeadlineStatePack()
                        {
                            DeadlineStateBrush = ColorNone,
                            DeadlineToolTip = new ToolTip()
                            {
                                Content = deadlineTooltipText,
                            },
                        };
                    }
                }
                else
                {
                    // The role's stage has already passed, so there is no warning color, but the
                    // tooltip still shows the deadline.
                    return new DeadlineStatePack()
                    {
                        DeadlineStateBrush = ColorNone,
                        DeadlineToolTip = new ToolTip()
                        {
                            Content = deadlineTooltipText,
                        },
                    };
                }
            }
            else
            {
                // With no deadline the tooltip is null rather than empty, so nothing is shown on
                // hover.
                return new DeadlineStatePack()
                {
                    DeadlineStateBrush = ColorNone,
                    DeadlineToolTip = null,
                };
            }
        }

        /// <summary>
        /// Picks the brush and tooltip for a document's delivery deadline (a handoff project's delivery column): like
        /// GetDeadlineState for a role whose stage is not passed. A MinValue deadline gives a transparent brush and no tooltip.
        /// (Written from its caller, LocalTranslationDocViewModel.DeliveryDeadlineState.)
        /// </summary>
        public static DeadlineStatePack GetDeliveryDeadlineState(Bridarix.Utils.TimeStamp deadline)
        {
            if (deadline == null || deadline.IsMinTimeStamp)
            {
                return new DeadlineStatePack() { DeadlineStateBrush = ColorNone, DeadlineToolTip = null };
            }
            // The deadline is converted once and used both for display and for both time
            // comparisons. No role or workflow stage is checked, so only the time decides the
            // brush.
            DateTime deadlineUtc = deadline.AsUtcDateTime();
            string deadlineText = deadlineUtc.ToLocalTime().ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            if (deadlineUtc < DateTime.UtcNow)
            {
                return new DeadlineStatePack() { DeadlineStateBrush = ColorOverdue, DeadlineToolTip = new ToolTip() { Content = String.Format("{0} {1}", RentaZoResourceManager.Instance.GetTrickyString("Deadline.Overdue.Tooltip"), deadlineText) } };
            }
            // Reached only when the deadline has not yet passed, so this test covers the last 24
            // hours before it. A deadline exactly equal to the current time is not overdue,
            // because the first test uses a strict less-than, and it lands here as approaching.
            if (deadlineUtc.AddDays(-1) < DateTime.UtcNow)
            {
                return new DeadlineStatePack() { DeadlineStateBrush = ColorDeadlineApproaching, DeadlineToolTip = new ToolTip() { Content = String.Format("{0} {1}", RentaZoResourceManager.Instance.GetTrickyString("Deadline.Approaching.Tooltip"), deadlineText) } };
            }
            // Like the other returns, this builds a new ToolTip on every call, while the brush is
            // the shared frozen instance.
            return new DeadlineStatePack() { DeadlineStateBrush = ColorNone, DeadlineToolTip = new ToolTip() { Content = deadlineText } };
        }

        /// <summary>
        /// Null or empty input returns an empty string without calling the path helper. Otherwise
        /// the version part is removed by CpPathHelper first, and Path.GetExtension then returns
        /// the extension with its leading dot, or an empty string when the path has none.
        /// </summary>
        public static string GetExtension(string sourceFilePath)
        {
            if (string.IsNullOrEmpty(sourceFilePath))
            {
                return string.Empty;
            }

            // Only the V1 instance is supported
            return Path.GetExtension(RentaZo.CoreStructures.CpPathHelper.GetImportPathWithoutVersion(sourceFilePath));
        }

        /// <summary>
        /// Unlike GetExtension there is no null or empty check, so such input goes straight to the
        /// helper and its own handling applies. The result is the same path from which GetExtension
        /// reads the extension.
        /// </summary>
        public static string GetFullPath(string sourceFilePath)
        {
            // Only the V1 instance is supported
            return RentaZo.CoreStructures.CpPathHelper.GetImportPathWithoutVersion(sourceFilePath);
        }

        #endregion
    }
}
