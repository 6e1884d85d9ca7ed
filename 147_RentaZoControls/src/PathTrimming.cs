/*
 * Shortens a path until its width, as reported by a caller-supplied measuring function, falls
 * below a limit, putting "..." where text was cut. It first tries to keep the whole file name and
 * cut the directory from its end. When even "...\" plus the file name is too wide, it cuts the
 * file name instead. getTrimmedPath finds each cut length by binary search.
 */
using System;
using Bridarix.Utils;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    public static class PathTrimming
    {
        public static string GetTrimmedPath(string path, double availableWidth, Func<string, double> measureTextWidth)
        {
            if (String.IsNullOrEmpty(path) || spaceIsEnough(path, availableWidth, measureTextWidth))
                return path;

            var fileName = System.IO.Path.GetFileName(path);
            var directory = IOHelper.GetDirectoryName(path);
            var directoryWithSep = directory + System.IO.Path.DirectorySeparatorChar;

            if (IOHelper.GetDirectoryName(path).Equals(string.Empty))
                return getTrimmedPath(fileName, "", "...", availableWidth, measureTextWidth);

            if (spaceIsEnough(@"...\" + fileName, availableWidth, measureTextWidth))
                return getTrimmedPath(directoryWithSep, "", @"...\" + fileName, availableWidth, measureTextWidth);

            if (fileName.Length == 0)
                return "...";

            var trimmedFileName = getTrimmedPath(fileName, @"...\", "...", availableWidth, measureTextWidth);
            // A result of "...\..." means not one character of the file name fit, so a bare
            // ellipsis is returned instead.
            if (trimmedFileName != @"...\...")
                return trimmedFileName;

            return "...";
        }

        static string getTrimmedPath(string textToTrim, string prefix, string suffix, double availableWidth, Func<string, double> measureTextWidth)
        {
            var lowIndex = 0;
            var highIndex = textToTrim.Length - 1;

            while (lowIndex <= highIndex)
            {
                // For example, take 10 characters with room for 5. Test 4 fits, so low becomes 4.
                // Test 6 fails, so high becomes 6. Test 5 fits and equals low, so 5 characters are
                // kept. Because highIndex starts at Length - 1, the full text is never kept. An
                // empty textToTrim skips the loop and reaches the throw.
                var testIndex = lowIndex + (highIndex - lowIndex) / 2;
                var partToTest = textToTrim.Substring(0, testIndex);
                if (spaceIsEnough(String.Format("{0}{1}{2}", prefix, partToTest, suffix), availableWidth, measureTextWidth))
                {
                    if (lowIndex == testIndex)
                        return String.Format("{0}{1}{2}", prefix, textToTrim.Substring(0, lowIndex), suffix);
                    lowIndex = testIndex;
                }
                else
                {
                    if (highIndex == testIndex)
                        return String.Format("{0}{1}{2}", prefix, textToTrim.Substring(0, highIndex), suffix);
                    highIndex = testIndex;
                }
            }

            throw new Exception("Unexpected case.");
        }

        static bool spaceIsEnough(string text, double availableWidth, Func<string, double> measureTextWidth)
        {
            // The comparison is strict, so text exactly as wide as the limit counts as not
            // fitting.
            return measureTextWidth(text) < availableWidth;
        }
    }
}
