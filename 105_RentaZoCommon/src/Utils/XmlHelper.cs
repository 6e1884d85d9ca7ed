using System.IO;
using System.Text;

namespace RentaZo.Common.Utils
{
    /// <summary>
    /// Helpers for XML files.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// True if the stream holds nothing but white space (after a byte order mark), so it cannot be read as XML.
        /// Reads the stream from its position and leaves it open.
        /// </summary>
        public static bool IsEmptyFile(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                int c;
                while ((c = reader.Read()) != -1)
                {
                    if (!char.IsWhiteSpace((char)c) && c != '\uFEFF')
                        return false;
                }
                return true;
            }
        }
    }
}
