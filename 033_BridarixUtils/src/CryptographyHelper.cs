using System.IO;
using System.Security.Cryptography;

namespace Bridarix.Utils
{
  public static class CryptographyHelper
  {
    /// <summary>
    /// Encrypts the given data.
    /// </summary>
    /// <param name="data">The data to encrypt.</param>
    /// <param name="encryptor">The encryptor.</param>
    public static byte[] Encrypt(byte[] data, ICryptoTransform encryptor)
    {
      using (MemoryStream ms = new ())
      using (CryptoStream encryptionStream = new (ms, encryptor, CryptoStreamMode.Write))
      {
        encryptionStream.Write(data, 0, data.Length);
        // FlushFinalBlock writes the last padded block; without it the output would lack its final
        // block and fail to decrypt.
        encryptionStream.FlushFinalBlock();
        return ms.ToArray();
      }
    }


    /// <summary>
    /// Decrypts the given ciphered data.
    /// </summary>
    /// <param name="data">The data to decrypt.</param>
    /// <param name="decryptor">The decryptor.</param>
    public static byte[] Decrypt(byte[] data, ICryptoTransform decryptor)
    {
      using (var ms = new MemoryStream(data))
      using (var decryptionStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
      {
        // Plaintext from a padded cipher is never longer than the ciphertext, so the buffer is
        // sized to the input.
        byte[] cipheredBytes = new byte[data.Length];
        int offset = 0;
        int read;
        // Read may return fewer bytes than asked, so this loops until the buffer is full or the
        // stream ends.
        while (offset < cipheredBytes.Length
          && (read = decryptionStream.Read(cipheredBytes, offset, cipheredBytes.Length - offset)) > 0)
          offset += read;
        // The buffer is trimmed to the bytes actually read, so no unused tail remains.
        System.Array.Resize(ref cipheredBytes, offset);
        return cipheredBytes;
      }
    }
  }
}
