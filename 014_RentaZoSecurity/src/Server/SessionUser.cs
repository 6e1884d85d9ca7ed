using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace RentaZo.Security.Server {

    /// <summary>
    /// SessionUser objects are used to update the current thread's principal. See <see cref="Session.UpdateThreadPrincipal"/>
    /// </summary>
    /// <remarks>
    /// As of today a SessionUser stores a GenericPrincipal.
    /// The principal could also be stored directly, this could open the possibility of storing other type of authentication,
    /// but we don't see use-cases for a custom authentication today.
    /// </remarks>
    public abstract class SessionUser {
        /// <summary>
        /// Created once in the constructor with the authentication type "MQ".
        /// </summary>
        public readonly GenericPrincipal Principal;
        private readonly string[] roles;

        public abstract bool IsCustomerPortalUser();

        public IEnumerable<string> Roles {
            get {
                return roles;
            }
        }

        /// <summary>
        /// Better retrieve the username via Principal.Identity.Name
        /// </summary>
        public string UserName {
            get {
                return Principal.Identity.Name;
            }
        }

        public SessionUser(string username, string[] roles) {
            // The identity name is the given username; for CP users this is the email address.
            this.Principal = new GenericPrincipal(new GenericIdentity(username, "MQ"), roles);
            // Kept as given, so Roles returns null when null roles were passed.
            this.roles = roles;
        }
    }

    /// <summary>
    /// This is a base class for users which are
    /// based in the RentaZo Server (internal users) or
    /// based in the Cloud Portal (customer portal users).
    /// </summary>
    public abstract class MQSessionUserBase : SessionUser {

        public readonly Guid MQSid;
        /// <summary>
        /// MQSid is stored unchanged; non-user sessions pass Guid.Empty here.
        /// </summary>
        protected MQSessionUserBase(string username, string[] roles, Guid mqSid) : base(username, roles) {
            MQSid = mqSid;
        }

        /// <summary>How the user was authenticated (the Language Terminal and merged session users set it).</summary>
        public readonly UserMergeType MergeType;

        protected MQSessionUserBase(string username, string[] roles, Guid mqSid, UserMergeType mergeType) : this(username, roles, mqSid) {
            MergeType = mergeType;
        }

        public override bool IsCustomerPortalUser() {
            return false;
        }
    }

    /// <summary>
    /// If this is a server user, you can always get UserSid
    /// </summary>
    public class MQSessionUser : MQSessionUserBase {

        /// <summary>
        /// Logged in user's sub vendor type
        /// </summary>
        public readonly SubVendorType SubVendorType;

        /// <summary>
        /// Hashed password of the Users table's PasswordHash field
        /// </summary>
        public readonly string? PwdHash;

        /// <summary>
        /// roles may be null; it is passed through to the principal unchanged.
        /// </summary>
        public MQSessionUser(string username, string[]? roles, Guid mqSid, SubVendorType subvendorType, string? pwdHash) : base(username, roles, mqSid) {
            this.SubVendorType = subvendorType;
            this.PwdHash = pwdHash;
        }
    } // class MQSessionUser


    /// <summary>
    /// Customer portal users do not have a user in the RentaZo Server's DB.
    /// </summary>
    public class CPSessionUser : SessionUser {
        public readonly int AccountId;

        /// <summary>
        /// CP users always get an empty role array, so any role check fails for them.
        /// </summary>
        public CPSessionUser(string email, int accountId) : base(email, new string[0]) {
            AccountId = accountId;
        }

        public override bool IsCustomerPortalUser() {
            return true;
        }
    }
} // ns RentaZo.Security.Server
