/*
 * Builds an output path next to the input by inserting "_out" before the extension, so
 * C:\work\data.xml becomes C:\work\data_out.xml.
 */
using System.IO;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public static class CustomCodeExecutionFilePathHelper
    {
        public static string GetOutputFilePath(string inputFilePath)
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(inputFilePath), string.Format("{0}_out{1}", Path.GetFileNameWithoutExtension(inputFilePath), Path.GetExtension(inputFilePath)));
        }
    }
}
