/*
 * Holds one document's assignment state for a target language: word counts, the current assignees
 * for the translator role and two reviewer roles, their deadlines and their assignment types. Two
 * public constructors build it from different inputs. One takes at most a single name per role and
 * no guids. The other takes guid arrays and assignment types and no names. Both chain to a private
 * constructor that checks the name and language and stores counts and deadlines, then fill every
 * array so that none is left null.
 */
using System;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    public class DocToAssign
    {
        public readonly Guid DocumentGuid;
        public readonly string DocumentName;
        public readonly string TargetLang;
        public readonly int WordCount;
        public readonly int WeightedWordCount;

        /// <summary>
        /// Only the name-based constructor fills these, and each holds zero or one entry.
        /// </summary>
        public readonly string[] CurrentlyAssignedTranslatorNames;
        public readonly string[] CurrentlyAssignedReviewer1Names;
        public readonly string[] CurrentlyAssignedReviewer2Names;

        /// <summary>
        /// Only the guid-based constructor fills these, storing the caller's array itself rather
        /// than a copy.
        /// </summary>
        public readonly Guid[] CurrentlyAssignedTranslatorGuids;
        public readonly Guid[] CurrentlyAssignedReviewer1Guids;
        public readonly Guid[] CurrentlyAssignedReviewer2Guids;

        /// <summary>
        /// No deadline is kept for the second reviewer.
        /// </summary>
        public readonly DateTime? CurrentTranslatorDeadline;
        public readonly DateTime? CurrentReviewer1Deadline;

        public readonly AssignmentType CurrentTranslatorAssignmentType;
        public readonly AssignmentType CurrentReviewer1AssignmentType;
        public readonly AssignmentType CurrentReviewer2AssignmentType;

        /// <summary>
        /// Either array may signal an assignment, so the check works whichever constructor ran;
        /// both arrays are non-null after construction.
        /// </summary>
        public bool CurrentlyAssignedTranslator { get { return CurrentlyAssignedTranslatorNames.Length > 0 || CurrentlyAssignedTranslatorGuids.Length > 0; } }
        public bool CurrentlyAssignedReviewer1 { get { return CurrentlyAssignedReviewer1Names.Length > 0 || CurrentlyAssignedReviewer1Guids.Length > 0; } }
        public bool CurrentlyAssignedReviewer2 { get { return CurrentlyAssignedReviewer2Names.Length > 0 || CurrentlyAssignedReviewer2Guids.Length > 0; } }

        /// <summary>
        /// Private, so every instance comes from one of the two public paths, and each of those
        /// must then set all six arrays and all three types.
        /// </summary>
        private DocToAssign(Guid documentGuid, string documentName, string targetLang, int wordCount, int weightedWordCount, DateTime? currentTranslatorDeadline, DateTime? currentReviewer1Deadline) {
            // Empty strings are rejected too, even though the exception type names only null.
            if (string.IsNullOrEmpty(documentName)) throw new ArgumentNullException("documentName");
            if (string.IsNullOrEmpty(targetLang)) throw new ArgumentNullException("targetLang");

            this.DocumentGuid = documentGuid;
            this.DocumentName = documentName;
            this.TargetLang = targetLang;
            this.WordCount = wordCount;
            this.WeightedWordCount = weightedWordCount;
            this.CurrentTranslatorDeadline = currentTranslatorDeadline;
            this.CurrentReviewer1Deadline = currentReviewer1Deadline;
        }
                
        public DocToAssign(Guid documentGuid, string documentName, string targetLang, int wordCount, int weightedWordCount, string currentlyAssignedTranslatorName, DateTime? currentTranslatorDeadline, string currentlyAssignedReviewer1Name, DateTime? currentReviewer1Deadline, string currentlyAssignedReviewer2Name)
            : this(documentGuid, documentName, targetLang, wordCount, weightedWordCount, currentTranslatorDeadline, currentReviewer1Deadline) {
            // A null or empty name becomes an empty array, so the CurrentlyAssigned property
            // reports false for that role.
            this.CurrentlyAssignedTranslatorNames = string.IsNullOrEmpty(currentlyAssignedTranslatorName) ? new string[] { } : new string[] { currentlyAssignedTranslatorName };
            this.CurrentlyAssignedReviewer1Names = string.IsNullOrEmpty(currentlyAssignedReviewer1Name) ? new string[] { } : new string[] { currentlyAssignedReviewer1Name };
            this.CurrentlyAssignedReviewer2Names = string.IsNullOrEmpty(currentlyAssignedReviewer2Name) ? new string[] { } : new string[] { currentlyAssignedReviewer2Name };
            this.CurrentlyAssignedTranslatorGuids = new Guid[] { };
            this.CurrentlyAssignedReviewer1Guids = new Guid[] { };
            this.CurrentlyAssignedReviewer2Guids = new Guid[] { };
            // The name-based path carries no assignment type, so every role reads None.
            this.CurrentTranslatorAssignmentType = AssignmentType.None;
            this.CurrentReviewer1AssignmentType = AssignmentType.None;
            this.CurrentReviewer2AssignmentType = AssignmentType.None;
        }

        /// <summary>
        /// The second reviewer gets an assignment type but no deadline, which matches the shared
        /// constructor's parameters.
        /// </summary>
        public DocToAssign(Guid documentGuid, string documentName, string targetLang, int wordCount, int weightedWordCount, Guid[] currentlyAssignedTranslatorGuids, DateTime? currentTranslatorDeadline, AssignmentType currentTranslatorAssignmentType, Guid[] currentlyAssignedReviewer1Guids, DateTime? currentReviewer1Deadline, AssignmentType currentReviewer1AssignmentType, Guid[] currentlyAssignedReviewer2Guids, AssignmentType currentReviewer2AssignmentType)
            : this(documentGuid, documentName, targetLang, wordCount, weightedWordCount, currentTranslatorDeadline, currentReviewer1Deadline) {
            // A null array is replaced by an empty one, while an empty array passed in is kept as
            // given.
            this.CurrentlyAssignedTranslatorGuids = currentlyAssignedTranslatorGuids == null ? new Guid[] { } : currentlyAssignedTranslatorGuids;
            this.CurrentlyAssignedReviewer1Guids = currentlyAssignedReviewer1Guids == null ? new Guid[] { } : currentlyAssignedReviewer1Guids;
            this.CurrentlyAssignedReviewer2Guids = currentlyAssignedReviewer2Guids == null ? new Guid[] { } : currentlyAssignedReviewer2Guids;
            this.CurrentlyAssignedTranslatorNames = new string[] { };
            this.CurrentlyAssignedReviewer1Names = new string[] { };
            this.CurrentlyAssignedReviewer2Names = new string[] { };
            this.CurrentTranslatorAssignmentType = currentTranslatorAssignmentType;
            this.CurrentReviewer1AssignmentType = currentReviewer1AssignmentType;
            this.CurrentReviewer2AssignmentType = currentReviewer2AssignmentType;
        }


    }
}
