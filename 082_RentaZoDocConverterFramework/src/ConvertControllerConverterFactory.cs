using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// The instance factory the older ConvertController (src/ConvertController.cs) makes to pick its converter, written
    /// from that controller's calls. It hands on to the built static DocumentConverterFactory and keeps, of the
    /// converters that factory finds, those that take the controller's older contract
    /// (<see cref="IConvertControllerDocumentConverter"/>); a file that no such converter takes gets none, which the
    /// controller reports as an unsupported file.
    /// </summary>
    public class ConvertControllerConverterFactory
    {
        public IConvertControllerDocumentConverter GetConverterByFilterName(string filterName)
        {
            return DocumentConverterFactory.GetConverterByFilterName(filterName) as IConvertControllerDocumentConverter;
        }

        public IConvertControllerDocumentConverter GetConverterByXmlSetting(string filterXmlConfigString)
        {
            return DocumentConverterFactory.GetConverterByXmlSetting(filterXmlConfigString) as IConvertControllerDocumentConverter;
        }

        /// <summary>The first converter matching the file's extension that takes the older contract.</summary>
        public IConvertControllerDocumentConverter GetConverter(string filePath)
        {
            return DocumentConverterFactory.GetAllMatchingDocConverters(filePath).OfType<IConvertControllerDocumentConverter>().FirstOrDefault();
        }

        /// <summary>
        /// The open/save dialog filter string of the static factory; <paramref name="fileFilterExtensions"/> gives each
        /// filter's (1-based, as the dialogs count them) file patterns, read from that string.
        /// </summary>
        public string GetFileFilters(bool includeAllFiles, bool includeBilinguals, out int defaultFilterIndex, out Dictionary<int, string> fileFilterExtensions)
        {
            string filters = DocumentConverterFactory.GetFileFilters(includeAllFiles, includeBilinguals, out defaultFilterIndex);
            fileFilterExtensions = new Dictionary<int, string>();
            string[] parts = filters.Split('|');
            for (int i = 1; i < parts.Length; i += 2)
                fileFilterExtensions[(i + 1) / 2] = parts[i];
            return filters;
        }

        /// <summary>The listed converters that take the older contract.</summary>
        public IConvertControllerDocumentConverter[] GetAllConverters()
        {
            return DocumentConverterFactory.GetAllConverters().OfType<IConvertControllerDocumentConverter>().ToArray();
        }
    }
}
