using System.Text;

namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// Breaks a long text into lines of at most the given length, at spaces where it can (for tooltips).
    /// Written from its caller.
    /// </summary>
    public static class StringWrapExtensions
    {
        public static string Wrap(this string text, int maxLineLength)
        {
            if (string.IsNullOrEmpty(text) || maxLineLength <= 0)
            {
                return text;
            }
            var sb = new StringBuilder();
            foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
            {
                string rest = line;
                while (rest.Length > maxLineLength)
                {
                    int cut = rest.LastIndexOf(' ', maxLineLength);
                    if (cut <= 0)
                    {
                        cut = maxLineLength;
                    }
                    sb.AppendLine(rest.Substring(0, cut));
                    rest = rest.Substring(cut).TrimStart(' ');
                }
                sb.AppendLine(rest);
            }
            return sb.ToString().TrimEnd('\r', '\n');
        }
    }
}
