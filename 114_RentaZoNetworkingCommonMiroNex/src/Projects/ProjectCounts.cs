/*
 * Serializable pair of counts, for active and recycled projects. The constructor stores both ints
 * without any range check.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ProjectCounts
    {
        [DataMember]
        public int Active { get; set; }
        [DataMember]
        public int Recycled { get; set; }

        public ProjectCounts(int active, int recycled)
        {
            Active = active;
            Recycled = recycled;
        }
    }
}
