/*
 * Converts between a flat ICML XML document, whose root is a Document element, and the folder of
 * part files that an IDML package holds, in both directions. CreateIdml sorts the root's top-level
 * elements into resource, tag, designmap, story and spread files built from embedded skeletons,
 * then zips that folder. HandleImportFinished deletes the folder and saves the ICML with its root
 * emptied as skeleton.icml, which MrdContainsIcmlSkeleton checks for. CreateIcml needs that
 * skeleton beside a folder of part files: it reloads the bare root and appends the parts' contents
 * back under it. The two appendChildren overloads do all the copying, one by XPath and one from a
 * ready node sequence.
 */
using System.IO;
using System.IO.Abstractions;
using System.Text;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
    internal static class IcmlHelper
    {
        /// <summary>
        /// Name of the emptied root copy that HandleImportFinished writes and that CreateIcml and
        /// MrdContainsIcmlSkeleton look for; each of them joins it to the folder path it is given.
        /// </summary>
        private const string icmlSkeletonFileName = "skeleton.icml";
        /// <summary>
        /// Subfolder of tmpPath that CreateIdml fills with part files and HandleImportFinished
        /// deletes.
        /// </summary>
        private const string idmlFolderName = "idml";

        /// <summary>
        /// Reads the ICML at filePath, writes the part files under tmpPath/idml and returns the
        /// path of the zip made from them. Each part starts from an embedded skeleton whose root is
        /// found under the idPkg namespace, so a missing resource or root makes the load or the
        /// append throw. Elements are copied in document order for each XPath, one XPath after
        /// another; for example, all FontFamily elements come before all CompositeFont elements in
        /// Fonts.xml.
        /// </summary>
        public static string CreateIdml(string tmpPath, string filePath)
        {
            var fs = DocConverterFileSystem.Default;
            var idmlFolderPath = Path.Combine(tmpPath, idmlFolderName);
            // The subfolders are created first because the Save calls below write into them and do
            // not create directories.
            fs.Directory.CreateDirectory(idmlFolderPath);
            fs.Directory.CreateDirectory(Path.Combine(idmlFolderPath, "MasterSpreads"));
            fs.Directory.CreateDirectory(Path.Combine(idmlFolderPath, "Resources"));
            fs.Directory.CreateDirectory(Path.Combine(idmlFolderPath, "Spreads"));
            fs.Directory.CreateDirectory(Path.Combine(idmlFolderPath, "Stories"));
            fs.Directory.CreateDirectory(Path.Combine(idmlFolderPath, "XML"));

            using (var readStream = fs.File.OpenRead(filePath))
            using (var reader = new XmlTextReader(readStream))
            {
                // With a null resolver the reader does not fetch any external DTD or entity that
                // the file refers to.
                reader.XmlResolver = null;
                var document = new XmlDocument();
                document.Load(reader);
                // Story ids are collected first because both the designmap StoryList and the
                // spread's text frames need them, in document order. Every Story must carry a Self
                // attribute, or the Value access throws NullReferenceException.
                List<string> storyIds = new List<string>();
                foreach (XmlElement storyNode in document.SelectNodes("/Document/Story"))
                {
                    storyIds.Add(storyNode.Attributes["Self"].Value);
                }

                // Create Resources/Fonts.xml
                using (Stream skeletonStream = Assembly
                    .GetExecutingAssembly()
                    .GetManifestResourceStream("RentaZo.DocConverters.IDML.IdmlSkeletons.Resources.Fonts.xml"))
                {
                    var fonts = new XmlDocument();
                    fonts.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(fonts.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var rootNode = fonts.SelectSingleNode("/idPkg:Fonts", skeletonXmlNamespaceManager);
                    // Font families go in before composite fonts, directly under the skeleton's
                    // idPkg:Fonts root.
                    appendChildren(fonts, rootNode, document, "/Document/FontFamily");
                    appendChildren(fonts, rootNode, document, "/Document/CompositeFont");
                    fonts.Save(Path.Combine(idmlFolderPath, "Resources", "Fonts.xml"));
                }

                // Create Resources/Graphic.xml
                using (Stream skeletonStream = Assembly
                    .GetExecutingAssembly()
                    .GetManifestResourceStream("RentaZo.DocConverters.IDML.IdmlSkeletons.Resources.Graphic.xml"))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var rootNode = resource.SelectSingleNode("/idPkg:Graphic", skeletonXmlNamespaceManager);
                    appendChildren(resource, rootNode, document, "/Document/Color");
                    appendChildren(resource, rootNode, document, "/Document/Ink");
                    appendChildren(resource, rootNode, document, "/Document/Swatch");
                    appendChildren(resource, rootNode, document, "/Document/StrokeStyle");
                    resource.Save(Path.Combine(idmlFolderPath, "Resources", "Graphic.xml"));
                }

                // Create Resources/Preferences.xml
                using (Stream skeletonStream = Assembly
                    .GetExecutingAssembly()
                    .GetManifestResourceStream("RentaZo.DocConverters.IDML.IdmlSkeletons.Resources.Preferences.xml"))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var rootNode = resource.SelectSingleNode("/idPkg:Preferences", skeletonXmlNamespaceManager);

                    appendChildren(resource, rootNode, document, "/Document/FootnoteOption");
                    appendChildren(resource, rootNode, document, "/Document/TinDocumentDataObject");
                    resource.Save(Path.Combine(idmlFolderPath, "Resources", "Preferences.xml"));
                }

                // Create Resources/Styles.xml
                using (Stream skeletonStream = Assembly
                    .GetExecutingAssembly()
                    .GetManifestResourceStream("RentaZo.DocConverters.IDML.IdmlSkeletons.Resources.Styles.xml"))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var rootNode = resource.SelectSingleNode("/idPkg:Styles", skeletonXmlNamespaceManager);

                    // Root style groups of the four kinds come first, then the plain group
                    // elements of the same four kinds, each kind in the order listed.
                    appendChildren(resource, rootNode, document, "/Document/RootCharacterStyleGroup");
                    appendChildren(resource, rootNode, document, "/Document/RootParagraphStyleGroup");
                    appendChildren(resource, rootNode, document, "/Document/RootCellStyleGroup");
                    appendChildren(resource, rootNode, document, "/Document/RootTableStyleGroup");

                    appendChildren(resource, rootNode, document, "/Document/CharacterStyleGroup");
                    appendChildren(resource, rootNode, document, "/Document/ParagraphStyleGroup");
                    appendChildren(resource, rootNode, document, "/Document/CellStyleGroup");
                    appendChildren(resource, rootNode, document, "/Document/TableStyleGroup");

                    resource.Save(Path.Combine(idmlFolderPath, "Resources", "Styles.xml"));
                }

                // Create Tags/Tags.xml
                using (Stream skeletonStream = Assembly
                    .GetExecutingAssembly()
                    .GetManifestResourceStream("RentaZo.DocConverters.IDML.IdmlSkeletons.XML.Tags.xml"))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var rootNode = resource.SelectSingleNode("/idPkg:Tags", skeletonXmlNamespaceManager);
                    appendChildren(resource, rootNode, document, "/Document/XMLTag");
                    resource.Save(Path.Combine(idmlFolderPath, "XML", "Tags.xml"));
                }

                // Create designmap.xml
                var designmap = new XmlDocument();
                {
                    // ImportNode with deep set to false copies only the Document element and its
                    // attributes, so the designmap root keeps the ICML root's attributes but none
                    // of its children; the wanted children are appended below.
                    var rootNode = designmap.ImportNode(document.SelectSingleNode("/Document"), false);
                    {
                        var storyListAttr = designmap.CreateAttribute("StoryList");
                        // Joins the ids with single spaces, so "u1" and "u2" give "u1 u2".
                        // Aggregate without a seed throws InvalidOperationException when the file
                        // has no Story element, so this step needs at least one story.
                        storyListAttr.Value = storyIds.Aggregate((storyList, idToAdd) => storyList + " " + idToAdd).Trim();
                        rootNode.Attributes.Append(storyListAttr);
                        designmap.AppendChild(rootNode);
                        // These element kinds become direct children of the designmap root, ahead
                        // of the link elements; CreateIcml later copies them back under the ICML
                        // root.
                        appendChildren(designmap, rootNode, document, "/Document/NumberingList");
                        appendChildren(designmap, rootNode, document, "/Document/ConditionalTextReference");
                        appendChildren(designmap, rootNode, document, "/Document/TextVariable");
                        appendChildren(designmap, rootNode, document, "/Document/CrossReferenceFormat");
                        appendChildren(designmap, rootNode, document, "/Document/DocumentUser");
                        {
                            // Link element that points at the Fonts.xml part written above; the
                            // next four blocks add the same kind of link for Graphic, Preferences,
                            // Styles and the single spread. CreateIcml leaves out all five by
                            // local name when it merges the designmap back.
                            var fontsNode = designmap.CreateElement("idPkg:Fonts");
                            var srcAttr = designmap.CreateAttribute("src");
                            srcAttr.Value = "Resources/Fonts.xml";
                            fontsNode.Attributes.Append(srcAttr);
                            rootNode.AppendChild(fontsNode);
                        }
                        {
                            var graphicNode = designmap.CreateElement("idPkg:Graphic");
                            var srcAttr = designmap.CreateAttribute("src");
                            srcAttr.Value = "Resources/Graphic.xml";
                            graphicNode.Attributes.Append(srcAttr);
                            rootNode.AppendChild(graphicNode);
                        }
                        {
                            var preferencesNode = designmap.CreateElement("idPkg:Preferences");
                            var srcAttr = designmap.CreateAttribute("src");
                            srcAttr.Value = "Resources/Preferences.xml";
                            preferencesNode.Attributes.Append(srcAttr);
                            rootNode.AppendChild(preferencesNode);
                        }
                        {
                            var stylesNode = designmap.CreateElement("idPkg:Styles");
                            var srcAttr = designmap.CreateAttribute("src");
                            srcAttr.Value = "Resources/Styles.xml";
                            stylesNode.Attributes.Append(srcAttr);
                            rootNode.AppendChild(stylesNode);
                        }
                        {
                            var spreadNode = designmap.CreateElement("idPkg:Spread");
                            var srcAttr = designmap.CreateAttribute("src");
                            srcAttr.Value = "Spreads/Spread_uad.xml";
                            spreadNode.Attributes.Append(srcAttr);
                            rootNode.AppendChild(spreadNode);
                        }
                        designmap.Save(Path.Combine(idmlFolderPath, "designmap.xml"));
                    }
                }

                // Create Stories/Story_XX.xml
                foreach (XmlNode story in document.SelectNodes("/Document/Story"))
                {
                    // The skeleton is loaded again for each story so that every story file starts
                    // from an empty idPkg:Story root.
                    using (Stream skeletonStream = Assembly
                        .GetExecutingAssembly()
                        .GetManifestResourceStream("RentaZo.DocConverters.IDML.IdmlSkeletons.Stories.Story.xml"))
                    {
                        var storyXml = new XmlDocument();
                        storyXml.Load(skeletonStream);
                        var skeletonXmlNamespaceManager = new XmlNamespaceManager(storyXml.NameTable);
                        skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                        var rootNode = storyXml.SelectSingleNode("/idPkg:Story", skeletonXmlNamespaceManager);
                        // A deep import copies the whole Story element, with all its content,
                        // under the wrapper root.
                        var nodeToAppend = storyXml.ImportNode(story, true);
                        rootNode.AppendChild(nodeToAppend);

                        string storyId = story.Attributes["Self"].Value;
                        // The file is named Story_{Self}.xml, and getStoryFilePath checks that the
                        // name stays inside Stories.
                        storyXml.Save(getStoryFilePath(Path.Combine(idmlFolderPath, "Stories"), storyId));
                    }
                }

                // Create Spreads/Spread_uad.xml
                using (Stream skeletonStream = Assembly
                    .GetExecutingAssembly()
                    .GetManifestResourceStream("RentaZo.DocConverters.IDML.IdmlSkeletons.Spreads.Spread_uad.xml"))
                {
                    var spreadXml = new XmlDocument();
                    spreadXml.Load(skeletonStream);
                    var spreadXmlNamespaceManager = new XmlNamespaceManager(spreadXml.NameTable);
                    spreadXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    // The first TextFrame under the skeleton's Spread serves as a template; if it
                    // is absent, SelectSingleNode returns null and the Clone call below throws.
                    var rootSpreadNode = spreadXml.SelectSingleNode("/idPkg:Spread/Spread", spreadXmlNamespaceManager);
                    var textFrameNode = spreadXml.SelectSingleNode("/idPkg:Spread/Spread/TextFrame", spreadXmlNamespaceManager);
                    var lastAddedTextFrame = textFrameNode;

                    // Each clone is made from the frame added last and inserted right after it, so
                    // the frames follow storyIds order. With ids u1 and u2 the spread holds the
                    // template, then the u1 frame, then the u2 frame; removing the template below
                    // leaves u1 and u2.
                    foreach (string storyId in storyIds)
                    {
                        XmlNode textFrameClone = lastAddedTextFrame.Clone();
                        // The template must already carry a ParentStory attribute, since the
                        // indexer returns null for a missing one and the assignment would then
                        // throw.
                        textFrameClone.Attributes["ParentStory"].Value = storyId;
                        rootSpreadNode.InsertAfter(textFrameClone, lastAddedTextFrame);
                        lastAddedTextFrame = textFrameClone;
                    }

                    // Only the per-story frames stay in the spread once the template is removed.
                    rootSpreadNode.RemoveChild(textFrameNode);

                    spreadXml.Save(Path.Combine(idmlFolderPath, "Spreads", "Spread_uad.xml"));
                }
            }

            var icmlPath = Path.Combine(idmlFolderPath, "content.idml");
            ZipHelper.ZipFolderContent(idmlFolderPath, icmlPath, null);

            return icmlPath;
        }

        /// <summary>
        /// Builds Stories/Story_{id}.xml and throws ApplicationException when the resolved path is
        /// not under the Stories folder. The folder prefix gets exactly one trailing separator, so
        /// a sibling folder such as Stories2 cannot pass the StartsWith check, and the comparison
        /// ignores case. Example: id "x/../../y" gives Story_x/../../y.xml, which resolves to
        /// idml/y.xml and is rejected.
        /// </summary>
        private static string getStoryFilePath(string storiesFolderPath, string storyId)
        {
            var storyFilePath = Path.Combine(storiesFolderPath, string.Format("Story_{0}.xml", storyId));
            var fullFolderPath = Path.GetFullPath(storiesFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(storyFilePath).StartsWith(fullFolderPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("Unexpected story id");
            }
            return storyFilePath;
        }

        /// <summary>
        /// Deep-imports every node that the XPath selects in source and appends the copies under
        /// targetNode in document order; when nothing matches, the target stays unchanged. The
        /// copies belong to targetDocument, so source is not modified.
        /// </summary>
        private static void appendChildren(XmlDocument targetDocument, XmlNode targetNode, XmlDocument source, string path)
        {
            var children = source.SelectNodes(path);

            foreach (XmlNode node in children)
            {
                var importedNode = targetDocument.ImportNode(node, true);
                targetNode.AppendChild(importedNode);
            }
        }

        /// <summary>
        /// Deletes tmpPath/idml with a retrying helper and ignores any failure. It then loads the
        /// ICML at filePath and saves it as tmpPath/skeleton.icml with every child of /Document
        /// removed, keeping the root element and its attributes for CreateIcml to fill again.
        /// </summary>
        public static void HandleImportFinished(string tmpPath, string filePath)
        {
            var fs = DocConverterFileSystem.Default;
            // Deleting the temporary folders is not really necessary. It's purpose is just to cut down on space consumption.
            try
            {
                IOHelper.DeleteDirectoryRetry(Path.Combine(tmpPath, idmlFolderName), true);
            }
            catch {}

            using (var stream = fs.File.OpenRead(filePath))
            using (var reader = new XmlTextReader(stream))
            {
                reader.XmlResolver = null;
                var document = new XmlDocument();
                document.Load(reader);
                var rootNode = document.SelectSingleNode("/Document");

                // Children are removed one at a time from index 0 because ChildNodes is a live
                // list, and removing nodes while enumerating it would skip some. Text, whitespace
                // and comment nodes under the root are removed as well; a root not named Document
                // leaves rootNode null and this line throws.
                while (rootNode.ChildNodes.Count > 0)
                {
                    rootNode.RemoveChild(rootNode.ChildNodes[0]);
                }

                document.Save(Path.Combine(tmpPath, icmlSkeletonFileName));
            }
        }

        /// <summary>
        /// True when tmpPath holds the skeleton.icml file that HandleImportFinished writes.
        /// </summary>
        public static bool MrdContainsIcmlSkeleton(string tmpPath)
        {
            return DocConverterFileSystem.Default.File.Exists(Path.Combine(tmpPath, icmlSkeletonFileName));
        }

        /// <summary>
        /// Rebuilds an ICML file at targetPath from skeleton.icml and the part files in
        /// idmlFolderPath. Children go under the skeleton root in a fixed order: Fonts, Graphic,
        /// Preferences, Styles, Tags, the remaining designmap children, then the contents of each
        /// file in Stories, in the order GetFiles returns them. Every part file and its root must
        /// be present, or opening the file or reading ChildNodes throws.
        /// </summary>
        public static void CreateIcml(string idmlFolderPath, string targetPath)
        {
            var fs = DocConverterFileSystem.Default;

            using (var stream = fs.File.OpenRead(Path.Combine(idmlFolderPath, icmlSkeletonFileName)))
            using (var reader = new XmlTextReader(stream))
            {
                reader.XmlResolver = null;
                var icml = new XmlDocument();
                icml.Load(reader);
                var rootNode = icml.SelectSingleNode("/Document");

                // FileMode.Open throws FileNotFoundException when the part file is absent.
                using (var skeletonStream = fs.File.Open(Path.Combine(idmlFolderPath, "Resources", "Fonts.xml"), System.IO.FileMode.Open))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var sourceNodes = resource.SelectSingleNode("/idPkg:Fonts", skeletonXmlNamespaceManager).ChildNodes.Cast<XmlNode>();
                    appendChildren(icml, rootNode, sourceNodes);
                }

                using (var skeletonStream = fs.File.Open(Path.Combine(idmlFolderPath, "Resources", "Graphic.xml"), System.IO.FileMode.Open))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var sourceNodes = resource.SelectSingleNode("/idPkg:Graphic", skeletonXmlNamespaceManager).ChildNodes.Cast<XmlNode>();
                    appendChildren(icml, rootNode, sourceNodes);
                }

                using (var skeletonStream = fs.File.Open(Path.Combine(idmlFolderPath, "Resources", "Preferences.xml"), System.IO.FileMode.Open))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var sourceNodes = resource.SelectSingleNode("/idPkg:Preferences", skeletonXmlNamespaceManager).ChildNodes.Cast<XmlNode>();
                    appendChildren(icml, rootNode, sourceNodes);
                }

                using (var skeletonStream = fs.File.Open(Path.Combine(idmlFolderPath, "Resources", "Styles.xml"), System.IO.FileMode.Open))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var sourceNodes = resource.SelectSingleNode("/idPkg:Styles", skeletonXmlNamespaceManager).ChildNodes.Cast<XmlNode>();
                    appendChildren(icml, rootNode, sourceNodes);
                }

                using (var skeletonStream = fs.File.Open(Path.Combine(idmlFolderPath, "XML", "Tags.xml"), System.IO.FileMode.Open))
                {
                    var resource = new XmlDocument();
                    resource.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(resource.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var sourceNodes = resource.SelectSingleNode("/idPkg:Tags", skeletonXmlNamespaceManager).ChildNodes.Cast<XmlNode>();
                    appendChildren(icml, rootNode, sourceNodes);
                }

                using (var skeletonStream = fs.File.Open(Path.Combine(idmlFolderPath, "designmap.xml"), System.IO.FileMode.Open))
                {
                    var designmap = new XmlDocument();
                    designmap.Load(skeletonStream);
                    var skeletonXmlNamespaceManager = new XmlNamespaceManager(designmap.NameTable);
                    skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                    var sourceNodes = designmap
                        .SelectSingleNode("/Document", skeletonXmlNamespaceManager)
                        .ChildNodes.Cast<XmlNode>();
                    // These link elements only point at part files whose contents were already
                    // merged above, so they are left out. LocalName is compared so that the
                    // prefix the link elements carry after loading is ignored.
                    var storyPkgNodes = sourceNodes.Where(n => n.LocalName != "Fonts" && n.LocalName != "Graphic" && n.LocalName != "Preferences" && n.LocalName != "Styles" && n.LocalName != "Spread");
                    appendChildren(icml, rootNode, storyPkgNodes);
                }

                foreach (string file in fs.Directory.GetFiles(Path.Combine(idmlFolderPath, "Stories")))
                {
                    using (var skeletonStream = fs.File.Open(file, System.IO.FileMode.Open))
                    {
                        var story = new XmlDocument();
                        // PreserveWhitespace keeps whitespace-only nodes in the story, where
                        // spaces between elements can be part of the text, and those nodes are
                        // imported too. The other parts are loaded without it, so their
                        // whitespace-only nodes are dropped.
                        story.PreserveWhitespace = true;
                        story.Load(skeletonStream);
                        var skeletonXmlNamespaceManager = new XmlNamespaceManager(story.NameTable);
                        skeletonXmlNamespaceManager.AddNamespace("idPkg", "http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging");
                        var sourceNodes = story.SelectSingleNode("/idPkg:Story", skeletonXmlNamespaceManager).ChildNodes.Cast<XmlNode>();
                        appendChildren(icml, rootNode, sourceNodes);
                    }
                }

                // A StreamWriter with UTF8Encoding(false) writes the file without a byte order
                // mark, and File.Create overwrites any existing target.
                using (var writer = new System.IO.StreamWriter(fs.File.Create(targetPath), new UTF8Encoding(false)))
                {
                    icml.Save(writer);
                }
            }
        }

        /// <summary>
        /// Overload used by CreateIcml that deep-imports each node of a sequence chosen beforehand.
        /// The sequences come from another document's ChildNodes, which importing does not change,
        /// so the enumeration is not disturbed.
        /// </summary>
        private static void appendChildren(XmlDocument targetDocument, XmlNode targetNode, IEnumerable<XmlNode> children)
        {
            foreach (XmlNode node in children)
            {
                var importedNode = targetDocument.ImportNode(node, true);
                targetNode.AppendChild(importedNode);
            }
        }
    }
}
