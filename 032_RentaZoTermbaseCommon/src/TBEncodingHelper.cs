/*
 * Tells whether a file starts with a byte order mark by reading its first four bytes and testing
 * them against a series of known Unicode BOM patterns. Only a yes or no is returned, not which
 * encoding matched.
 */
using System.IO;
namespace RentaZo.Termbase.Common
{
    public static class TBEncodingHelper
    {
        public static bool FileHasBom(string filePath)
        {
            bool ret = false;
            // File.OpenRead throws if the path is missing or cannot be opened; disposing the
            // reader closes the file.
            using (BinaryReader reader = new BinaryReader(File.OpenRead(filePath)))
            {

                // ReadBytes returns fewer than four bytes for a short file, so each check tests
                // bom.Length before indexing; an empty file gives false.
                byte[] bom = reader.ReadBytes(4);
                // UTF-8
                if (!ret && bom.Length >= 3)
                {
                    ret = bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf;
                }

                // UTF-16 BE
                if (!ret && bom.Length >= 2)
                {
                    ret = bom[0] == 0xfe && bom[1] == 0xff;
                }

                // UTF-16 LE
                if (!ret && bom.Length >= 2)
                {
                    ret = bom[0] == 0xff && bom[1] == 0xfe;
                }

                // UTF-32 BE
                if (!ret && bom.Length >= 4)
                {
                    ret = bom[0] == 0x00 && bom[1] == 0x00 && bom[2] == 0xfe && bom[3] == 0xff;
                }

                // UTF-32 LE
                if (!ret && bom.Length >= 4)
                {
                    ret = bom[0] == 0xff && bom[1] == 0xfe && bom[2] == 0x00 && bom[3] == 0x00;
                }

                // UTF-7
                if (!ret && bom.Length >= 4 && bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76)
                {
                    ret = (bom[3] == 0x38 || bom[3] == 0x39 || bom[3] == 0x2b || bom[3] == 0x2f);
                }

                // UTF-1
                if (!ret && bom.Length >= 3)
                {
                    ret = bom[0] == 0xf7 && bom[1] == 0x64 && bom[2] == 0x4c;
                }

                // UTF-EBCDIC
                if (!ret && bom.Length >= 4)
                {
                    ret = bom[0] == 0xdd && bom[1] == 0x73 && bom[2] == 0x66 && bom[3] == 0x73;
                }

                // SCSU
                if (!ret && bom.Length >= 3)
                {
                    ret = bom[0] == 0x0e && bom[1] == 0xfe && bom[2] == 0xff;
                }

                // BOCU-1
                if (!ret && bom.Length >= 3)
                {
                    ret = bom[0] == 0xfb && bom[1] == 0xee && bom[2] == 0x28;
                }

                // GB18030
                if (!ret && bom.Length >= 4)
                {
                    ret = bom[0] == 0x84 && bom[1] == 0x31 && bom[2] == 0x95 && bom[3] == 0x33;
                }
            }

            return ret;
        }
    }
}
