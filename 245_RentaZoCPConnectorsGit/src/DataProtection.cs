/*
 * Encrypts and decrypts strings with Windows DPAPI for the current user, producing Base64 text.
 * Protect UTF-8 encodes the secret, draws 16 random entropy bytes, encrypts with them, and puts
 * the entropy in front of the ciphertext before Base64 encoding. Unprotect reverses these steps,
 * reading the first 16 bytes back as entropy.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RentaZo.CP.Connectors.Git
{
   internal static class DataProtection
   {
      /// <summary>
      /// Both directions rely on this length, so changing it makes values protected earlier
      /// unreadable.
      /// </summary>
      private const int EntropySize = 16;

      /// <summary>
      /// Encrypts the specified secret.
      /// </summary>
      /// <param name="secret">The secret.</param>
      public static string Protect(string secret)
      {
         var secretBytes = Encoding.UTF8.GetBytes(secret);

         // Generate additional entropy, stored in front of the encrypted data
         byte[] entropy = CreateEntropy();

         var encryptedSecret = ProtectedData.Protect(secretBytes, entropy, DataProtectionScope.CurrentUser);

         // The entropy goes first, so Unprotect can find it at a fixed offset.
         var mergedData = MergeArray(entropy, encryptedSecret);

         string result = Convert.ToBase64String(mergedData);

         return result;
      }

      /// <summary>
      /// Unprotects the specified protected data.
      /// </summary>
      /// <param name="protectedData">The protected data.</param>
      public static string Unprotect(string protectedData)
      {
         byte[] data = Convert.FromBase64String(protectedData);

         // For example, 16+N decoded bytes become 16 entropy bytes and N ciphertext bytes.
         SplitArray(data, EntropySize, out byte[] entropy, out byte[] encryptedSecret);

         // The same entropy and scope used in Protect are required for decryption to succeed.
         var secretBytes = ProtectedData.Unprotect(encryptedSecret, entropy, DataProtectionScope.CurrentUser);

         var result = Encoding.UTF8.GetString(secretBytes);

         return result;
      }

      /// <summary>
      /// Creates random additional entropy.
      /// </summary>
      private static byte[] CreateEntropy()
      {
         byte[] entropy = new byte[EntropySize];

         using (RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider())
         {
            provider.GetBytes(entropy);

            return entropy;
         }
      }

      private static byte[] MergeArray(byte[] firstArray, byte[] secondArray)
      {
         byte[] mergedArray = new byte[firstArray.Length + secondArray.Length];
         Buffer.BlockCopy(firstArray, 0, mergedArray, 0, firstArray.Length);
         // The second array starts right after the first, at offset firstArray.Length.
         Buffer.BlockCopy(secondArray, 0, mergedArray, firstArray.Length, secondArray.Length);
         return mergedArray;
      }

      private static void SplitArray(byte[] source, int splitAt, out byte[] firstArray, out byte[] secondArray)
      {
         firstArray = new byte[splitAt];
         Buffer.BlockCopy(source, 0, firstArray, 0, splitAt);

         // The remainder gets everything after splitAt, whatever its length.
         secondArray = new byte[source.Length - splitAt];
         Buffer.BlockCopy(source, splitAt, secondArray, 0, secondArray.Length);
      }
   }
}
