/*
 * Writes a TIPP response package for one or more TIPP documents of a project. DoJob works in a
 * temporary folder. It first unpacks any package already at the target path. It then exports the
 * documents' bilinguals under "resources", and writes a response manifest built from the first
 * document's original manifest.xml. The resources folder is zipped into resources.zip and removed,
 * and the whole temporary folder is zipped to the target. The response manifest keeps the
 * request's global descriptor and task data as an InResponseTo block and stamps a new package ID
 * and creator. It drops every resource group except "bilingual". Global progress counts one step
 * per document plus one for the manifest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment;
using RentaZo.Utils.Zip;
using RentaZo.Controls.Job;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;

namespace RentaZo.Project.LogicAndData.TIPPPackage
{
    /// <summary>
    /// Represents a job for exporting a set of TIPP documents including bilinguals of the documents 
    /// into a valid TIPP package.
    /// </summary>
    public class TIPPPackageExportController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// The first entry decides both the default export path and which stored manifest.xml the
        /// response is based on.
        /// </summary>
        private readonly Guid[] documentsToExport;
        private string exportPath;
        private readonly ProjectDocument projectDocument;
        /// <summary>
        /// Passed on to the project's export options when the bilinguals are exported.
        /// </summary>
        ExportUnfinishedDocumentOptions exportUnfinishedDocOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="TIPPPackageExportController" /> class.
        /// </summary>
        /// <param name="projectDocument">The project containing the documents to be exported.</param>
        /// <param name="documentsToExport">A set of TIPP documents to be exported.</param>
        /// <exception cref="System.ArgumentException">
        /// No documents to export.
        /// or
        /// One of the documents is not a tipp package.
        /// </exception>
        public TIPPPackageExportController(ProjectDocument projectDocument, Guid[] documentsToExport, 
            ExportUnfinishedDocumentOptions exportUnfinishedDocOptions)
        {

            // Rejected up front because DoJob relies on First() for the export path and manifest.
            if (documentsToExport.Length == 0)
                throw new ArgumentException("No documents to export.");
            this.projectDocument = projectDocument;
            this.documentsToExport = documentsToExport;
            this.exportUnfinishedDocOptions = exportUnfinishedDocOptions;

            if (documentsToExport.Any((docGuid) => !projectDocument.TranslationInfos[docGuid].IsTIPPPackageDocument))
                throw new ArgumentException("One of the documents is not a TIPP package document.");

            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.TIPPPackage.ExportJob");
        }

        /// <summary>
        /// When left null or whitespace, DoJob derives the path from the first document with
        /// GetExportPath.
        /// </summary>
        public string ExportPath
        {
            get { return this.exportPath; }
            set { this.exportPath = value; }
        }

        /// <summary>
        /// Executes the export job.
        /// </summary>
        public override void DoJob()
        {
            var actualExportFileName = string.IsNullOrWhiteSpace(exportPath) ? TIPPPackageExportController.GetExportPath(this.projectDocument, this.documentsToExport.First()) : exportPath;
            string tempDir;
            // Everything is assembled in a scoped temporary folder, which the helper releases when
            // the using block ends.
            using (TempPathHelper.GetTempFolderForScope(out tempDir))
            {
                var tempResourceDir = Path.Combine(tempDir, "resources");
                // Extracted contents of an existing package stay in the temporary folder and are
                // zipped again into the result unless later steps overwrite or delete them. An
                // unreadable package is reported as a user error, with the original exception kept
                // as inner.
                if (File.Exists(actualExportFileName))
                {
                    try
                    {
                        ZipIOHelper.ExtractFile(actualExportFileName, tempDir);
                    }
                    catch (Exception exception)
                    {
                        ExceptionHandlerHelper.PreserveStackTrace(exception);
                        throw new UserException(ExceptionMessageSources.BuiltIn, "Project.TIPPPackage.Export.InvalidTargetPackage", exception);
                    }
                }

                if (!Directory.Exists(tempResourceDir))
                    Directory.CreateDirectory(tempResourceDir);

                List<ProjectTranslationDocumentInfo> exportDocInfos = this.documentsToExport.Select(docGuid => this.projectDocument.TranslationInfos[docGuid]).ToList();

                // For example, three documents give four global steps, the last one advanced after
                // the manifest is written.
                this.JobInfo.MaxGlobalProgress = exportDocInfos.Count() + 1; // +1 for the manifest itself
                var bilingualsPath = Path.Combine(tempResourceDir, "bilingual");
                if (exportDocInfos.Count > 0 && !Directory.Exists(bilingualsPath))
                    Directory.CreateDirectory(bilingualsPath);
                this.exportBilinguals(exportDocInfos, tempResourceDir);

                // The manifest is read from the storage directory of the first document only, so
                // all exported documents are expected to share one request package.
                string originalManifestPath = Path.Combine(this.projectDocument.TranslationInfos[this.documentsToExport.First()].DocumentInfo.GetDocumentStorageDirectoryPath(this.projectDocument.ProjectDirectory), "manifest.xml");
                this.createResponseManifest(originalManifestPath, tempDir, exportDocInfos.Select(d => d.DocumentInfo).ToList());
                this.JobInfo.CurrentProgress++;
                this.JobInfo.CurrentGlobalProgress++;
     
                // The resources are packed first and their folder deleted, so the final archive
                // holds resources.zip instead of the loose files. It is written next to
                // manifest.xml and any extracted entries.
                compressDirectory(tempResourceDir, Path.Combine(tempDir, "resources.zip"));
                Directory.Delete(tempResourceDir, true);

                compressDirectory(tempDir, actualExportFileName);
            }
        }

        /// <summary>
        /// Cuts the first document's export path just after its last ".tipp", e.g.
        /// "C:\p\job.tipp\bilingual\a.xlf" becomes "C:\p\job.tipp"; the match ignores case.
        /// </summary>
        public static string GetExportPath(ProjectDocument projectDocument, Guid documentGuid)
        {
            string exportPath = projectDocument.TranslationInfos[documentGuid].ExportPath;
            exportPath = exportPath.Substring(0, exportPath.LastIndexOf(".tipp", StringComparison.InvariantCultureIgnoreCase) + 5);
            return exportPath;
        }

        /// <summary>
        /// Zips every file under folderPath, recursively, into destinationFile, which is created or
        /// overwritten.
        /// </summary>
        private static void compressDirectory(string folderPath, string destinationFile)
        {
            using (var fsOut = File.Create(destinationFile))
            using (var zipStream = new ZipOutputStream(fsOut))
            {
                // Zip64 extensions are turned off for the archive as a whole, along with the
                // per-entry flags below.
                zipStream.UseZip64 = UseZip64.Off;

                var folder = new DirectoryInfo(folderPath);
                FileInfo[] files = folder.GetFiles("*.*", SearchOption.AllDirectories);

                int sourceBytes;
                const int bufferSize = 65536;
                var buffer = new byte[bufferSize];
                foreach (var fileInfo in files)
                {
                    // Entry names are relative and use forward slashes, e.g. folder "C:\t" and
                    // file "C:\t\bilingual\a.xlf" give "bilingual/a.xlf".
                    string filename = fileInfo.FullName.Replace(folderPath + "\\", "").Replace("\\", "/");
                    var entry = new ZipEntry(filename);
                    entry.Flags = 2 | 4; // default flags SHARPZIPLIB sets a zip64 flag, which RentaZoBinConverter does not like
                    zipStream.PutNextEntry(entry);

                    using (FileStream fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
                    {
                        // Copies in 64 KB chunks until Read returns zero.
                        do
                        {
                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                            zipStream.Write(buffer, 0, sourceBytes);
                        }
                        while (sourceBytes > 0);
                    }
                }
                // Finish writes the zip central directory before the streams are disposed.
                zipStream.Finish();
            }
        }

        /// <summary>
        /// Creates a response manifest from the original manifest by filtering out 
        /// the resources which are not exported and adding response element beside the request.
        /// </summary>
        protected void createResponseManifest(string originalManifest, string tempFolder, List<DocumentInfo> exportDocInfos)
        {
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // manifest.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(originalManifest);

            // The root TIPPManifest element; its default namespace is reused for every element
            // created below, so new nodes match the existing ones.
            XmlElement globDesc = xmlDoc.GetElementsByTagName("TIPPManifest").Item(0) as XmlElement;
            string defaultNs = globDesc.GetNamespaceOfPrefix(string.Empty);
            XmlNode responseElem = null, resGlobDesc = null;
            List<String> addedResources = new List<String>();
            List<XmlElement> resourcesToDrop = new List<XmlElement>();
            string tipppackageNamepsace = String.Empty;
            XmlNode globDescInsert = null;

            foreach (var node in globDesc.ChildNodes)
            {
                XmlElement element = (XmlElement)node;
                switch (element.Name)
                {
                    case "GlobalDescriptor":
                        // The clones are taken before UniquePackageID and Creator are edited
                        // below, so InResponseTo carries the request's original ID and creator. A
                        // TaskResponse in the descriptor is not copied. GlobalDescriptor must come
                        // before TaskRequest, because the TaskRequest case inserts into this
                        // element.
                        responseElem = xmlDoc.CreateElement("InResponseTo", defaultNs);
                        // Append all child elements of global descriptor except TaskResponse
                        foreach (var desChild in element.ChildNodes)
                        {
                            XmlNode childClone = ((XmlNode)desChild).Clone();
                            if (!((XmlNode)desChild).Name.Equals("TaskResponse"))
                            {
                                responseElem.AppendChild(childClone);
                                if (((XmlNode)desChild).Name.Equals("UniquePackageID"))
                                {
                                    // Remembers where the UniquePackageID copy sits, so the
                                    // TaskRequest children are inserted just before it.
                                    globDescInsert = childClone;
                                }
                            }
                        }

                        // Edit child elements of the global descriptor
                        XmlNode uniqueIDNode = element.GetElementsByTagName("UniquePackageID").Item(0);
                        // The response package gets a fresh UUID URN, while the request's ID
                        // survives only inside InResponseTo.
                        uniqueIDNode.InnerText = "urn:uuid:" + System.Guid.NewGuid().ToString();


                        // Edit Creator
                        var creatorElem = element.GetElementsByTagName("Creator").Item(0) as XmlElement;
                        // Name
                        var creatorNameElem = creatorElem.GetElementsByTagName("Name").Item(0) as XmlElement;
                        // Name and ID both use the project's creator, or the current Windows user
                        // name when that is null.
                        creatorNameElem.InnerText = projectDocument.CreatedBy ?? Environment.UserName;
                        // ID
                        var creatorIdElem = creatorElem.GetElementsByTagName("ID").Item(0) as XmlElement;
                        creatorIdElem.InnerText = projectDocument.CreatedBy ?? Environment.UserName;
                        // Date
                        var creatorDateElem = creatorElem.GetElementsByTagName("Date").Item(0) as XmlElement;
                        // UTC time in ISO 8601 form with a literal Z, formatted with the invariant
                        // culture so local settings cannot change it.
                        creatorDateElem.InnerText = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

                        // Tool
                        var toolElement = creatorElem.GetElementsByTagName("Tool").Item(0) as XmlElement;
                        // ToolName
                        var toolNameElem = toolElement.GetElementsByTagName("ToolName").Item(0) as XmlElement;
                        toolNameElem.InnerText = "rentaZo";
                        var toolIdElem = toolElement.GetElementsByTagName("ToolID").Item(0) as XmlElement;
                        toolIdElem.InnerText = "http://bridarix.com";
                        var toolVersionElem = toolElement.GetElementsByTagName("ToolVersion").Item(0) as XmlElement;
                        toolVersionElem.InnerText = ActivationHandler.GetMainProductVersion().ToStringIncludeBuildIfNotZero();
                        break;
                    case "TaskRequest":
                        {
                            // Kept for the XPath lookup below, which needs the namespace of this
                            // element.
                            tipppackageNamepsace = element.NamespaceURI;
                            foreach (var tRChild in element.ChildNodes)
                            {
                                if (!((XmlNode)tRChild).Name.Equals("TaskResponse"))
                                {
                                    XmlNode childClone = ((XmlNode)tRChild).Clone();
                                    // If the descriptor had no UniquePackageID, the reference node
                                    // is null and InsertBefore appends at the end instead.
                                    responseElem.InsertBefore(childClone, globDescInsert);
                                }
                            }
                        }
                        break;
                    // Groups other than "bilingual" are only collected here. They are removed
                    // after the loop, because removing children while enumerating ChildNodes can
                    // skip nodes.
                    case "Resources":
                        resGlobDesc = xmlDoc.GetElementsByTagName("Resources").Item(0) as XmlElement;
                        foreach (var resChild in resGlobDesc.ChildNodes)
                        {
                            XmlElement resElement = (XmlElement)resChild;

                            // If we need to keep the original
                            if (((XmlElement)resChild).Attributes["name"].Value.Equals("bilingual"))
                            {
                                // foreach bilingual check for location
                                XmlNodeList bilingualChilds = resElement.ChildNodes;
                                foreach (var bilChild in bilingualChilds)
                                {
                                    XmlElement bilingualsElement = (XmlElement)bilChild;
                                    // Locations are compared by file name alone, against the file
                                    // name of each exported document's source path.
                                    string location = Path.GetFileName(((XmlElement)(bilingualsElement.GetElementsByTagName("Location").Item(0))).InnerText);
                                    foreach (var docInfo in exportDocInfos)
                                    {
                                        string docInfoPath = Path.GetFileName(docInfo.SourceFilePath);
                                        if (docInfoPath.Equals(location)) // If there is a document corresponding to this bilingual in this package
                                            addedResources.Add(location);
                                    }
                                }
                            }
                            else
                            {
                                resourcesToDrop.Add(resElement);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // Create TaskResponse 
            XmlNode tResponseElem = xmlDoc.CreateElement("TaskResponse", defaultNs);
            XmlNode tResponseResp = xmlDoc.CreateElement("Response", defaultNs);
            tResponseResp.InnerText = "Success";
            XmlNode tResponseComm = xmlDoc.CreateElement("Comment", defaultNs);
            tResponseElem.AppendChild(responseElem);
            tResponseElem.AppendChild(tResponseResp);
            tResponseElem.AppendChild(tResponseComm);

            // Namespace manager to find TaskRequest
            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            // XPath 1.0 matches no default-namespace element by an unprefixed name, so the
            // TaskRequest namespace is bound to the prefix "ns".
            ns.AddNamespace("ns", tipppackageNamepsace);

            XmlNode taskRequest = globDesc.SelectSingleNode("//ns:TaskRequest", ns);
            // The request is removed and the response is placed directly after GlobalDescriptor,
            // which is a direct child of the root.
            taskRequest.ParentNode.RemoveChild(taskRequest);

            XmlNode globalDescriptor = globDesc.GetElementsByTagName("GlobalDescriptor").Item(0);
            xmlDoc.DocumentElement.InsertAfter(tResponseElem, globalDescriptor);
            XmlNode globResources = globDesc.GetElementsByTagName("Resources").Item(0);
            foreach (XmlNode resToDrop in resourcesToDrop)
            {
                globResources.RemoveChild(resToDrop);
            }

            // Written to the temporary folder root as indented XML, replacing any manifest.xml
            // extracted from an existing target package.
            string destinationFile = Path.Combine(tempFolder, "manifest.xml");
            XmlWriterSettings xmlSettings = new XmlWriterSettings { Indent = true };
            using (var nodeCopyXmlWriter = XmlWriter.Create(destinationFile, xmlSettings))
                xmlDoc.WriteTo(nodeCopyXmlWriter);
        }

        /// <summary>
        /// Exports the bilinguals of the TIPP package to the given folder.
        /// </summary>
        /// <param name="exportDocInfos">The translation document informations.</param>
        /// <param name="exportPath">The export path.</param>
        private void exportBilinguals(List<ProjectTranslationDocumentInfo> exportDocInfos, string exportPath)
        {
            // Auto-open is turned off so the embedded export does not open each bilingual after
            // writing it.
            LocalExportController localExportController = new LocalExportController(this.projectDocument, exportDocInfos.ToArray(), 
                this.projectDocument.CreateExportControllerOptions(exportUnfinishedDocOptions, null, true))
            {
                EnableAutoOpenDocAfterExport = false
            };
            // The callback redirects each document's export path into the temporary resources
            // folder. If preparation returns false, the whole job is aborted with
            // OperationCanceledException.
            if (!localExportController.PrepareNormalExport((tdi) =>
                {
                    var path = tdi.DocumentInfo.SourceFilePath;
                    var start = path.ToLower(CultureInfo.InvariantCulture).IndexOf(".tipp");
                    // Takes everything after ".tipp/", e.g. ".../job.tipp/bilingual/a.xlf" gives
                    // "bilingual/a.xlf", written to "resources/bilingual/a.xlf". Paths that escape
                    // the folder are rejected.
                    var projectPath = path.Substring(start + 6); //6 is the lenght of ".tipp/" string
                    var targetPath = Path.Combine(exportPath, projectPath);
                    if (!isWithinFolder(exportPath, targetPath))
                        throw new InvalidDataException("The package refers to a file outside of the package: " + projectPath);
                    tdi.ExportPath = targetPath;
                }
                ))
                throw new OperationCanceledException("The bilingual export was not prepared.");
            // Runs the export synchronously as a child job of this one.
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish((IJob)this, (IJob)localExportController, true, true, false);
            this.JobInfo.MaxProgress = 1;
        }

        /// <summary>
        /// Same containment test as the import side: both paths are made absolute and compared,
        /// ignoring case, against the folder plus a trailing separator.
        /// </summary>
        private static bool isWithinFolder(string folderPath, string path)
        {
            string baseFull = Path.GetFullPath(folderPath);
            string prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }
    }
}
