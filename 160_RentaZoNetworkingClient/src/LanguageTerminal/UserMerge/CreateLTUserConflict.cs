/*
 * Holds one conflict: the Sid of the user that could not be created and the server's error. Each
 * user choice is forwarded, with that Sid, to the resolver that created it, and the resolver
 * updates its own lists.
 */
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    class CreateLTUserConflict
    {
        private readonly IResolverForCreateLTUserConflicts resolver;
        public readonly Sid MQUserSid;
        public readonly CreateLTUserError Error;

        public CreateLTUserConflict(IResolverForCreateLTUserConflicts resolver, Sid sid, CreateLTUserError error)
        {
            this.MQUserSid = sid;
            this.Error = error;
            this.resolver = resolver;
        }

        internal void Skip()
        {
            resolver.SkipUser(MQUserSid);
        }

        internal void ResolveWithMerge()
        {
            // The merge target is the LT user named in the server's error for this conflict.
            resolver.ResolveWithMerge(MQUserSid, Error.ConflictingLTUser);
        }

        internal void ResolveWithNewProperties(string username, string email)
        {
            resolver.ResolveWithNewProperties(MQUserSid, username, email);
        }
    }
}
