/*
 * Proposes assignment changes for documents and roles, plus warnings, and returns them in an
 * AutoAssignmentResult without applying anything. Documents are handled largest first. For each
 * document, existing assignments that stay are recorded into per-member tallies and a deadline
 * map. Each enabled role is then given to either all eligible members or one randomly drawn member
 * among those with the lowest running word count for that role. After every document is placed,
 * deadlines are chained per document from Translator to Reviewer1 to Reviewer2, starting from the
 * current time in the chosen time zone. The tallies, change list and warnings live on one
 * instance, and each Assign call builds a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;

using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Networking.Common.ServerProject.UserAssignment;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    /// <summary>
    /// One instance carries the state of a single auto-assign run, so its collections must not be
    /// reused across runs; the static Assign is the only entry point.
    /// </summary>
    public class AutoAssign
    {
        /// <summary>
        /// A seeded generator makes the tie-breaking draws among equally loaded members repeatable,
        /// which lets a given seed reproduce the same proposal.
        /// </summary>
        readonly Random random;
        /// <summary>
        /// May be null when the container has no logger registered; the only use goes through a
        /// null-conditional call.
        /// </summary>
        readonly IRentazoTelemetryLogger telemetryLogger;

        /// <summary>
        /// Starts automatic assignment and returns changes to be made.
        /// </summary>
        /// <param name="autoAssign">Auto-assignment parameters.</param>
        /// <returns>List of proposed assignment changes and warnings.</returns>
        public static AutoAssignmentResult Assign(AutoAssignmentParams autoAssign, int? randomSeed = null)
        {
            IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            return new AutoAssign(randomSeed, telemetryLogger).DoAssign(autoAssign);
        }

        /// <summary>
        /// One tally per distinct member across all roles and languages, so a member's load in one
        /// language group is visible when the same member appears in another group.
        /// </summary>
        readonly MemberCounts memberDocCount = new MemberCounts();
        /// <summary>
        /// Proposed changes in the order they were made: per document, in Enum.GetValues role
        /// order. The deadline pass relies on that order to chain each document's roles.
        /// </summary>
        readonly List<AssignmentItemInWorking> assignmentChanges = new List<AssignmentItemInWorking>();
        /// <summary>
        /// Warnings collected during assignment and again during result building; all of them are
        /// appended after the assignment items.
        /// </summary>
        readonly List<AssignmentWarning> warnings = new List<AssignmentWarning>();

        AutoAssign(int? randomSeed, IRentazoTelemetryLogger rentaZoTelemetryLogger)
        {
            this.random = randomSeed == null ? new Random() : new Random(randomSeed.Value);
            this.telemetryLogger = rentaZoTelemetryLogger;
        }

        AutoAssignmentResult DoAssign(AutoAssignmentParams autoAssign)
        {
            if (autoAssign == null) throw new ArgumentNullException("autoAssign");
            // Every role's workflow deadline must be present, because the deadline pass reads
            // Deadlines for each non-unassign change and calls Evaluate on it without a null
            // check.
            if (autoAssign.Deadlines.Any(a => a.Value == null)) throw new ArgumentException("deadline missing");

            // add all used members to a list to count possible assignees and word counts
            foreach (var member in autoAssign.MembersForRoleAndLang.SelectMany(x => x.Members)
                )
            {
                // AddIfNotFound de-duplicates, so a member listed under several roles or languages
                // gets a single shared tally.
                memberDocCount.AddIfNotFound(member.MemberGuid, member.MemberName, member.MemberIsSubvendorGroup);
            }

            // keep track of the deadlines how they are processed
            var deadlines = new Dictionary<DocAndRole, DateTime>(new DocAndRole.EqualityComparer());

            // sort docs by word count
            IEnumerable<DocToAutoAssign> orderedDocs;
            // The same flag also decides which tally AssignDocToRole compares, so ordering and
            // balancing use one measure. Placing the largest documents first lets later, smaller
            // ones even out the totals.
            if (autoAssign.UseWeightedWordCount)
                orderedDocs = autoAssign.Documents.OrderByDescending(d => d.WeightedWordCount);
            else
                orderedDocs = autoAssign.Documents.OrderByDescending(d => d.WordCount);

            // Each document is fully handled, first recording the kept assignments and then
            // assigning, before the next one starts, so the tallies seen by later documents
            // already include this one.
            foreach (var doc in orderedDocs)
            {
                // prepare list of users able to participate in this doc
                IEnumerable<MembersForRoleAndLang> membersForLang = autoAssign.MembersForRoleAndLang.Where(u => u.TargetLang == doc.TargetLang);

                // roles not to be assigned, and roles with currently assigned users that are not to be re-assigned
                foreach (AutoAssignRoleType role in Enum.GetValues(typeof(AutoAssignRoleType)))
                {
                    // Roles that are switched off, and roles that are kept because changing
                    // existing assignments is off, are not reassigned here. Their current holders
                    // are still registered so they count as already assigned on this document when
                    // other roles are filled.
                    if (!autoAssign.AssignRole[role] || (!autoAssign.ChangeAlreadyAssigned[role] && doc.HasCurrentlyAssigned(role)))
                    {
                        // add them to the assigned counts
                        if (doc.HasCurrentlyAssigned(role))
                        {
                            // AddDocument only records single-user assignments in the member's
                            // per-document set; it adds no word counts, so kept assignments do not
                            // weigh in the balancing.
                            foreach (Guid userId in doc.CurrentAssignments[role].UserIds)
                                memberDocCount[userId]
                                    ?.AddDocument(doc.DocumentGuid, doc.CurrentAssignments[role].AssignmentType, role);
                            // The assignment's UserName is matched by name only, and any match is
                            // registered as well.
                            MemberInfoDuringAssignment currentUser = memberDocCount[doc.CurrentAssignments[role].UserName];
                            currentUser?.AddDocument(doc.DocumentGuid, doc.CurrentAssignments[role].AssignmentType, role);
                        }

                        // add to the deadlines if there's any
                        // reviewer1 deadlines are not set in autoassign dialog
                        // neither the assignment's deadline nor the assignment count can be set for reviwer2
                        if (role != AutoAssignRoleType.Reviewer2 && doc.CurrentAssignments[role].Deadline != null)
                        {
                            // Storing the kept deadline lets a later role of the same document
                            // chain from it in GetPreviousRoleDeadline.
                            deadlines[new DocAndRole(doc.DocumentGuid, role)] = doc.CurrentAssignments[role].Deadline.Value;
                        }
                    }
                }

                // for every enabled role
                foreach (AutoAssignRoleType role in Enum.GetValues(typeof(AutoAssignRoleType)))
                {
                    // consider only roles to be assigned
                    if (!autoAssign.AssignRole[role])
                        continue;

                    // assign
                    if (autoAssign.ChangeAlreadyAssigned[role] || !doc.HasCurrentlyAssigned(role))
                        AssignDocToRole(membersForLang, doc, role, autoAssign.AllowSameUserInMultipleRoles, doc.HasCurrentlyAssigned(role), autoAssign.UseWeightedWordCount);
                }
            }

            // apply deadlines and bid deadlines
            // start from the current time in the selected timezone
            var now = DateTime.SpecifyKind(TimeZoneInfo.ConvertTime(DateTime.Now, autoAssign.TimeZoneInfo), DateTimeKind.Local);
            // Unassign changes keep default Deadline and BiddingDeadline values, since they are
            // skipped here.
            foreach (var assignmentChange in assignmentChanges.Where(x => x.AssignmentType != AutoAssignmentTypes.Unassign))
            {
                // Looked up before this change's own deadline is stored below, so each role starts
                // from the deadline of the role before it on the same document.
                DateTime previousDeadline = GetPreviousRoleDeadline(deadlines, now, assignmentChange);

                AutoAssignDeadline workflowDeadline = autoAssign.Deadlines[assignmentChange.Role];
                DateTime? biddingDeadline = autoAssign.BiddingDeadlines[assignmentChange.Role];

                // In daily-capacity mode the deadline also depends on workload. Both plain and
                // weighted counts are passed, and Evaluate gets the member's whole tally for the
                // role, not just this document.
                if (workflowDeadline.Mode == AutoAssignDeadline.DeadlineModes.DailyCapacity)
                {
                    var normalCount = GetWordCount(assignmentChange, false);
                    var weightedCount = GetWordCount(assignmentChange, true);
                    assignmentChange.Deadline = workflowDeadline.Evaluate(previousDeadline, normalCount, weightedCount);
                }
                else
                {
                    assignmentChange.Deadline = workflowDeadline.Evaluate(previousDeadline);
                }

                // Without a bidding deadline for the role, bidding closes at the workflow
                // deadline.
                assignmentChange.BiddingDeadline = biddingDeadline ?? assignmentChange.Deadline;
                // Stored so that a later role of this document, such as Reviewer1 after
                // Translator, starts from this deadline.
                deadlines[new DocAndRole(assignmentChange.DocumentGuid, assignmentChange.Role)] = assignmentChange.Deadline;
            }

            // create the result
            AutoAssignmentResult result = new AutoAssignmentResult();

            // add workflow level changes
            foreach(var assignmentChange in assignmentChanges)
            {
                // A package assignment in progress only adds a warning; the change is still put in
                // the result below.
                if (IsPackageAssignmentInProgress(assignmentChange, autoAssign.PackageAssignmentsInProgress))
                {
                    warnings.Add(new AssignmentWarning(assignmentChange.DocumentGuid, assignmentChange.DocumentName, assignmentChange.LanguageCode, assignmentChange.Role.To(), AssignmentWarning.Warnings.PackageAssignmentInProgress));
                }

                // Role.To() converts to the role identifier the result types use.
                result.Add(new AssignmentItem(assignmentChange.DocumentGuid, assignmentChange.DocumentName, assignmentChange.LanguageCode, assignmentChange.Role.To(), assignmentChange.MemberGuids, assignmentChange.MemberNames,
                    assignmentChange.AssignmentType, assignmentChange.Deadline, assignmentChange.BiddingDeadline));
            }

            // add warnings
            foreach (var warning in warnings)
            {
                result.Add(warning);
            }

            return result;
        }

        /// <summary>
        /// Picks the start time for a role's deadline: Translator always starts at
        /// startingDateTime. Reviewer1 starts at the Translator deadline when one is stored.
        /// Reviewer2 prefers the Reviewer1 deadline, then the Translator one. With neither stored,
        /// it uses startingDateTime. Any other role value throws.
        /// </summary>
        static DateTime GetPreviousRoleDeadline(Dictionary<DocAndRole, DateTime> deadlines, DateTime startingDateTime, AssignmentItemInWorking assignment)
        {
            DateTime previousRolePipelineDeadline;
            switch (assignment.Role)
            {
                case AutoAssignRoleType.Translator:
                    // unspecified deadline for translator, let's use now
                    return startingDateTime;
                case AutoAssignRoleType.Reviewer1:
                    // reviewer1 deadline might be not set
                    if (!deadlines.TryGetValue(new DocAndRole(assignment.DocumentGuid, AutoAssignRoleType.Translator),
                            out previousRolePipelineDeadline))
                        // if it is not set use now
                        return startingDateTime;
                    break;
                // The second TryGetValue runs only when the first fails, so a stored Reviewer1
                // deadline always wins over the Translator one.
                case AutoAssignRoleType.Reviewer2:
                    // reviewer2 deadline might be not set
                    if ((!deadlines.TryGetValue(new DocAndRole(assignment.DocumentGuid, AutoAssignRoleType.Reviewer1),
                             out previousRolePipelineDeadline)) &&
                        (!deadlines.TryGetValue(new DocAndRole(assignment.DocumentGuid, AutoAssignRoleType.Translator),
                             out previousRolePipelineDeadline)))
                        // if it is not set use now
                        return startingDateTime;
                    break;
                default:
                    throw new ArgumentException($"Auto-assign role type is not supported: {assignment.Role}", nameof(assignment));
            }

            return previousRolePipelineDeadline;
        }

        /// <summary>
        /// Returns the largest role tally among the change's members, in plain or weighted words,
        /// so a group assignment is sized by its busiest member. Only called for non-Unassign
        /// changes, whose member arrays always hold at least one entry. The tallies already include
        /// the current document.
        /// </summary>
        int GetWordCount(AssignmentItemInWorking a, bool weighted)
        {
            return Enumerable
                .Range(0, a.MemberGuids.Length)
                .Select(i => memberDocCount[a.MemberGuids[i], a.MemberNames[i]])
                .Max(v => v.GetWordCounts(a.Role, weighted));
        }

        /// <summary>
        /// A null or empty in-progress list means no conflict. Otherwise a match needs both the
        /// document id and the converted role id.
        /// </summary>
        bool IsPackageAssignmentInProgress(AssignmentItemInWorking assignmentChange, IList<DocumentRoleId> packageAssignmentInProgress)
        {
            if (packageAssignmentInProgress == null || !packageAssignmentInProgress.Any())
            {
                return false;
            }

            bool isPackageAssignmentInProgress = packageAssignmentInProgress.Any(pa => pa.DocumentId == assignmentChange.DocumentGuid && pa.RoleId == assignmentChange.Role.To());
            return isPackageAssignmentInProgress;
        }

        /// <summary>
        /// Adds at most one change for the document and role, plus warnings. It returns false when
        /// no change other than a possible Unassign was proposed.
        /// </summary>
        bool AssignDocToRole(IEnumerable<MembersForRoleAndLang> membersForLang, DocToAutoAssign doc, AutoAssignRoleType role, bool allowSameUserInMultipleRoles, bool isCurrentlyAssigned, bool useWeightedCounts)
        {
            // choose the users for this role
            MembersForRoleAndLang assignableMembers = membersForLang.FirstOrDefault(u => u.Role == role.To());
            // No member group for this role and language, or an empty one: warn, and drop the
            // existing holder if there is one.
            if (assignableMembers == null || assignableMembers.Members.Count() == 0)
            {
                // no such users
                warnings.Add(new AssignmentWarning(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role.To(), AssignmentWarning.Warnings.NoSuitableAsignee));

                // add to repository to unassign
                if (isCurrentlyAssigned)
                    assignmentChanges.Add(new AssignmentItemInWorking(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role, null, null, AutoAssignmentTypes.Unassign));

                return false;
            }

            // Note users the may not be assigned are filtered out from assignableMembers already

            int originalCount = assignableMembers.Members.Count();

            // flat assignments are simple to choose from
            if (assignableMembers.AssignmentMode == AutoAssignmentModes.FirstAccept || assignableMembers.AssignmentMode == AutoAssignmentModes.GroupSourcing)
            {
                // Subvendor groups are only allowed through the single-pick branch below, where
                // they get the Subvendor assignment type.
                if (assignableMembers.Members.Any(m => m.MemberIsSubvendorGroup))
                    throw new Exception("Subvendors cannot be assigned with FirstAccept or GroupSourcing.");

                RentaZo.Networking.Common.ServerProject.AssignmentType docAssignmentType;
                // A flat mode with one member becomes a plain single assignment. That matters for
                // the tally below, which marks the member as single-assigned on this document.
                if(assignableMembers.Members.Count()==1)
                {
                    docAssignmentType = RentaZo.Networking.Common.ServerProject.AssignmentType.SimpleAssign;
                    assignmentChanges.Add(new AssignmentItemInWorking(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role,
                                                                new[] { assignableMembers.Members.Single().MemberGuid }, new[] { assignableMembers.Members.Single().MemberName },
                                                                AutoAssignmentTypes.SimpleAssign));


                }
                else
                {
                    // With several members, all of them get the document together, as FirstAccept
                    // or GroupSourcing according to the group's mode.
                    docAssignmentType = assignableMembers.AssignmentMode == AutoAssignmentModes.FirstAccept ? RentaZo.Networking.Common.ServerProject.AssignmentType.FirstAccept : RentaZo.Networking.Common.ServerProject.AssignmentType.GroupSourcing;
                    assignmentChanges.Add(new AssignmentItemInWorking(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role, 
                                                                        assignableMembers.Members.Select(u => u.MemberGuid).ToArray(),
                                                                        assignableMembers.Members.Select(u => u.MemberName).ToArray(),
                                                                        (assignableMembers.AssignmentMode == AutoAssignmentModes.FirstAccept)
                                                                        ? AutoAssignmentTypes.FirstAccept : AutoAssignmentTypes.GroupSourcing));

                }
                // Every member of a flat assignment is charged the full document word count for
                // this role.
                foreach (var assignment in assignableMembers.Members)
                {
                    // With a non-SimpleAssign type this also clears an earlier single-user mark
                    // for this document and role.
                    memberDocCount[assignment.MemberGuid, assignment.MemberName].AddDocumentAndCounts(doc, docAssignmentType, role);
                }
            }
            // distribute assignments are slightly complex
            else if (assignableMembers.AssignmentMode == AutoAssignmentModes.DistributeEvenly || assignableMembers.AssignmentMode == AutoAssignmentModes.Assign)
            {
                // remove users already assigned if needed, calculate the word counts for the users later
                var userCountTuples = assignableMembers.Members
                    .Select(u => memberDocCount[u.MemberGuid, u.MemberName])
                    .Where(u => allowSameUserInMultipleRoles || (!u.DocumentsAssignedWithSingleUserAssignment.Contains(doc.DocumentGuid)));

                // users with the fewest words assigned
                var losers = userCountTuples.GroupBy(u => u.GetWordCounts(role, useWeightedCounts)).OrderBy(g => g.Key).FirstOrDefault();

                // if empty, no user to assign
                if (losers == null || !losers.Any())
                {
                    // The member list is non-empty here, checked on entry, so reaching this branch
                    // means every member was filtered out as already assigned to this document.
                    // Hence the second warning.
                    warnings.Add(new AssignmentWarning(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role.To(), AssignmentWarning.Warnings.NoSuitableAsignee));

                    if (assignableMembers.Members.Any())
                        warnings.Add(new AssignmentWarning(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role.To(), AssignmentWarning.Warnings.SameUserMultipleRoles));

                    if (isCurrentlyAssigned)
                        assignmentChanges.Add(new AssignmentItemInWorking(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role, null, null, AutoAssignmentTypes.Unassign));

                    return false;
                }

                // draw one randomly
                var winner = losers.ElementAt(random.Next(losers.Count()));
                // A subvendor group winner is proposed as a Subvendor assignment; anyone else as a
                // simple one.
                assignmentChanges.Add(new AssignmentItemInWorking(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role, new[] { winner.MemberGuid }, 
                                new[] { winner.MemberName },
                                !winner.MemberIsSubvendorGroup ? AutoAssignmentTypes.SimpleAssign : AutoAssignmentTypes.Subvendor));

                // add to tally
                memberDocCount[winner.MemberGuid, winner.MemberName].AddDocumentAndCounts(doc, RentaZo.Networking.Common.ServerProject.AssignmentType.SimpleAssign, role);

                // more possible results -> warning
                if (originalCount > 1)
                {
                    // originalCount includes members filtered out above, so the reported number
                    // can exceed the ones actually eligible.
                    warnings.Add(new AssignmentWarning(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role.To(), AssignmentWarning.Warnings.MultipleSuitableAsignee, originalCount));
                }

                if (assignableMembers.AssignmentMode == AutoAssignmentModes.DistributeEvenly)
                {
                    // this is an important action, so use mode specific telemetry logging
                    telemetryLogger?.TrackEvent(new Telemetry.DistributeEvenlyAssignmentEvent());
                }

            }

            // the document had an assignment for this role before, show warning
            if (isCurrentlyAssigned)
            {
                // Reached only after a new assignment was proposed, so the warning marks an
                // existing holder being replaced.
                warnings.Add(new AssignmentWarning(doc.DocumentGuid, doc.DocumentName, doc.TargetLang, role.To(), AssignmentWarning.Warnings.AlreadyAssigned));
            }

            return true;

        }

        /// <summary>
        /// Key of the deadline map, pairing a document with a role; the map is built with the
        /// nested comparer.
        /// </summary>
        readonly struct DocAndRole
        {
            public readonly Guid DocGuid;
            public readonly AutoAssignRoleType Role;

            public DocAndRole(Guid docGuid, AutoAssignRoleType role)
            {
                DocGuid = docGuid;
                Role = role;
            }

            public class EqualityComparer : IEqualityComparer<DocAndRole>
            {
                public bool Equals(DocAndRole x, DocAndRole y)
                {
                    return (x.DocGuid == y.DocGuid) && (x.Role == y.Role);
                }

                public int GetHashCode(DocAndRole obj)
                {
                    // XORs the document's hash with the role's converted value; equal keys always
                    // hash alike, and Equals settles collisions.
                    return obj.DocGuid.GetHashCode() ^ obj.Role.To();
                }
            }
        }

        /// <summary>
        /// Mutable draft of one change. The constructor leaves both deadlines at their default, and
        /// the deadline pass in DoAssign fills them for non-unassign changes. Unassign drafts carry
        /// null member arrays.
        /// </summary>
        class AssignmentItemInWorking
        {
            public Guid DocumentGuid;
            public string DocumentName;
            public string LanguageCode;
            public AutoAssignRoleType Role;
            public Guid[] MemberGuids;
            public string[] MemberNames;
            public AutoAssignmentTypes AssignmentType;
            public DateTime Deadline;
            public DateTime BiddingDeadline;

            public AssignmentItemInWorking(Guid documentGuid, string documentName, string languageCode, AutoAssignRoleType role, Guid[] memberGuid, string[] memberName,
                AutoAssignmentTypes assignmentType)
            {
                this.DocumentGuid = documentGuid;
                this.DocumentName = documentName;
                this.LanguageCode = languageCode;
                this.Role = role;
                this.MemberGuids = memberGuid;
                this.MemberNames = memberName;
                this.AssignmentType = assignmentType;
            }
        }

        /// <summary>
        /// A linear list rather than a dictionary, so members can be found by Guid or by name.
        /// </summary>
        class MemberCounts 
        {
            private readonly List<MemberInfoDuringAssignment> _members = new List<MemberInfoDuringAssignment>();

            public void AddIfNotFound(Guid memberGuid, string memberName, bool memberIsSubvendorGroup)
            {
                // A member already known by Guid, or by name when the Guid is empty, is not added
                // again.
                if (this[memberGuid, memberName] == null)
                {
                    _members.Add(new MemberInfoDuringAssignment(memberGuid, memberName, memberIsSubvendorGroup));
                }
            }

            public MemberInfoDuringAssignment this[Guid memberGuid, string memberName]
            {
                get
                {
                    // An empty Guid cannot identify a member, so the lookup falls back to the
                    // name.
                    if (memberGuid == Guid.Empty)
                    {
                        return this._members.FirstOrDefault(x => x.MemberName == memberName);
                    }
                    return this._members.FirstOrDefault(x => x.MemberGuid == memberGuid);
                }
            }

            public MemberInfoDuringAssignment this[Guid memberGuid]
            {
                get
                {
                    // Null when no member has this Guid; callers that may miss use a
                    // null-conditional call.
                    return this._members.FirstOrDefault(x => x.MemberGuid == memberGuid);
                }
            }

            public MemberInfoDuringAssignment this[string memberName]
            {
                get
                {
                    return this._members.FirstOrDefault(x => x.MemberName == memberName);
                }
            }
        }

        /// <summary>
        /// Running state for one member: word totals per role and the documents on which the member
        /// holds a single-user assignment, with the roles held there.
        /// </summary>
        class MemberInfoDuringAssignment
        {
            public readonly Guid MemberGuid;
            public readonly string MemberName;
            public readonly bool MemberIsSubvendorGroup;
            /// <summary>
            /// Used to keep a member from taking a second role on a document it already holds
            /// alone.
            /// </summary>
            public IEnumerable<Guid> DocumentsAssignedWithSingleUserAssignment
            {
                get
                {
                    return this.documentsAssignedWithSingleUserAssignment.Select(d => d.Key);
                }
            }

            /// <summary>
            /// Preloaded with all three roles so the tallies can be read and incremented without
            /// checking for a missing key.
            /// </summary>
            readonly Dictionary<AutoAssignRoleType, int> wordCounts = new Dictionary<AutoAssignRoleType, int>()
            {
                { AutoAssignRoleType.Translator, 0 },
                { AutoAssignRoleType.Reviewer1, 0 },
                { AutoAssignRoleType.Reviewer2, 0 }
            };

            readonly Dictionary<AutoAssignRoleType, int> weightedWordCounts = new Dictionary<AutoAssignRoleType, int>()
                {
                    { AutoAssignRoleType.Translator, 0 },
                    { AutoAssignRoleType.Reviewer1, 0 },
                    { AutoAssignRoleType.Reviewer2, 0 }
                };

            readonly Dictionary<Guid, List<AutoAssignRoleType>> documentsAssignedWithSingleUserAssignment = new Dictionary<Guid, List<AutoAssignRoleType>>();

            public MemberInfoDuringAssignment(Guid memberGuid, string memberName, bool memberIsSubvendorGroup)
            {
                MemberGuid = memberGuid;
                MemberName = memberName;
                MemberIsSubvendorGroup = memberIsSubvendorGroup;
            }

            /// <summary>
            /// A SimpleAssign marks this document and role as held alone. Any other type removes
            /// that role mark, and removes the document entry when it was the last role. In both
            /// cases the document's plain and weighted word counts are added to the role tally.
            /// </summary>
            internal void AddDocumentAndCounts(DocToAutoAssign doc, RentaZo.Networking.Common.ServerProject.AssignmentType assignmentType, AutoAssignRoleType role)
            {
                if (assignmentType == RentaZo.Networking.Common.ServerProject.AssignmentType.SimpleAssign)
                {
                    if (this.documentsAssignedWithSingleUserAssignment.ContainsKey(doc.DocumentGuid))
                    {
                        this.documentsAssignedWithSingleUserAssignment[doc.DocumentGuid].Add(role);
                    }
                    else
                    {
                        this.documentsAssignedWithSingleUserAssignment[doc.DocumentGuid] = new List<AutoAssignRoleType>() { role };
                    }
                }
                else if (this.documentsAssignedWithSingleUserAssignment.ContainsKey(doc.DocumentGuid) && this.documentsAssignedWithSingleUserAssignment[doc.DocumentGuid].Contains(role))
                {
                    if (this.documentsAssignedWithSingleUserAssignment[doc.DocumentGuid].Count == 1)
                    {
                        this.documentsAssignedWithSingleUserAssignment.Remove(doc.DocumentGuid);
                    }
                    else
                    {
                        this.documentsAssignedWithSingleUserAssignment[doc.DocumentGuid].Remove(role);
                    }
                }

                // add to the tally
                this.wordCounts[role] += doc.WordCount;
                this.weightedWordCounts[role] += doc.WeightedWordCount;
            }

            /// <summary>
            /// Used for kept existing assignments: only single-user ones are recorded, and word
            /// counts are left unchanged.
            /// </summary>
            internal void AddDocument(Guid docGuid, RentaZo.Networking.Common.ServerProject.AssignmentType currentAssignmentType, AutoAssignRoleType roleId)
            {
                if (currentAssignmentType == RentaZo.Networking.Common.ServerProject.AssignmentType.SimpleAssign)
                {
                    if (this.documentsAssignedWithSingleUserAssignment.ContainsKey(docGuid))
                    {
                        this.documentsAssignedWithSingleUserAssignment[docGuid].Add(roleId);
                    }
                    else
                    {
                        this.documentsAssignedWithSingleUserAssignment[docGuid] = new List<AutoAssignRoleType>() { roleId };
                    }
                }
            }

            /// <summary>
            /// Reads the running plain or weighted total for one role, which the balancing groups
            /// on and GetWordCount maximizes.
            /// </summary>
            internal int GetWordCounts(AutoAssignRoleType role, bool useWeightedCounts)
            {
                if (!useWeightedCounts)
                {
                    return this.wordCounts[role];
                }
                else
                {
                    return this.weightedWordCounts[role];
                }
            }
        }
    }
}
