using System.Collections.Generic;
using System.Text;

namespace Bridarix.Utils
{
    /// <summary>
    /// Tells whether a character can be written in a code page (the exporters write the others as entities or escapes).
    /// </summary>
    public class CodePageDetector
    {
        static readonly Dictionary<int, CodePageDetector> detectors = new Dictionary<int, CodePageDetector>();

        readonly Encoding encoding;

        CodePageDetector(int codePage)
        {
            try
            {
                encoding = Encoding.GetEncoding(codePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            }
            catch (System.Exception)
            {
                encoding = null;
            }
        }

        public static CodePageDetector GetDetector(int codePage)
        {
            lock (detectors)
            {
                CodePageDetector d;
                if (!detectors.TryGetValue(codePage, out d))
                    detectors[codePage] = d = new CodePageDetector(codePage);
                return d;
            }
        }

        /// <summary>The detector of the encoding of that name; not Valid when the name is not known.</summary>
        public static CodePageDetector GetDetector(string encodingName)
        {
            int codePage;
            try
            {
                codePage = Encoding.GetEncoding(encodingName).CodePage;
            }
            catch (System.Exception)
            {
                codePage = -1;
            }
            return GetDetector(codePage);
        }

        /// <summary>False when the code page is not known here.</summary>
        public bool Valid
        {
            get { return encoding != null; }
        }

        public bool isThisCharPartOfTheEncoding(int c)
        {
            if (encoding == null)
                return false;
            if (encoding is UTF8Encoding || encoding is UnicodeEncoding || encoding is UTF32Encoding)
                return true;
            try
            {
                encoding.GetBytes(new[] { (char)c });
                return true;
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
        }
    }
}
