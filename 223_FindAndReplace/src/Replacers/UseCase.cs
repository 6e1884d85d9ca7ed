/*
 * Loads an XML configuration of named use cases, each a list of search items, and applies the
 * chosen use case to a file. The constructor deserializes the config, selects the one use case
 * whose name matches and builds its replacers in config order. ApplyUseCase reads the input text,
 * runs each replacer on the previous result and writes the text out with the configured encoding.
 * It adds or omits a byte order mark depending on whether the input had one.
 */
using FindAndReplace.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace FindAndReplace.Replacers
{
    [XmlRoot("memoQFAndReplace")]
    public class FindAndReplaceConfig
    {
        [XmlElement("usecase")]
        public UseCaseConfig[] UseCases;
    }

    public class UseCaseConfig
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("searchItem")]
        public SearchItemConfig[] SearchItems;
    }

    public class SearchItemConfig
    {
        [XmlAttribute("type")]
        public string Type;

        /// <summary>
        /// This field is not serialized directly; the element is read and written through
        /// SearchExpressionCData, so the expression can sit in a CDATA section.
        /// </summary>
        [XmlIgnore]
        public string SearchExpression;

        [XmlIgnore]
        public string ReplaceExpression;

        [XmlElement("searchExpression")]
        public System.Xml.XmlCDataSection SearchExpressionCData
        {
            get
            {
                // The document serves only as a factory for the CDATA node, so serializing writes
                // the current text as CDATA.
                var dummyXml = new System.Xml.XmlDocument();
                return dummyXml.CreateCDataSection(SearchExpression);
            }
            set { SearchExpression = value.Value; }
        }

        [XmlElement("replaceExpression")]
        public System.Xml.XmlCDataSection ReplaceExpressionCData
        {
            get
            {
                var dummyXml = new System.Xml.XmlDocument();
                return dummyXml.CreateCDataSection(ReplaceExpression);
            }
            set { ReplaceExpression = value.Value; }
        }
    }

    public class UseCase
    {
        private readonly List<Replacer> replacers;
        private readonly Encoding encoding;
        private readonly Logger logger;

        public UseCase(string useCaseName, string configPath, Encoding encoding, Logger logger)
        {
            // Replacers are built eagerly, so a bad config or pattern fails here, before any file
            // is read.
            replacers = getReplacers(useCaseName, configPath);
            logger.LogMessage("FaR use-case found");
            this.encoding = encoding;
            this.logger = logger;
        }

        private List<Replacer> getReplacers(string useCaseName, string configPath)
        {
            FindAndReplaceConfig config;
            try
            {
                config = getConfiguration(configPath);
            }
            catch (IOException)
            {
                throw new FindAndReplaceException("Specified config file not found");
            }
            catch (System.InvalidOperationException e)
            {
                // XmlSerializer reports malformed XML as InvalidOperationException, and its
                // message describes the problem.
                throw new FindAndReplaceException("Specified config file could not be parsed: " + e.Message);
            }
            try
            {
                // Single throws InvalidOperationException when no use case or more than one use
                // case has the name, so a duplicated name is also reported as not found.
                return config.UseCases.Single(useCase => useCase.Name == useCaseName).SearchItems.Select(item => Replacer.CreateFromSearchItem(item)).ToList();
            }
            catch (IOException)
            {
                throw new FindAndReplaceException("Specified config file not found");
            }
            catch (System.InvalidOperationException)
            {
                throw new FindAndReplaceException("Specified FaR use-case not found");
            }
        }

        private FindAndReplaceConfig getConfiguration(string configPath)
        {
            // config file parsing
            XmlSerializer serializer = new XmlSerializer(typeof(FindAndReplaceConfig));
            using (FileStream configFileStream = new FileStream(configPath,
                FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return (FindAndReplaceConfig)serializer.Deserialize(configFileStream);
            }
        }

        public void ApplyUseCase(string inputFilePath, string outputFilePath)
        {
            // ReadAllText detects a BOM itself and leaves it out of the text, so the check below
            // looks at the raw bytes.
            String text = File.ReadAllText(inputFilePath, encoding);
            Encoding enc = encoding;
            // To detect BOM
            bool hasPreamble = false;
            byte[] preamble = encoding.GetPreamble();
            if (preamble.Length > 0) {
                byte[] buffer = new byte[preamble.Length];
                using (FileStream stream = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read)) {
                    int length = stream.Read(buffer, 0, preamble.Length);
                    // Only the bytes actually read are compared. With UTF-8, a file starting EF BB
                    // BF gives true. An empty file reads 0 bytes, so two empty sequences are
                    // compared and the result is also true.
                    hasPreamble = buffer.Take(length).SequenceEqual(preamble.Take(length));
                }
            }

            foreach (var replacer in replacers) {
                logger.LogMessage($"Doing replace");
                // Each replacer works on the previous one's output, so an earlier item can create
                // or remove matches for later items.
                text = replacer.Replace(text);
            }
            // We have to recreate the encoding here to keep the proper BOM-ness together with the encoding
            switch(encoding.BodyName)
            {
                case "utf-8":
                    // Each case builds an encoder with the same byte order whose BOM output
                    // follows hasPreamble; unlisted encodings keep the configured instance
                    // unchanged.
                    enc = new UTF8Encoding(hasPreamble);
                    break;
                case "utf-16":
                    enc = new UnicodeEncoding(false, hasPreamble);
                    break;
                case "unicodeFFFE":
                    enc = new UnicodeEncoding(true, hasPreamble);
                    break;
                case "utf-32":
                    enc = new UTF32Encoding(false, hasPreamble);
                    break;
                case "utf-32BE":
                    enc = new UTF32Encoding(true, hasPreamble);
                    break;
                default:
                    break;
            }
            File.WriteAllText(outputFilePath, text, enc);
        }
    }
}
