/*
 * Pairs a Segment with the log of problems found while its inline tags were parsed.
 * ErrorWarningLog holds raw TagContent error lists, which TagHandler fills during parsing. It also
 * holds position-only warning lists, which TagHandler.GetCompletedTagParseLog builds from those
 * errors at the end.
 */
using System.Collections.Generic;

namespace RentaZo.CoreStructures {
	public class SegmentWithLog
	{
		#region Members
		public Segment Segment;
        private Segment sdlTabErrorCorrectedSegment;

        public ErrorWarningLog TagParseLog;
        #endregion

        #region LocalClasses

        public class ErrorWarningLog
        {
            public List<ErrorWarningComponents> CollisionWarnings = new List<ErrorWarningComponents>();
            public List<ErrorWarningComponents> DuplicationWarnings = new List<ErrorWarningComponents>();
            public List<ErrorWarningComponents> IdAttributeMissingErrorWarnings = new List<ErrorWarningComponents>();
            public List<ErrorWarningComponents> SDLStudioRelatedWarnings = new List<ErrorWarningComponents>();

            /// <summary>
            /// These raw lists are filled directly while bpt tags are parsed. The matching warning
            /// lists above stay empty until GetCompletedTagParseLog copies these entries into them.
            /// </summary>
            public List<TagHandler.TagContent> CollisionErrors = new List<TagHandler.TagContent>();
            public List<TagHandler.TagContent> DuplicateErrors = new List<TagHandler.TagContent>();
            public List<TagHandler.TagContent> IdAttributeMissingErrors = new List<TagHandler.TagContent>();

            /// <summary>
            /// Only a missing id attribute counts as an error. Collisions and duplicates are
            /// reported only as warnings. Both properties read the warning lists, so they stay
            /// false until the log has been completed.
            /// </summary>
            public bool HasErrors
            {
                get
                {
                    return IdAttributeMissingErrorWarnings.Count > 0;
                }
            }

            public bool HasWarnings
            {
                get
                {
                    return CollisionWarnings.Count > 0 || DuplicationWarnings.Count > 0 || SDLStudioRelatedWarnings.Count > 0;
                }
            }
        }

        public class ErrorWarningComponents
        {
            public string TagName { get; }
            public int LineNumber { get; }
            public int LinePosition { get; }
            public ErrorWarningComponents(string tagName, int lineNumber, int linePosition)
            {
                TagName = tagName;
                LineNumber = lineNumber;
                LinePosition = linePosition;
            }
        }

		#endregion
    }
}
