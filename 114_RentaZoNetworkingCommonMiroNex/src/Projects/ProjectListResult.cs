/*
 * Serializable response for a project list: the ProjectInfo array, whether the caller is an admin,
 * how many projects they are PM in, and the elapsed time.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ProjectListResult
    {
        [DataMember]
        public ProjectInfo[] Projects { get; private set; }
        [DataMember]
        public bool IsAdminUser { get; private set; }
        /// <summary>
        /// Passed in separately, and nothing here ties it to the length of Projects.
        /// </summary>
        [DataMember]
        public int ProjectCountInWhichUserIsPM { get; private set; }
        /// <summary>
        /// Elapsed time in milliseconds
        /// </summary>
        [DataMember]
        public int ElapsedTime { get; private set; }

        public ProjectListResult(ProjectInfo[] projects, bool isAdminUser, int projectCountInWhichUserIsPM, int elapsedTime)
        {
            this.Projects = projects;
            IsAdminUser = isAdminUser;
            ProjectCountInWhichUserIsPM = projectCountInWhichUserIsPM;
            // Stored as int milliseconds. The maximum, 2147483647, is about 24.8 days.
            ElapsedTime = elapsedTime;
        }
    }
}
