using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A whole document assigned to a group (subvendor) with one deadline, as the older server document
    /// grid (120's ProjectSourceFilesControl and its rows) shows and edits it. Written from those callers.
    /// </summary>
    [Serializable]
    public class DocumentGroupAssignmentDetailsInfo
    {
        public GroupHeaderInfo Group { get; set; }
        public DateTime Deadline { get; set; }

        public DocumentGroupAssignmentDetailsInfo(GroupHeaderInfo group, DateTime deadline)
        {
            Group = group;
            Deadline = deadline;
        }

        /// <summary>Same group (by id, as SubvendorAssignmentDetailsInfo compares) and same deadline.</summary>
        public bool AssignmentEquals(DocumentGroupAssignmentDetailsInfo o)
        {
            if (o == null) return false;
            return o.Group.GroupGuid == Group.GroupGuid && o.Deadline == Deadline;
        }
    }
}
