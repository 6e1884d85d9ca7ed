/*
 * Serializable pair of a user name and a password hash, stored exactly as passed, with no checks
 * or hashing here.
 */
using System;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [Serializable]
    public class GetKeyParams
    {

        public GetKeyParams(string userName, string passwordHash)
        {
            UserName = userName;
            PasswordHash = passwordHash;
        }

        public string UserName { get; set; }
        public string PasswordHash { get; set; }
    }
}
