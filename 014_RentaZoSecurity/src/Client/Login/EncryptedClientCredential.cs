/*
 * Serializable credential in which the password is encrypted through a LoginTicket, while the user
 * name stays in clear text and the hashed flag carries over.
 */
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class EncryptedClientCredential
    {
        public readonly string UserName;
        public readonly byte[] EncryptedPassword;
        public readonly bool IsEncryptedPasswordHashed;

        public EncryptedClientCredential(string userName, byte[] encryptedPassword, bool isEncryptedPasswordHashed)
        {
            UserName = userName;
            this.EncryptedPassword = encryptedPassword;
            this.IsEncryptedPasswordHashed = isEncryptedPasswordHashed;
        }

        /// <summary>
        /// Encrypts the password with the ticket's EncryptPasswordWithRndId and copies the user
        /// name and hashed flag unchanged from the plain credential.
        /// </summary>
        public static EncryptedClientCredential Create(ClientCredential clientCredential, LoginTicket loginTicket)
        {
            byte[] encryptedPassword = loginTicket.EncryptPasswordWithRndId(clientCredential.Password);

            return new EncryptedClientCredential(clientCredential.UserName, encryptedPassword, clientCredential.IsPasswordHashed);
        }
    }
}
