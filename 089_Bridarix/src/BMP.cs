/*
 * Compares two bitmaps by converting each to its encoded bytes with ImageConverter, hashing both
 * with SHA-256 and checking the digests byte by byte.
 */
using System;
using System.Drawing;

public class BMP
{
    public static bool doImagesMatch(ref Bitmap bmp1, ref Bitmap bmp2)
    {
        // Any exception raised during conversion or hashing makes the method return false.
        try {
            ImageConverter converter = new ImageConverter();
            byte[] shiao1 = new byte[1], shiao2 = new byte[1];
            // The one-byte placeholder arrays only supply the byte[] target type for ConvertTo.
            shiao1 = (byte[])converter.ConvertTo(bmp1, shiao2.GetType());
            shiao2 = (byte[])converter.ConvertTo(bmp2, shiao1.GetType());

            System.Security.Cryptography.SHA256Managed sha = new System.Security.Cryptography.SHA256Managed();
            byte[] rv1 = sha.ComputeHash(shiao1),
                rv2 = sha.ComputeHash(shiao2);
            for (int i = 0; i < rv1.Length && i < rv2.Length; i++)
                if (rv1[i] != rv2[i])
                    return false;
        } catch (Exception) { return false; }
        return true;
    }
}
