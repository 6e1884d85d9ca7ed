/*
 * Enumerates the two kinds of server project.
 */
namespace RentaZo.Networking.Common.ServerProject
{
    public enum ServerProjectType
    {
        /// <summary>
        /// Value zero, so an unset field of this type means this member.
        /// </summary>
        OnlineProject,
        HandoffProject,
    }
}
