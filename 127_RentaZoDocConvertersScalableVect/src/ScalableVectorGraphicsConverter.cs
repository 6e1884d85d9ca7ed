using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XmlFloodBase;
using System;
using System.IO;
using System.Text;

namespace RentaZo.DocConverters.ScalableVectorGraphics
{
    public class ScalableVectorGraphicsConverter : XmlFloodConverterBase
    {
        // Ensures the language picker's About readme starts with the correct description of what the converter does.
        public const string ExtensionDescriptionConst = "Scalable Vector Graphics drawings (*.svg)";

        public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }

        public override string FloodFilterName
        {
            get { return "SVG"; }
        }

        // removeAdobeIllustratorCachedContent
        // The file may contain a 'cached' variant of the content in elements of the namespace
        // whose declaration has the value "&ns_ai;". Such elements are copied into the temporary
        // file only if they hold more than whitespace; everything else is copied as it is.
        string cleanedFilePath;
        private IDisposable cleanedFileScope;

        /// <summary>
        /// Writes a copy of filePath to cleanedFilePath in read order. Cached pgf blocks that hold
        /// only whitespace are dropped, and everything else is copied.
        /// </summary>
        private void removeAdobeIllustratorCachedContent(string filePath)
        {
            // The scope stays open after this method returns because the base import reads the
            // copy. ImportFinished or CleanupAfterException disposes it.
            cleanedFileScope = TempPathHelper.GetTempFileForScope(out cleanedFilePath);

            // The copy is written with the same encoding it was read with, so its text matches the
            // source.
            Encoding enc = xmlconfiguration.SelectInputEncodingBasedOnFileAndConfig(filePath);
            using (var readStream = FileSystem.File.OpenRead(filePath))
            using (var readStreamReader = new StreamReader(readStream, enc))
            using (RentaZoXmlReader inputReader = new RentaZoXmlReader(readStreamReader, structuralTags: null))
            using (var writeStream = FileSystem.File.Create(cleanedFilePath))
            using (var writeStreamWriter = new StreamWriter(writeStream, enc))
            {
                // The first part are simple static content.
                // We add them into the temporary file as it is.
                while (!inputReader.EOF && ((inputReader.Tag == null) || (inputReader.Name != "svg")))
                {
                    // Read comes before Write, so the svg start tag itself is copied before the
                    // loop stops.
                    inputReader.Read();
                    writeStreamWriter.Write(inputReader.FullValue);
                }

                if (!inputReader.EOF)
                {
                    // Find the pgf namespace variable and its namespace.
                    int i = 0;
                    // The prefix is found by the literal entity reference in the attribute value,
                    // not by a resolved namespace URI.
                    while ((i < inputReader.Tag.Attributes.Length) && (inputReader.Tag.Attributes[i].Value != "&ns_ai;"))
                    {
                        ++i;
                    }

                    // Without that declaration there is nothing to filter, so the rest of the file
                    // is copied unchanged.
                    if (i < inputReader.Tag.Attributes.Length)
                    {
                        // For example, "xmlns:i" with value "&ns_ai;" gives "i:pgf".
                        string nstag = inputReader.Tag.Attributes[i].Name.Replace("xmlns:", "") + ":pgf";

                        // Get to the first start tag of the pgf element
                        while (!inputReader.EOF)
                        {
                            inputReader.Read();
                            // A self-closing pgf has no content, so it goes to the else branch and
                            // is copied as is.
                            if (inputReader.Tag.Name == nstag && inputReader.Tag.Type != RentaZoXmlITagType.OpenClose)
                            {
                                // We are interested in this part.
                                // Read it out to a variable.
                                // If it has content x, continue to add it to the result.
                                string allValue = inputReader.FullValue;
                                // The block is buffered rather than streamed so that it can still
                                // be discarded once its end is reached.
                                bool allContentIsSpace = true;

                                // Progress until the closing tag of the pgf element.
                                while ((inputReader.Tag.Type != RentaZoXmlITagType.Close)
                                    && !inputReader.EOF)
                                {
                                    inputReader.Read();
                                    // Whitespace-only text and end tags do not count as content
                                    // (the reader has no state of its own for a whitespace block).
                                    // Once the flag is false it stays false.
                                    if (allContentIsSpace
                                        && !(inputReader.State == RentaZoXmlReaderStates.sbase && string.IsNullOrWhiteSpace(inputReader.FullValue))
                                        && (inputReader.Tag.Type != RentaZoXmlITagType.Close))
                                    {
                                        allContentIsSpace = false;
                                    }

                                    // SingleTag is a bit tricky, because it does not allow any content inside.
                                    // it's automatically closed.
                                    // StartTag can contain content (including other tags with content too),
                                    // and it ends with the EndTag.

                                    allValue += inputReader.FullValue;
                                }
                                if (!allContentIsSpace)
                                {
                                    // This part is to be kept.
                                    writeStreamWriter.Write(allValue);
                                }
                            }
                            else
                            {
                                // It's a normal content, just add it back.
                                writeStreamWriter.Write(inputReader.FullValue);
                            }
                        }
                    }
                    else
                    {
                        // We found anything else: add it to the result and continue.

                        while (!inputReader.EOF)
                        {
                            inputReader.Read();
                            writeStreamWriter.Write(inputReader.FullValue);
                        }
                    }
                }
            }
        }



        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            removeAdobeIllustratorCachedContent(filePath);
            // The base converter opens the cleaned copy, never the original file.
            base.OpenDocument(cleanedFilePath, importTask);
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            var config = new ScalableVectorGraphicsConfig(FloodFilterName, xmlconfiguration);
            return config;
        }

        public override string ToString()
        {
            return "ScalableVectorGraphics Filter";
        }

        public override void CleanupAfterException()
        {
            base.CleanupAfterException();
            // The scope is disposed only when the temporary copy exists on disk.
            if(FileSystem.File.Exists(cleanedFilePath))
            {
                cleanedFileScope.Dispose();
            }
        }

        public override void ImportFinished()
        {
            base.ImportFinished();
            if (FileSystem.File.Exists(cleanedFilePath))
            {
                cleanedFileScope.Dispose();
            }
        }
    }
}
