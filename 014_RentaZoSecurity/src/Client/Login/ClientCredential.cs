/*
 * Holds a user name, a password and a flag telling whether that password is already hashed;
 * EncryptedClientCredential.Create reads all three.
 */
namespace RentaZo.Security.Client.Login
{
    public class ClientCredential
    {
        public readonly string UserName;
        public readonly string Password;
        public readonly bool IsPasswordHashed;

        public ClientCredential(string userName, string password, bool isPasswordHashed)
        {
            this.UserName = userName;
            this.Password = password;
            this.IsPasswordHashed = isPasswordHashed;
        }
    }
}
