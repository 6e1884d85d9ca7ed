using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    /// <summary>
    /// Convenience class to be able to reference all candidate info from the user sid.
    /// </summary>
    class LTUserCandidateForMQSUser
    {
        public readonly Sid MQUserSid;
        public readonly LTUserCandidate LTUserCandidate;

        /// <summary>
        /// Keeps the server user's sid beside its candidate, so a conflict can be traced back to
        /// the user.
        /// </summary>
        public LTUserCandidateForMQSUser(Sid sid, LTUserCandidate ltUserCandidate)
        {
            MQUserSid = sid;
            LTUserCandidate = ltUserCandidate;
        }
    }
}
