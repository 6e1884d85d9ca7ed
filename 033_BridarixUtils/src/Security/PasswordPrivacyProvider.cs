/*
 * Encrypts a PasswordWithRndId's binary form with the supplied RSA key using PKCS#1 v1.5 padding,
 * and decrypts bytes back into one, which needs the private key.
 */
using Bridarix.Utils.Security;
using System.Security.Cryptography;

namespace Bridarix.Utils.Security {
    public class PasswordPrivacyProvider {
        private RSACryptoServiceProvider rsaProvider;

        public PasswordPrivacyProvider(RSACryptoServiceProvider rsaProvider) {
            this.rsaProvider = rsaProvider;
        }

        public byte[] EncryptPwd(PasswordWithRndId pwdWithGuid) {
            return rsaProvider.Encrypt(pwdWithGuid.ToBinary(), false);
        }

        public PasswordWithRndId DecryptPwd(byte[] bytes) {
            return new PasswordWithRndId(rsaProvider.Decrypt(bytes, false));
        }
    }
}
