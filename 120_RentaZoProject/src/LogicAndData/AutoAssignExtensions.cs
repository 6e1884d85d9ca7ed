/*
 * Builds the input for automatic assignment of documents to project members, in two variants: one
 * reads a local project document and the other a server project document, while a third method
 * turns the result's warnings into display rows. Each builder walks the chosen document guids,
 * leaves out items with no unlocked words (the server variant only when not told to assign all),
 * and records unlocked and weighted word counts together with each role's present assignment. It
 * then adds one member list per target language and role, and gives every role type a fixed
 * deadline at the current UTC time. The private helpers read the present assignment of each role
 * from workflow info: by user name for local documents and by user or group guid for server ones.
 * The warning method groups warnings by language, warning kind and role, and picks one localized
 * text for each group.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.Networking.Common.Security;
using RentaZo.Project.ProjectOperations.Assignment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// Holds no state of its own, so each call builds fresh parameter or display objects from the
    /// document it is given.
    /// </summary>
    public static class AutoAssignExtensions
    {
        #region Local

        /// <summary>
        /// Local variant. For each given guid it looks up the document or view, and keeps it only
        /// if it still has unlocked words. It then adds every project user once per language and
        /// role pair they list. All members get DistributeEvenly and an empty guid because local
        /// users are identified by user name alone. A user listed twice for the same pair appears
        /// twice in that member list.
        /// </summary>
        public static AutoAssignmentParams GetAutoAssignmentParams(this ProjectDocument projectDoc, IEnumerable<Guid> docGuids)
        {
            var assignmentParams = new AutoAssignmentParams();

            foreach (var itemGuid in docGuids)
            {
                var transDocInfo = projectDoc.GetTranslationDocumentOrViewInfo(itemGuid);
                // Unlocked words are the work to assign: a document of 1,000 words with 200 locked
                // gives transWords of 800.
                var transWords = transDocInfo.AllWordCount - transDocInfo.LockedWordCount;
                // Weighted words come from the analysis when it has counts, rounded to the nearest
                // integer (Math.Round rounds halves to even, so 812.5 gives 812). Without analysis
                // counts they equal the unlocked count.
                int weightedWords = transDocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                    ? (int)Math.Round(transDocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words)
                    : transWords;

                // A document whose words are all locked, or that has no words, gets no
                // DocToAutoAssign entry, so the weighted count computed above is discarded.
                if (transWords == 0)
                {
                    continue;
                }

                // The present user name and deadline of every assignable role travel with the
                // document.
                var currentAssignments = GetCurrentAssignments(transDocInfo.WorkflowInfo.BasicWorkflowInfo);
                assignmentParams.Add(new DocToAutoAssign(transDocInfo.DocumentGuid, transDocInfo.Name, transDocInfo.TargetLangCode, transWords, weightedWords, currentAssignments));
            }

            // Flattens users into one row per user, language and role, so a user with two
            // languages in one role yields two rows.
            var usersWithLangAndRoles = projectDoc.ProjectInfo.ProjectUsers.SelectMany(u => u.LanguagesAndRoles.Select(lr => new { Username = u.UserName, lr.LanguageCode, lr.RoleId }));
            // Grouping by language and then by role yields one MembersForRoleAndLang per pair that
            // at least one user has; a pair that no user has gets no entry.
            foreach (var targetLangGroup in usersWithLangAndRoles.GroupBy(u => u.LanguageCode))
            {
                foreach (var roleGroup in targetLangGroup.GroupBy(s => s.RoleId))
                {
                    assignmentParams.Add(new MembersForRoleAndLang(
                            targetLangGroup.Key,
                            roleGroup.Key,
                            AutoAssignmentModes.DistributeEvenly,
                            roleGroup.Select(u => new MemberToAutoAssign(Guid.Empty, u.Username, false))));
                }
            }

            // Every value of AutoAssignRoleType gets the same fixed deadline, taken once per role
            // at the moment of the call, in UTC.
            foreach (AutoAssignRoleType roleType in Enum.GetValues(typeof(AutoAssignRoleType)))
            {
                assignmentParams.Deadlines[roleType] = AutoAssignDeadline.CreateFixed(DateTime.UtcNow);
            }

            return assignmentParams;
        }

        /// <summary>
        /// Maps each role in RolesForAssignment to its present user name and deadline. ToDictionary
        /// throws if that list holds a role twice, and both helpers throw
        /// ArgumentOutOfRangeException for any role other than Translator, Reviewer1 or Reviewer2.
        /// </summary>
        private static Dictionary<ushort, RoleAssignment> GetCurrentAssignments(BasicWorkflowInfo basicWorkflowInfo)
        {
            var result = DocumentAssignmentRoles.RolesForAssignment.ToDictionary(
                role => role,
                role => new RoleAssignment()
                {
                    UserName = GetUserName(role, basicWorkflowInfo),
                    Deadline = GetDeadline(role, basicWorkflowInfo),
                });

            return result;
        }

        private static string GetUserName(ushort role, BasicWorkflowInfo basicWorkflowInfo)
        {
            string username;
            switch (role)
            {
                case DocumentAssignmentRoles.Translator:
                    username = basicWorkflowInfo.TranslatorName;
                    break;
                case DocumentAssignmentRoles.Reviewer1:
                    username = basicWorkflowInfo.Reviewer1Name;
                    break;
                case DocumentAssignmentRoles.Reviewer2:
                    username = basicWorkflowInfo.Reviewer2Name;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(role), role, null);
            }

            return username;
        }

        /// <summary>
        /// Picks the given role's assigned flag and deadline stamp, and hands them to the overload
        /// below.
        /// </summary>
        private static DateTime? GetDeadline(ushort role, BasicWorkflowInfo basicWorkflowInfo)
        {
            DateTime? deadline;
            switch (role)
            {
                case DocumentAssignmentRoles.Translator:
                    deadline = GetDeadline(basicWorkflowInfo.IsTranslatorAssigned, basicWorkflowInfo.TranslatorDeadline);
                    break;
                case DocumentAssignmentRoles.Reviewer1:
                    deadline = GetDeadline(basicWorkflowInfo.IsReviewer1Assigned, basicWorkflowInfo.Reviewer1Deadline);
                    break;
                case DocumentAssignmentRoles.Reviewer2:
                    deadline = GetDeadline(basicWorkflowInfo.IsReviewer2Assigned, basicWorkflowInfo.Reviewer2Deadline);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(role), role, null);
            }

            return deadline;
        }

        /// <summary>
        /// An unassigned role has no deadline, whatever its stored stamp holds; only an assigned
        /// role's stamp is converted to a UTC DateTime.
        /// </summary>
        private static DateTime? GetDeadline(bool isRoleAssigned, Bridarix.Utils.TimeStamp deadline)
        {
            if (!isRoleAssigned)
            {
                return null;
            }

            return deadline.AsUtcDateTime();
        }

        #endregion


        #region Server

        /// <summary>
        /// Server variant. It walks every document of the server project and its divisions, and
        /// keeps those whose guid is in docGuids; a guid matching nothing is ignored, and a
        /// repeated guid counts once. With assignAllDocs true, items with no unlocked words are
        /// kept as well. Members come from the server's auto-assign info with their own modes.
        /// Members who work only through packages are left out when the project does not allow
        /// package creation.
        /// </summary>
        public static AutoAssignmentParams GetAutoAssignmentParams(this ServerProjectDocument projectDoc, IEnumerable<Guid> docGuids, bool assignAllDocs)
        {
            var assignmentParams = new AutoAssignmentParams();
            // This variant sets the flag explicitly; the local variant leaves it at its default.
            assignmentParams.AllowSameUserInMultipleRoles = true;

            // The set makes each Contains check cheap and collapses repeated guids.
            var allDocGuidSet = new HashSet<Guid>(docGuids);

            foreach (var translation in projectDoc.ServerProjectDetailedInfo.Documents)
            {
                // A document and each of its divisions are tested separately, so a selected
                // division is added even when its parent document is not selected.
                if (allDocGuidSet.Contains(translation.DocumentGuid))
                {
                    int transWords = translation.ProgressInfo.WordsAll - translation.ProgressInfo.WordsLocked;
                    int weightedWords = translation.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                        ? (int)Math.Round(translation.DocumentInfo.AnalyzedSize.WeightedCounts.Words)
                        : transWords;

                    if (!assignAllDocs && transWords == 0)
                    {
                        continue;
                    }

                    assignmentParams.Add(new DocToAutoAssign(
                            translation.DocumentGuid,
                            translation.Name,
                            translation.TargetLangCode,
                            transWords,
                            weightedWords,
                            translation.WorkflowInfo.GetAssignments()));
                }

                // Divisions may be null; such a document contributes at most itself.
                if (translation.Divisions != null)
                {
                    foreach (var division in translation.Divisions)
                    {
                        if (allDocGuidSet.Contains(division.DivisionGuid))
                        {
                            int divWords = division.SegmentStatistics.WordsAll - division.SegmentStatistics.WordsLocked;
                            int weightedWords = division.AnalyzedSize.WeightedCounts.CountsAvailable
                                ? (int)Math.Round(division.AnalyzedSize.WeightedCounts.Words)
                                : divWords;

                            // The same rule as for documents, written the other way round: keep
                            // the item when assigning all or when unlocked words remain.
                            if (assignAllDocs || divWords != 0)
                            {
                                // The name shows the parent name and the division's row range made
                                // 1-based: rows 0 to 49 give "Name [1-50]".
                                assignmentParams.Add(new DocToAutoAssign(
                                        division.DivisionGuid,
                                        String.Format("{0} [{1}-{2}]", translation.Name, division.DynamicInfo.FirstRowIndex + 1, division.DynamicInfo.LastRowIndex + 1),
                                        translation.TargetLangCode,
                                        divWords,
                                        weightedWords,
                                        division.WorkflowInfo.GetAssignments()));
                            }
                        }
                    }
                }
            }

            var users = projectDoc.ServerProjectDetailedInfo.ServerProjectUsers;

            // Collects the guids of packages-only users when the project forbids package creation.
            // Their guids are then filtered out of every member list below.
            var usersToSkip = new HashSet<Guid>();
            bool allowPackageCreation = projectDoc.ServerProjectInfo.AllowPackageCreation;
            foreach (var user in users)
            {
                bool skipContinuous = !allowPackageCreation && user.PackageWorkflowType == UserPackageWorkflowType.PackagesOnly;
                if (skipContinuous)
                {
                    usersToSkip.Add(user.UserSid.Guid);
                }
            }

            foreach (var memberLanguageRoleItem in projectDoc.ServerProjectDetailedInfo.AutoAssignInfo)
            {
                // FirstAccept and GroupSourcing carry over as they are; every other project mode
                // becomes DistributeEvenly.
                assignmentParams.Add(new MembersForRoleAndLang(
                        memberLanguageRoleItem.LanguageCode,
                        memberLanguageRoleItem.RoleId,
                        memberLanguageRoleItem.AutoAssignMode == ProjectMemberAutoAssignModes.FirstAccept ? AutoAssignmentModes.FirstAccept : memberLanguageRoleItem.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing ? AutoAssignmentModes.GroupSourcing : AutoAssignmentModes.DistributeEvenly,
                        memberLanguageRoleItem.Members.Where(m => !usersToSkip.Contains(m.MemberGuid)).Select(m => new MemberToAutoAssign(m.MemberGuid, m.MemberName, m.MemberIsSubvendorGroup))));
            }


            foreach (AutoAssignRoleType roleType in Enum.GetValues(typeof(AutoAssignRoleType)))
            {
                assignmentParams.Deadlines[roleType] = AutoAssignDeadline.CreateFixed(DateTime.UtcNow);
            }

            // Without a project time zone, the local time zone of the machine is used.
            assignmentParams.TimeZoneInfo = projectDoc.ServerProjectDetailedInfo.TimeZoneInfo ?? TimeZoneInfo.Local;
            assignmentParams.PackageAssignmentsInProgress = projectDoc.GetAllPackageAssignmentsInProgress();

            return assignmentParams;
        }

        /// <summary>
        /// Written from its callers above (no part holds it): the current assignment of each assignable role of a server
        /// document or division, by user guid as the server gives it (no user name); a role without one gets an empty entry.
        /// </summary>
        private static Dictionary<ushort, RoleAssignment> GetAssignments(this RentaZo.Networking.Common.ServerProject.DocumentWorkflowInfo2 workflowInfo)
        {
            // When Assignments is null, the null-conditional index yields null and the role falls
            // through to the None entry.
            return DocumentAssignmentRoles.RolesForAssignment.ToDictionary(role => role, role =>
            {
                var assignment = workflowInfo.Assignments?[role];
                switch (assignment)
                {
                    case RentaZo.Networking.Common.ServerProject.SingleUserRoleAssignmentDetailsInfo single:
                        return new RoleAssignment() { UserIds = new[] { single.User.UserGuid }, Deadline = single.Deadline, AssignmentType = RentaZo.Networking.Common.ServerProject.AssignmentType.SimpleAssign };
                    case RentaZo.Networking.Common.ServerProject.BiddingDocumentAssignmentDetailsInfo bidding:
                        return new RoleAssignment()
                        {
                            UserIds = bidding.AssignedUser != null ? new[] { bidding.AssignedUser.UserGuid } : bidding.BiddingUsers.Select(u => u.UserGuid).ToArray(),
                            Deadline = bidding.Deadline,
                            AssignmentType = RentaZo.Networking.Common.ServerProject.AssignmentType.FirstAccept,
                        };
                    case RentaZo.Networking.Common.ServerProject.ChaotsourcingDocumentAssignmentDetailsInfo groupSourcing:
                        return new RoleAssignment() { UserIds = groupSourcing.UserGuids, Deadline = groupSourcing.Deadline, AssignmentType = RentaZo.Networking.Common.ServerProject.AssignmentType.GroupSourcing };
                    // A subvendor assignment stores the group's guid in UserIds, not a user's
                    // guid.
                    case RentaZo.Networking.Common.ServerProject.SubvendorAssignmentDetailsInfo subvendor:
                        return new RoleAssignment() { UserIds = new[] { subvendor.Group.GroupGuid }, Deadline = subvendor.Deadline, AssignmentType = RentaZo.Networking.Common.ServerProject.AssignmentType.Subvendor };
                    default:
                        return new RoleAssignment() { AssignmentType = RentaZo.Networking.Common.ServerProject.AssignmentType.None };
                }
            });
        }

        #endregion

        public class AssignmentWarningDisplay
        {
            public string DocumentName { get; set; }
            
            public string TargetLang { get; set; }

            public string Event { get; set; }
        }

        /// <summary>
        /// Produces one display row per language, warning kind and role. The row's document name is
        /// the first warning's name, or a localized count text when the group holds more than one
        /// warning. Warning kinds other than the four handled here are dropped.
        /// </summary>
        public static List<AssignmentWarningDisplay> GetWarningsToDisplay(this AutoAssignmentResult assignments)
        {
            var warningsToDisplay = new List<AssignmentWarningDisplay>();
            // The anonymous-type key compares its three members by value, so equal warnings on
            // different documents fall into one group.
            foreach (var groupedWarning in assignments.Warnings.GroupBy(warn => new { warn.LanguageCode, warn.Warning, warn.Role }))
            {
                string documentName = groupedWarning.First().DocumentName;
                if (groupedWarning.Count() > 1)
                {
                    documentName = string.Format(RentaZoResourceManager.Instance.GetString("Project.AutoAssignDocumentsForm.MutlipleDocuments"),
                        groupedWarning.Count());
                }

                // Package warnings use a single text for all roles, so the role name is not looked
                // up for them.
                if (groupedWarning.First().Warning == AssignmentWarning.Warnings.PackageAssignmentInProgress)
                {
                    warningsToDisplay.Add(new AssignmentWarningDisplay()
                    {
                        DocumentName = documentName,
                        TargetLang = groupedWarning.First().LanguageCode,
                        Event = string.Format(RentaZoResourceManager.Instance.GetString("Project.AutoAssignDocumentsForm.PackageAssignmentInProgress"))
                    });
                    continue;
                }

                // Any role other than Reviewer1 and Reviewer2 uses the Translator texts.
                string role = "Translator";
                if (groupedWarning.First().Role == DocumentAssignmentRoles.Reviewer1)
                {
                    role = "Reviewer1";
                }
                else if (groupedWarning.First().Role == DocumentAssignmentRoles.Reviewer2)
                {
                    role = "Reviewer2";
                }

                string warnString = "";
                if (groupedWarning.First().Warning == AssignmentWarning.Warnings.NoSuitableAsignee)
                {
                    warnString = "NoUserFound";
                }
                else if (groupedWarning.First().Warning == AssignmentWarning.Warnings.AlreadyAssigned)
                {
                    warnString = "AlreadyAssigned";
                }
                else if (groupedWarning.First().Warning == AssignmentWarning.Warnings.MultipleSuitableAsignee)
                {
                    warnString = "Distributed";
                }
                else
                {
                    continue;
                }

                // The resource key is built from role and kind, for example
                // Project.AutoAssignDocumentsForm.Reviewer1.Distributed. The first warning's
                // suitable-assignee count fills the text's placeholder.
                warningsToDisplay.Add(new AssignmentWarningDisplay()
                {
                    DocumentName = documentName,
                    TargetLang = groupedWarning.First().LanguageCode,
                    Event = string.Format(RentaZoResourceManager.Instance.GetString($"Project.AutoAssignDocumentsForm.{role}.{warnString}"), groupedWarning.First().MultipleSuitableAsigneeCount)
                });
            }
            return warningsToDisplay;
        }
    }
}
