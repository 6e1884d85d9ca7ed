/*
 * Reads an XML file into translation units per language. First the file is rewritten in memory so
 * that entity references become mq:ch elements or numeric character references. Then the import
 * rules are applied by XPath. In-place rules are expanded into one copy per language, and all
 * rules are sorted source language first. Each language works on its own fresh copy of the
 * document: every matched content node becomes a TranslationUnit keyed by a running id, and the
 * node's inner XML is replaced by the unit's skeleton. Each language's modified copy is saved as
 * doc.<lang>.mrd in the common storage folder. If node lists are inconsistent and the config
 * allows it, the document is completed and read again before the import, and CDATA and DTD data is
 * written to side files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Common.Model;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MuLiXML.IncompleteFileHandling;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.MuLiXML
{
    internal class BasicDotNetImport
    {
        /// <summary>
        /// Caps how many empty-source warnings one import logs; later cases are not reported.
        /// </summary>
        private const int warningCountLimit = 10;

        /// <summary>
        /// Returns the units keyed by language code and then by id. Source-language rules run
        /// first, so a target unit can reuse the parsed sections and skeleton of the source unit
        /// that has the same id.
        /// </summary>
        internal static TranslationUnitsResult ReadTransUnitsFromDocument(ParagraphBasedImportOptions pbio, MuLiXMLConfig config)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            int warningsShownCount = 0;

            TagDefinitionConverter tagDefinitionConverter = new TagDefinitionConverter(config);

            Encoding encoding;
            // The encoding is passed out because the document wrappers and the DTD reader below
            // need the same encoding that was used to read the file.
            byte[] docBytes = createXmlDocumentBytes(pbio.FilePath, config, out encoding, fileSystem);

            Dictionary<string, Dictionary<int, TranslationUnit>> languageToTranslationUnits = new Dictionary<string, Dictionary<int, TranslationUnit>>();

            Dictionary<int, TranslationUnit> sourceTranslationUnits = new Dictionary<int, TranslationUnit>();
            // This dictionary is also kept in its own variable, because target units later look up
            // the source unit with the same id here.
            languageToTranslationUnits.Add(pbio.SourceLangCode, sourceTranslationUnits);

            // Builds the target list from the configured codes, leaving out the in-place marker
            // and the source, then adds environment codes and removes duplicates. For example,
            // config [en, de, InPlaceTranslation] with source en and environment [de, fr] gives
            // [de, fr].
            List<string> allTargets = config.LanguageCodes.Where((string langCode) => !langCode.Equals("InPlaceTranslation") && !langCode.Equals(pbio.SourceLangCode)).ToList();
            if (pbio.AllTargetLanguageCodesInEnvironment != null)
            {
                allTargets.AddRange(pbio.AllTargetLanguageCodesInEnvironment);
            }
            allTargets = allTargets.Distinct().ToList();

            List<ImportRule> currentRules = new List<ImportRule>();
            // An in-place rule is cloned once for the source and once for each target, so the same
            // XPaths are imported for every language; other rules are kept as they are.
            foreach (ImportRule rule in config.ImportRules)
            {
                if (rule.InPlaceTranslation)
                {
                    currentRules.Add(createImportRule(pbio.SourceLangCode, rule));
                    allTargets.ForEach(delegate (string langCode)
                    {
                        currentRules.Add(createImportRule(langCode, rule));
                    });
                }
                else
                {
                    currentRules.Add(rule);
                }
            }

            // After sorting, the source language comes first. Within a language, non-in-place
            // rules come before in-place ones, because false sorts before true. Each language's
            // rules are then contiguous, which the loop below relies on when it starts a new
            // document copy.
            currentRules = orderImportRuleList(currentRules, pbio.SourceLangCode);

            string currentLanguage = null;

            MinRequiredVersion minRequiredVersion = MinRequiredVersion.NotSpecified;
            string[] missingRequiredElements = null;
            
            // This wrapper is used only to check, and if needed complete, the node lists; the
            // import itself runs on fresh wrappers built from docBytes.
            XmlDocumentWrapper xmlDoc = new XmlDocumentWrapper(docBytes, encoding.CodePage);

            // Exceptions from the consistency check are allowed only when incomplete-file
            // processing is switched off.
            AllContentNodes allContentNodes = getAllContentNodes(currentRules, xmlDoc, !config.TryProcessingIncompFiles, pbio.SourceLangCode);

            if (allContentNodes.CompletionNeeded && config.TryProcessingIncompFiles)
            {
                pbio.ProgressListener.LogWarning(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.IncompleteFileHandling.Warning"));

                // The names of the completed elements are reported only when the correction is not
                // kept, together with the completion minimum version.
                List<string> missingElements = ContentNodeHelper.TryCompleteContentNodes(allContentNodes);
                if (!config.KeepCorrection)
                {
                    missingRequiredElements = missingElements.ToArray();
                    minRequiredVersion = ServerMinVersions.MuliXMLCompletion_MinReqVersion;
                }

                // The completed document is saved and then preprocessed again, so that docBytes
                // and the encoding used below reflect the completed content.
                string completedDocPath = Path.Combine(pbio.CommonStorageDir.Folder, $"mmq-completed.xml");

                using (Stream stream = fileSystem.File.Create(completedDocPath))
                {
                    xmlDoc.WrappedDocument.Save(stream);
                }

                docBytes = createXmlDocumentBytes(completedDocPath, config, out encoding, fileSystem);
            }

            // Set as soon as an in-place rule yields a unit; at the end it decides the minimum
            // version that is reported.
            bool foundInPlaceTranslation = false;
            XmlDocumentWrapper currentDocumentWrapper = null;
            CDataHandler cdataHandler = new CDataHandler();
            foreach (ImportRule rule in currentRules)
            {
                // On a language change, the previous language's modified copy is saved and an
                // unmodified copy is started. This keeps the skeletons written for one language
                // out of another language's document.
                if (rule.RentaZoLanguageCode != currentLanguage)
                {
                    if (currentDocumentWrapper != null)
                    {
                        string tempPath = Path.Combine(pbio.CommonStorageDir.Folder, $"doc.{currentLanguage}.mrd");
                        currentDocumentWrapper.SaveXmlDocument(tempPath);
                    }

                    //new stream read
                    currentLanguage = rule.RentaZoLanguageCode;
                    currentDocumentWrapper = new XmlDocumentWrapper(docBytes, encoding.CodePage);
                }

                if (!languageToTranslationUnits.ContainsKey(rule.RentaZoLanguageCode))
                {
                    languageToTranslationUnits.Add(rule.RentaZoLanguageCode, new Dictionary<int, TranslationUnit>());
                }

                Dictionary<int, TranslationUnit> translationUnits = languageToTranslationUnits[rule.RentaZoLanguageCode];
                // Nodes are selected on the current language's copy, which may already hold
                // skeletons written by earlier rules of the same language.
                ContentNodesPerRule contentNodesInRule = initializeContentNodesForRule(currentDocumentWrapper, rule);

                int translationUnitCount = contentNodesInRule.Contents.Count;

                // Ids continue after the highest id already used for this language. An empty
                // dictionary gives -1, so the first unit gets 0. Target units are matched to
                // source units only through this id.
                int startTextId = getLastContextId(translationUnits.Keys);
                for (int i = 0; i < translationUnitCount; i++)
                {
                    // A content XPath that yields a value instead of a node, such as a string or a
                    // count, is logged and stops the whole import.
                    if (!contentNodesInRule.Contents[i].IsNode)
                    {
                        string errorMessage = string.Format(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.InvalidXPath.Error"), rule.ContentXPath);
                        pbio.ProgressListener.LogError(errorMessage);
                        throw new Exception(errorMessage);
                    }
                    XmlNode contentNode = ((IHasXmlNode)contentNodesInRule.Contents[i]).GetNode();

                    // Nodes that fail IsImportableContent stop the import with the same
                    // invalid-XPath message.
                    if (!contentNode.IsImportableContent())
                    {
                        string errorMessage = string.Format(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.InvalidXPath.Error"), rule.ContentXPath);
                        pbio.ProgressListener.LogError(errorMessage);
                        throw new Exception(errorMessage);
                    }

                    string context = null;
                    // Contexts, comments and lengths are indexed with the content index i, so when
                    // present their lists are expected to line up with the content list.
                    if (contentNodesInRule.Contexts != null)
                    {
                        context = contentNodesInRule.Contexts[i].Value ?? string.Empty;
                    }

                    startTextId++;

                    SerializableComment commentForCurrentContent = null;
                    if (contentNodesInRule.Comments != null
                        && !string.IsNullOrWhiteSpace(contentNodesInRule.Comments[i].Value))
                    {
                        commentForCurrentContent = new SerializableComment(contentNodesInRule.Comments[i].Value, rule.CommentCategory);
                    }

                    int maxLength = -1;
                    if (contentNodesInRule.MaxLengths != null)
                    {
                        // A single length node applies to every content node; otherwise the node
                        // at the same index is used. A value that is not an unsigned integer
                        // leaves -1. Larger values are clamped, so 4294967295 becomes 2147483647.
                        string maxLengthValue = contentNodesInRule.MaxLengths[contentNodesInRule.MaxLengths.Count == 1 ? 0 : i].Value ?? string.Empty;
                        uint length;
                        if (uint.TryParse(maxLengthValue, out length))
                        {
                            maxLength = (int)Math.Min(int.MaxValue, length);
                        }
                    }

                    TranslationUnit translationUnit = createTranslationUnit(config, contentNode, context, rule.RentaZoLanguageCode,
                        maxLength, commentForCurrentContent, rule.InPlaceTranslation, pbio.SourceLangCode);

                    //According to rules creates the XML structure for the context, markup etc. (parsed content).
                    translationUnit.CreateParsedContent(config, tagDefinitionConverter, sourceTranslationUnits.ContainsKey(startTextId)
                                                                    ? sourceTranslationUnits[startTextId].AllSections : null);

                    //We warn only the first 10 incompats
                    if (translationUnit.TargetTextForEmptySource != null && warningsShownCount < warningCountLimit)
                    {
                        pbio.ProgressListener.LogWarningLocalized(default(ExceptionMessageSources), "MuLiXMLConverter.EmptySourceNode.Warning", translationUnit.TargetTextForEmptySource);
                        warningsShownCount++;
                    }
                    // The count taken before this unit is added is the unit's position within its
                    // language. The nth unit of every language therefore writes into the same
                    // CDATA entry.
                    cdataHandler.SetCDataPropsForCurrentNode(contentNode, translationUnits.Count, rule.RentaZoLanguageCode, pbio.SourceLangCode);

                    string skeleton = translationUnit.SkeletonContent;
                    // A target unit without content falls back to the skeleton of the source unit
                    // with the same id, so the saved target document keeps the source markup at
                    // that spot.
                    if (rule.RentaZoLanguageCode != pbio.SourceLangCode && !translationUnit.HasContent && sourceTranslationUnits.ContainsKey(startTextId))
                    {
                        skeleton = sourceTranslationUnits[startTextId].SkeletonContent;
                    }

                    //XML reader does not support writing this back... therefore we need XmlDocument for that
                    contentNode.InnerXml = skeleton;

                    // Recorded per unit, so an in-place rule that matches no nodes does not raise
                    // the version.
                    if (rule.InPlaceTranslation)
                    {
                        foundInPlaceTranslation = true;
                    }

                    translationUnits.Add(startTextId, translationUnit);
                }
            }

            // The loop saves a copy only when the language changes, so the last language's copy is
            // saved here.
            string lastPath = Path.Combine(pbio.CommonStorageDir.Folder, $"doc.{currentLanguage}.mrd");
            if (currentDocumentWrapper != null)
            {
                currentDocumentWrapper.SaveXmlDocument(lastPath);
            }

            // CDATA flags are written only after every language has run, because target rules add
            // to the entries the source rules created.
            cdataHandler.WriteSegmentsCDataPropsInXml(CDataHandler.CreateFilePath(pbio.CommonStorageDir.Folder));

            // The DTD is read from the original input file, using the encoding from the last
            // preprocessing pass.
            var dtdResult = XmlCommon.GetDTD(pbio.FilePath, encoding);

            DTDHandler.WriteDTDInXml(DTDHandler.CreateFilePath(pbio.CommonStorageDir.Folder), dtdResult.Line, dtdResult.Column, dtdResult.DTD);

            // In-place translation replaces any completion version requirement set earlier.
            if (foundInPlaceTranslation)
            {
                minRequiredVersion = ServerMinVersions.MuliXMLInPlaceTranslation_MinReqVersion;
            }

            return new TranslationUnitsResult(languageToTranslationUnits, tagDefinitionConverter,
                missingRequiredElements, minRequiredVersion);
        }

        /// <summary>
        /// Copies every XPath and comment setting of an in-place rule under another language code,
        /// keeping the in-place flag.
        /// </summary>
        private static ImportRule createImportRule(string langCode, ImportRule rule)
        {
            return new ImportRule(langCode, rule.InPlaceTranslation, rule.ContentXPath, rule.ContextXPath,
                rule.LengthRestrictionXPath, rule.CommentXPath, rule.CommentCategory, (XmlDocument)null);
        }

        /// <summary>
        /// Gathers the node lists of all rules, adding each distinct XPath once. It reports whether
        /// any rule's lists failed the consistency check. Only the content lists of source-language
        /// rules are flagged as source.
        /// </summary>
        private static AllContentNodes getAllContentNodes(List<ImportRule> rules, XmlDocumentWrapper doc, bool canThrowException, string sourceLang)
        {
            bool inconsistent = false;
            List<ContentNodeList> contentNodes = new List<ContentNodeList>();
            List<string> uniqueXPaths = new List<string>();
            foreach (ImportRule rule in rules)
            {
                ContentNodesPerRule cn = initializeContentNodesForRule(doc, rule);

                addContentNodes(contentNodes, cn.Contents, uniqueXPaths, rule.ContentXPath, rule.RentaZoLanguageCode == sourceLang);
                addContentNodes(contentNodes, cn.Contexts, uniqueXPaths, rule.ContextXPath);
                addContentNodes(contentNodes, cn.Comments, uniqueXPaths, rule.CommentXPath);

                // A single length node is shared by all contents, so it is not registered as a
                // per-node list; null lists are dropped in addContentNodes.
                if (cn.MaxLengths == null || cn.MaxLengths.Count != 1)
                {
                    addContentNodes(contentNodes, cn.MaxLengths, uniqueXPaths, rule.LengthRestrictionXPath);
                }

                if (!cn.IsConsistent(rule, canThrowException))
                {
                    inconsistent = true;
                }
            }

            return new AllContentNodes(contentNodes, inconsistent);
        }

        /// <summary>
        /// Content nodes are selected with SelectNodes, while context, length and comment XPaths go
        /// through NormalizedSelectNodes. An empty XPath leaves that list null, and callers read
        /// null as not configured.
        /// </summary>
        private static ContentNodesPerRule initializeContentNodesForRule(XmlDocumentWrapper doc, ImportRule rule)
        {
            List<XPathItem> contents = doc.SelectNodes(rule.ContentXPath);

            List<XPathItem> contexts = null;
            if (!string.IsNullOrEmpty(rule.ContextXPath))
            {
                contexts = doc.NormalizedSelectNodes(rule.ContextXPath);
            }

            List<XPathItem> lengths = null;
            if (!string.IsNullOrEmpty(rule.LengthRestrictionXPath))
            {
                lengths = doc.NormalizedSelectNodes(rule.LengthRestrictionXPath);
            }

            List<XPathItem> comments = null;
            if (!string.IsNullOrEmpty(rule.CommentXPath))
            {
                comments = doc.NormalizedSelectNodes(rule.CommentXPath);
            }

            return new ContentNodesPerRule(contents, contexts, comments, lengths);
        }

        /// <summary>
        /// The first list registered for an XPath wins, and later lists with the same XPath are
        /// skipped, even when they are content lists. For example, the in-place clones share one
        /// content XPath, so after sorting only the source clone's list is added.
        /// </summary>
        private static void addContentNodes(List<ContentNodeList> contentNodes, List<XPathItem> contents, List<string> uniqueXPaths, string xpath, bool isSource = false)
        {
            if (contents == null || uniqueXPaths.Contains(xpath))
            {
                //contexth and maxlengths can have the same xpath as the content.
                //These cannot be added to the list again as it corrupts the file, and the result is invalid
                return;
            }
            contentNodes.Add(new ContentNodeList(contents, isSource));
            uniqueXPaths.Add(xpath);
        }

        private static TranslationUnit createTranslationUnit(MuLiXMLConfig config, XmlNode contentNode, string contextId, string languageCode, int maxLength, SerializableComment comment, bool inPlaceTranslation, string sourceLangCode)
        {
            // Whitespace handling comes from xml:space when the config observes it and an element
            // reports one. Otherwise it comes from the tag configuration, walked up through the
            // ancestors.
            XPathNavigator nav = contentNode.CreateNavigator();
            XmlSpace xmlSpace = nav.NodeType == XPathNodeType.Element ? determineXmlSpace(nav) : XmlSpace.None;
            WSHandlingType wsHandling;
            if (config.ObserveSpaceAttribute && xmlSpace != XmlSpace.None)
            {
                wsHandling = StaticMethods.ToWhitespaceHandling(xmlSpace, config.NormalizeWhiteSpaceByDef);
            }
            else
            {
                wsHandling = getAbsoluteWSHandlingFromConfig(nav, config);
            }
            
            // Target-language units of an in-place rule start with empty content instead of the
            // node's inner XML.
            string content = inPlaceTranslation && !sourceLangCode.Equals(languageCode) ? string.Empty : contentNode.InnerXml;

            TranslationUnit transUnit = new TranslationUnit(content, contextId, languageCode,
                wsHandling, xmlSpace, maxLength, comment == null ? null : new List<SerializableComment> { comment }, inPlaceTranslation);

            return transUnit;
        }

        /// <summary>
        /// Returns the XmlSpace that a subtree reader reports once it is positioned on the
        /// element's start tag.
        /// </summary>
        private static XmlSpace determineXmlSpace(XPathNavigator navigator)
        {
            using (XmlReader reader = navigator.ReadSubtree())
            {
                reader.Read();
                return reader.XmlSpace;
            }
        }

        private static List<ImportRule> orderImportRuleList(List<ImportRule> originalList, string sourceLangCode)
        {
            //Sorting is needed, because the mqxliff file got ordered by langcode and after that inplacetranslation
            //and due to the duplication of the contents we have to avoid mixing translationunits
            //because the SkeletonContent for the non-source-language gets filled from nominal language translationunit.
            //SkeletonContent is used only to save the file.
            return originalList.OrderBy((ImportRule p) => p.RentaZoLanguageCode, new SourceLanguageFirstComparer(sourceLangCode))
                .ThenBy((ImportRule p) => p.InPlaceTranslation)
                .ToList();
        }

        /// <summary>
        /// Walks from the node up through its ancestors. An unconfigured tag ends the walk with the
        /// default, a tag with explicit handling returns that handling, and Inherit moves one level
        /// up. For example, a b tag set to Inherit inside a p tag with explicit handling yields the
        /// p setting; reaching the root without a decision yields the default.
        /// </summary>
        private static WSHandlingType getAbsoluteWSHandlingFromConfig(XPathNavigator nav, MuLiXMLConfig config)
        {
            //this does not observe different namespaces... XmlTag may have to contain namespace in the future.
            XPathNavigator tempNav = nav.Clone();
            do
            {
                XmlTag_v2 tag = config.GetTag(tempNav.Name);
                if (tag == null)
                {
                    return config.DefaultWhitespaceHandling;
                }
                else if (tag.WSHandling != WSHandlingType.Inherit)
                {
                    return tag.WSHandling;
                }
            } while (tempNav.MoveToParent());
            return config.DefaultWhitespaceHandling;
        }

        /// <summary>
        /// Turns a document that has entities into a serialized XML document that has the same entity
        /// definitions, but instead of using &entity;, it uses &lt;mq:ch&gt; tags to represent references
        /// to inline entities and numeric character references for character entities.
        /// </summary>
        /// <param name="filePath">XML file name.</param>
        /// <param name="config">Converter configuration with entity info.</param>
        /// <param name="encoding"></param>
        /// <returns>A byte array representing the XML data.</returns>
        private static byte[] createXmlDocumentBytes(string filePath, MuLiXMLConfig config, out Encoding encoding, IFileSystem fileSystem)
        {
            // An encoding detected from the file takes precedence; the configured input encoding
            // is only the fallback.
            Encoding encodingToUse = StaticMethods.GetEncodingToUse(filePath) ?? Encoding.GetEncoding(config.InputEncodingKey);

            byte[] docBytes = preprocessFileForEntities(filePath, config, encodingToUse, fileSystem);
            encoding = encodingToUse;

            return docBytes;
        }

        /// <summary>
        /// Copies the file node by node into memory. Only element starts and entity references are
        /// handled here; every other node is copied with WriteNode.
        /// </summary>
        private static byte[] preprocessFileForEntities(string filePath, MuLiXMLConfig config, Encoding encoding, IFileSystem fileSystem)
        {
            // WriteNode already advances the reader, so after it the next pass must not call Read
            // again, or the following node would be lost.
            bool moveToNextNode = true;

            bool firstElementProcessed = false;

            using (Stream stream = fileSystem.File.OpenRead(filePath))
            using (StreamReader streamReader = new StreamReader(stream, encoding, true))
            using (XmlTextReader reader = new XmlTextReader(streamReader))
            using (MemoryStream mem = new MemoryStream())
            using (XmlTextWriter writer = new XmlTextWriter(mem, encoding))
            {
                // Entity references are then resolved through the config's entity definitions
                // below, not through the DTD.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;//Setting this merely causes the entities inline to not resolve to anything

                while (!reader.EOF)
                {
                    if (moveToNextNode)
                    {
                        reader.Read();
                    }
                    moveToNextNode = true;


                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            //in case of xmlns the Write throws an exception because it tries to write an attribute
                            //without namespace when the namespace is default="...".
                           StaticMethods.ChangeAttributeName(reader, writer, "xmlns", "xmlnsRentaZoDoesNotAllowDefaultNamespace28374s", false);

                            // Only the first non-empty element, normally the root, gets the mq
                            // namespace check. If it has no xmlns:mq, the namespace and a
                            // hadnsdeclaration marker of false are added as attributes.
                            if (!firstElementProcessed && !reader.IsEmptyElement)
                            {
                                firstElementProcessed = true;
                                if (reader.MoveToAttribute("xmlns:mq"))
                                {
                                    // Returns the reader from the probed attribute to the element
                                    // itself.
                                    reader.MoveToElement();
                                }
                                else
                                {
                                    //if no mq namespace declaration is found, the backward
                                    //compatible is needed. The hadnsdeclaration attribute is indicator.

                                    writer.WriteAttributeString("xmlns:mq", "mmq-mulixml");
                                    writer.WriteAttributeString("mq:hadnsdeclaration", "false");
                                }
                            }
                            break;
                        case XmlNodeType.EntityReference:
                            // Each entity reference is looked up by name. One configured as an
                            // inline tag becomes an empty mq:ch element that carries the name, so
                            // a reference named logo becomes an mq:ch with val logo.
                            XmlEntity_v2 entity = config.GetEntity(reader.Name);
                            if (entity.Type == EntityRepresentationType.InlineTag)
                            {
                                writer.WriteStartElement("mq:ch");
                                writer.WriteAttributeString("val", reader.Name);
                                writer.WriteEndElement();
                            }
                            else if (entity.Type == EntityRepresentationType.Character && entity.Character >= 0)
                            {
                                //this has to be a raw entity because if we use chars, XmlTextWriter encodes these chars too.
                                writer.WriteRaw(string.Concat("&#", entity.Character.ToString(), ";"));
                            }
                            else
                            {
                                throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.UnexpectedEntityReference.Error"));
                            }
                            break;
                        default:
                            writer.WriteNode(reader, false);
                            moveToNextNode = false;
                            break;
                    }
                }
                // Flushes so that all buffered output is in the memory stream before it is copied
                // out.
                writer.Flush();

                return mem.ToArray();
            }
        }

        /// <summary>
        /// Returns the highest id in use, or -1 when there is none, so the caller's pre-increment
        /// starts ids at 0.
        /// </summary>
        private static int getLastContextId(IEnumerable<int> previousKeys)
        {
            if (previousKeys == null || !previousKeys.Any())
            {
                return -1;
            }
            return previousKeys.Max();
        }
    }

    /// <summary>
    /// Orders the source language code before every other code and compares the rest with
    /// string.Compare. For example, with source de, the list [fr, de, en] sorts to [de, en, fr].
    /// </summary>
    internal class SourceLanguageFirstComparer : IComparer<string>
    {
        private string sourceLanguage;
        internal SourceLanguageFirstComparer(string srcLang)
        {
            this.sourceLanguage = srcLang;
        }

        public int Compare(string x, string y)
        {
            if (x == sourceLanguage && y != sourceLanguage)
            {
                return -1;
            }
            else if (x != sourceLanguage && y == sourceLanguage)
            {
                return 1;
            }
            else
            {
                return string.Compare(x, y);
            }
        }
    } 
}
