/*
 * Tracks each processed file's FileInfo under its file tag counter, and keeps an old and a new
 * generation of the comment and review catalogs. The old catalogs are read from definition
 * strings. The new ones receive only entries that markup still refers to, plus comments and
 * reviews added from imported content, and WriteNewComments and WriteNewReviews write them out.
 * Trans unit data and non-translatable unit data go to two helpers, saved as tuinfo.xml zipped
 * into the skeleton storage folder and restored by the constructor that takes that folder. The
 * comment catalog must be read before any copy call and the comment meta catalog before the first
 * copy, because copying an unknown id throws and only meta ids already registered get marked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System.Text.RegularExpressions;
using System.Text;
using RentaZo.Utils.Zip;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.SDLXLIFF
{
	public class FileInfoList
	{
		// sets of FileInfo-s
		private Dictionary<int, FileInfo> infoList;
		// all reviews found within file
		private Dictionary<string, SDLXLIFFReviewElement> newReviewCatalog;
		// project level LQA settings
		public TQA ProjectTQAInfo;
		// all comments found within file
		private Dictionary<string, List<SDLXliffComment>> commentCatalog;
		// comments to be written to new file
		private Dictionary<string, List<SDLXliffComment>> newCommentCatalog;
		// information about imported trans units
		public TransUnitInfoHelper TransUnitInfoHelper;
		// indicates which comment meta definitions are still referenced
		private Dictionary<string, bool> commentMetaCatalog;

		/// <summary>
		/// Replaced by ReadFileInfoListFromFile when the saved package holds a cascadedlockedtulist
		/// element.
		/// </summary>
		private NonTranslatableTuHelper nonTranslatableTuHelper;

		/// <summary>
		/// Each get builds a fresh list from the dictionary values, so adding to or removing from
		/// the result leaves the stored entries unchanged; the setter does nothing.
		/// </summary>
		public List<FileInfo> InfoList
		{
			get
			{ 
				return this.infoList.Values.ToList<FileInfo>(); 
			}
			private set
			{}
		}
		/// <summary>
		/// Replaced as a whole by ReadSDLXliffReviewCatalog, and CopyReviewFromOldCatalog looks up
		/// ids here.
		/// </summary>
		public Dictionary<string, SDLXLIFFReviewElement> ReviewCatalog { get; private set; }
		/// <summary>
		/// Becomes true only through ReadSDLXliffCommentCatalog and never goes back to false.
		/// </summary>
		internal bool CommentCatalogRead { get; private set; }
		/// <summary>
		/// Base name for tuinfo.xml in the temp folder and tuinfo.zip in skeleton storage;
		/// ReadFileInfoListFromFile matches the literal "tuinfo.xml", so the two must stay in step.
		/// </summary>
		private const string exportedFileName = "tuinfo";
		private readonly IFileSystem fileSystem;

		// constructor
		public FileInfoList()
		{
			fileSystem = DocConverterFileSystem.Default;
			this.infoList = new Dictionary<int, FileInfo>();
			ReviewCatalog = new Dictionary<string, SDLXLIFFReviewElement>();
			newReviewCatalog = new Dictionary<string, SDLXLIFFReviewElement>();
			commentCatalog = new Dictionary<string, List<SDLXliffComment>>();
			newCommentCatalog = new Dictionary<string, List<SDLXliffComment>>();
			this.TransUnitInfoHelper = new TransUnitInfoHelper();
			CommentCatalogRead = false;
			commentMetaCatalog = new Dictionary<string, bool>();
			nonTranslatableTuHelper = new NonTranslatableTuHelper();
            this.ProjectTQAInfo = new TQA();
        }

		/// <summary>
		/// Restores saved trans unit data and the project quality settings; when tuinfo.zip or the
		/// project file is absent in that folder, the defaults set by the parameterless constructor
		/// remain.
		/// </summary>
		public FileInfoList(string skeletonStorageDir)
			: this()
		{
			ReadFileInfoListFromFile(skeletonStorageDir);
			GetLQAModel(skeletonStorageDir);
		}

        /// <summary>
        /// Finds the package folder for the imported file, then takes the first .sdlproj found
        /// anywhere beneath it. When none is found, or the folder can't be read, it throws
        /// ApplicationException.
        /// </summary>
        public void GetLQAModel(ParagraphBasedImportOptions pbio)
        {
            string packageDir = obtainPackageDir(pbio.FilePath, pbio.SkeletonStorageDir);

            string currentPath = getProjectFilePath(packageDir);
            if (!string.IsNullOrEmpty(currentPath))
            {
                ProjectTQAInfo = parseSdlprojFileForTQAmodel(currentPath);
            }
            else
            {
                throw new ApplicationException("The SDL Studio package is invalid, it does not contain mandatory SDLPROJ file.");
            }
        }

        /// <summary>
        /// Checks only the fixed project file name directly inside the skeleton folder, and leaves
        /// ProjectTQAInfo unchanged when that file is missing.
        /// </summary>
        private void GetLQAModel(string skeletonStorageDir)
        {
            string pathToSkeletonStorageSdlprojFile = Path.Combine(skeletonStorageDir, SDLXLIFFConverter.ProjectFileName);

            if (this.fileSystem.File.Exists(pathToSkeletonStorageSdlprojFile))
            {
                ProjectTQAInfo = parseSdlprojFileForTQAmodel(pathToSkeletonStorageSdlprojFile);
            }
        }

        /// <summary>
        /// Climbs from the file's folder until it reaches a folder whose parent is the skeleton
        /// folder or one of its ancestors, and returns that folder. Example: file C:\a\b\pkg\x\f
        /// and skeleton C:\a\b\skel give current C:\a\b\pkg\x, whose parent C:\a\b\pkg is 10
        /// characters long against 11, so the skeleton side climbs to C:\a\b. Next the current side
        /// climbs to C:\a\b\pkg, whose parent matches, and C:\a\b\pkg is returned.
        /// </summary>
        private string obtainPackageDir(string filePath, string skeletonDir)
        {
            string currentDir = Path.GetDirectoryName(filePath); 

            // Comparisons are exact, case-sensitive string matches against FullName, so the
            // skeleton path must be given in the same full form.
            if (!this.fileSystem.Directory.GetParent(currentDir).FullName.Equals(skeletonDir))
            {
                while(this.fileSystem.Directory.GetParent(currentDir) != null)
                {
                    // The inner loop lifts skeletonDir only while the current folder's parent is
                    // no longer than it. skeletonDir is not reset on later outer passes, so both
                    // sides only move upward.
                    while(
                        this.fileSystem.Directory.GetParent(skeletonDir) != null && 
                        this.fileSystem.Directory.GetParent(currentDir).FullName.Length <= skeletonDir.Length)
                    {
                        if (this.fileSystem.Directory.GetParent(currentDir).FullName.Equals(skeletonDir))
                        {
                            return currentDir;
                        }
                        skeletonDir = this.fileSystem.Directory.GetParent(skeletonDir).FullName;
                    }
                    currentDir = this.fileSystem.Directory.GetParent(currentDir).FullName;
                }
            }
            // Reached when the first parent already matches or the climb hits the root, where
            // GetParent returns null.
            return currentDir;
        }

        private string getProjectFilePath(string currentDir)
        {
            try
            {
                string[] allFilesInPackage = this.fileSystem.Directory.GetFiles(currentDir, "*.sdlproj", SearchOption.AllDirectories);
                // When several project files exist, the first in the order GetFiles returns wins.
                return allFilesInPackage.Count() > 0 ? allFilesInPackage[0] : string.Empty;
            }
            catch (UnauthorizedAccessException)
            {
                // Access errors become an empty path, which the public GetLQAModel turns into its
                // missing-file exception; other exceptions propagate.
                return string.Empty;
            }
        }

        private TQA parseSdlprojFileForTQAmodel(string projectFilePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the project file are not
            // fetched.
            xmlDoc.XmlResolver = null;
            using (Stream projectFileStream = this.fileSystem.File.OpenRead(projectFilePath))
            {
                xmlDoc.Load(projectFileStream);
            }
        
            TQA tqa = new TQA();

            // Only the first PackageProject element is used; its SettingsBundleGuid selects which
            // settings bundle supplies the quality settings.
            var settingBundleGuidAttribute = (xmlDoc.GetElementsByTagName("PackageProject").Item(0) as XmlElement)
                .GetAttribute("SettingsBundleGuid");

            foreach (XmlElement childElem in xmlDoc.GetElementsByTagName("PackageProject").Item(0).ChildNodes)
            {
                string name = childElem.Name;

                if (name == "SettingsBundles")
                {
                    foreach (XmlElement childElemSettingsBundle in childElem.ChildNodes)
                    {
                        if (childElemSettingsBundle.GetAttribute("Guid") == settingBundleGuidAttribute)
                        {
                            // Within the matching bundle only the first nested SettingsBundle is
                            // searched; every SettingsGroup there with the quality assessment Id
                            // is imported into the same TQA.
                            foreach (XmlElement settingsGroup in (childElemSettingsBundle.GetElementsByTagName("SettingsBundle").Item(0) as XmlElement)
                             .GetElementsByTagName("SettingsGroup"))
                            {
                                if (settingsGroup.GetAttribute("Id") == "TranslationQualityAssessmentSettings")
                                {
                                    tqa.ImportTranslationQualityAssessmentSettings(settingsGroup);
                                }
                            }
                        }
                    }
                }
            }
            // When no bundle or group matches, a freshly constructed TQA is returned.
            return tqa;
        }

        public bool FormatingIsImported()
		{
			return this.InfoList.Any(fi => fi.FormatingNeedsToBeImported);
		}

		/// <summary>
		/// Both this and FormatingIsImported return true when files are mixed, and both return
		/// false when no file is registered.
		/// </summary>
		public bool HasFileWithExtMmqDoesNotSupportFormatInterpretation()
		{
			return this.InfoList.Any(fi => !fi.FormatingNeedsToBeImported);
		}
		
		public void AddFileInfo(int fileTagCounter, FileInfo fi)
		{
			infoList.Add(fileTagCounter, fi);
		}

		public bool ContainsFileInfo(int fileTagCounter)
		{
			return infoList.ContainsKey(fileTagCounter);
		}
		
		public FileInfo GetFileInfoEntry(int fileTagCounter)
		{
			// An unregistered counter throws KeyNotFoundException; use ContainsFileInfo first when
			// unsure.
			return infoList[fileTagCounter];
		}

		public List<string[]> AllMismatchingLanguagePairs()
		{
			List<string[]> langList = new List<string[]>();
			// Each FileInfo appends its own pairs to the one shared list, in dictionary order.
			foreach (FileInfo fi in this.infoList.Values)
				fi.AddMismatchingLanguagePairsToList(langList);
			return langList;
		}

		public void AddTransUnitInfo(string id, int fileTagIndex, TransUnitInfo TUInfo)
		{
			TransUnitInfoHelper.AddTransUnitInfo(id, fileTagIndex, TUInfo);
		}

		public bool TransUnitInfoListContainsKey(string tuId, int fileTagIndex)
		{
			return TransUnitInfoHelper.ContainsTransUnitInfo(tuId, fileTagIndex);
		}

		public TransUnitInfo GetTransUnitInfoListEntry(string tuId, int fileTagIndex)
		{
			return TransUnitInfoHelper.GetTransUnitInfoListEntry(tuId, fileTagIndex);
		}

		public void SetFormatListAndHashValues(TransUnit tu, int fileTagIndex, 
			Dictionary<string, SegmentFormats> formatList, List<SectionMeta> metaList, 
			SectionText text = null)
		{
			// Segment origins are recorded only for segmented units, before formats, metas and the
			// optional text are stored.
			TransUnitInfo tui = GetTransUnitInfoListEntry(tu.ID, fileTagIndex);
			if (tu.Segmented) tui.SetOriginAttributeList(tu.SegmentList);
			tui.SetFormatListAndHashValues(formatList, metaList, text);
		}

		public Boolean NewFormatsToBeAdded()
		{
			// Stops at the first file that reports new formats; with no files it returns false.
			foreach (FileInfo fi in InfoList)
			{
			    if (fi.NewFormatsToBeAdded())
				{
			        return true;
				}
			}
			return false;
		}

		public Boolean NewTagsToBeAdded()
		{
			foreach (FileInfo fi in InfoList)
			{
				if (fi.NeedToAddNewTags()) return true;
			}
			return false;
		}

		public void ReadSDLXliffReviewCatalog(string revDefs)
		{
			// Only the old catalog is replaced; reviews already copied to the new catalog stay.
			ReviewCatalog = SDLXLIFFTrackChangeElement.ReadSDLXLIFFReviewCatalog(revDefs);
		}

		public void ReadSDLXliffCommentCatalog(string cmtDefs)
		{
			// Replaces the old comment catalog; copy calls made before this one looked up the
			// previous catalog.
			this.commentCatalog = SDLXliffComment.ReadSDLXliffCommentCatalog(cmtDefs);
			this.CommentCatalogRead = true;
		}

		public bool ContainsCommentId(string id)
		{
			return commentCatalog.ContainsKey(id);
		}

		public List<SDLXliffComment> ReturnCommentsWithId(string id)
		{
			// Returns the stored list itself, so after a copy both catalogs share one list object
			// and changes through either are visible in both.
			return commentCatalog[id];
		}

		public List<SDLXliffComment> GetAllDocLevelComments()
		{
			List<SDLXliffComment> docLevelComments = new List<SDLXliffComment>();
			foreach (FileInfo fi in infoList.Values)
			{
				docLevelComments.AddRange(fi.GetDocLevelComments());
			}
			return docLevelComments;
		}

		public bool NewCommentsToBeAdded()
		{
			// Becomes true after any copy or added comment, including ones only carried over from
			// the old catalog.
			return (newCommentCatalog.Count > 0);
		}

		public void LookForTransUnitLevelComments(string tuText)
		{
			using (StringReader sr = new StringReader(tuText))
			{
				using (XmlTextReader xmlReader = new XmlTextReader(sr))
				{
					while (!xmlReader.EOF)
					{
						xmlReader.Read();
						// Every node named cmt has its id read; an id missing from the catalog
						// makes CopyCommentFromOldCatalog throw.
						if (xmlReader.LocalName == "cmt")
						{
			                xmlReader.MoveToAttribute("id");
							CopyCommentFromOldCatalog(xmlReader.Value);
							// Returning to the element keeps the following Read moving on from the
							// element rather than from its attribute.
							xmlReader.MoveToElement();
						}
					}
				}
			}
		}

		public void GetCommentsFromElement(string origTransUnit)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (StreamWriter sw = new StreamWriter(ms))
				{
					// Named and numeric character references are stripped before parsing, because
					// the reader is created without a DTD and an undeclared entity such as
					// "&nbsp;" would make the load fail. The comment ids sit in attributes, so
					// losing the entities does no harm here.
					string pattern = "&([A-Za-z]+|#x[\\dA-Fa-f]+|#\\d+);";
					string target = Regex.Replace(origTransUnit, pattern, "");

					sw.Write(target);
					sw.Flush();
					ms.Position = 0;
					XmlDocument doc = new XmlDocument();
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.NameTable = new NameTable();
					XmlNamespaceManager nsmgr = new XmlNamespaceManager(settings.NameTable);
					// Binding the sdl prefix in the parser context lets a fragment use sdl:
					// attributes without declaring the namespace itself.
					nsmgr.AddNamespace("sdl", "http://sdl.com/FileTypes/SdlXliff/1.0");
					XmlParserContext context = new XmlParserContext(null, nsmgr, "", XmlSpace.Default);
					using (XmlReader reader = XmlReader.Create(ms, settings, context))
					{
						doc.Load(reader);

						// The root is taken as FirstChild, so the text must begin with the
						// element. GetElementsByTagName also finds mrk elements nested at any
						// depth.
						IEnumerable<XmlNode> comments = (doc
							.FirstChild as XmlElement)
							.GetElementsByTagName("mrk")
							.Cast<XmlNode>()
							.Where(el => el.Attributes["mtype"].Value == "x-sdl-comment");

						foreach (XmlElement comment in comments)
						{
							// The id is read by the qualified name sdl:cid, which resolves because
							// of the prefix bound above.
							CopyCommentFromOldCatalog(comment.GetAttribute("sdl:cid"));
						}
					}
				}
			}
		}

		public void CopyCommentFromOldCatalog(string id)
		{
			// An id missing from the old catalog throws; an id already in the new catalog is
			// skipped, so repeated references copy once.
			if (ContainsCommentId(id))
			{
				if (!newCommentCatalog.ContainsKey(id) && ContainsCommentId(id))
				{
					newCommentCatalog.Add(id, ReturnCommentsWithId(id));
					// Only meta ids already registered get marked; ids with no meta definition are
					// not added.
					if (commentMetaCatalog.ContainsKey(id))
						commentMetaCatalog[id] = true;
				}
			}
			else
			{
				throw new Exception("Comment with id: " + id + " missing from catalog!");
			}
		}

		public Dictionary<int, List<CommentEntry>> RemoveUnChangedTransUnitLevelComments(List<SectionMeta> metaList, string tuId, bool commentsImported, int fileTagIndex)
		{
			Dictionary<int, List<CommentEntry>> commentDictionary = new Dictionary<int, List<CommentEntry>>();
			//copy comments into Dictionary
			int counter = 0;
			foreach (SectionMeta sm in metaList)
			{
				// ToList makes independent lists, so the removals below never touch the section
				// metas' own collections; keys are section positions 0, 1, 2 and so on.
				commentDictionary.Add(counter, sm.AllComments.ToList());
				counter++;
			}

			// Without imported comments the copies are returned untouched and the unit's stored
			// TU-level id is kept.
			if (!commentsImported) return commentDictionary;
			TransUnitInfo tui;
			List<SDLXliffComment> tuLvlCommentList;
			if (TransUnitInfoListContainsKey(tuId, fileTagIndex) && !String.IsNullOrEmpty(GetTransUnitInfoListEntry(tuId, fileTagIndex).TULvlCmtId))
			{
				tui = GetTransUnitInfoListEntry(tuId, fileTagIndex);
				if(ContainsCommentId(tui.TULvlCmtId))
				{
					tuLvlCommentList = ReturnCommentsWithId(tui.TULvlCmtId);

					// A changed TU-level comment loses its stored id on the unit info; an
					// unchanged one is stripped from every section's list instead, so the result
					// holds only the other comments.
					if (tuLvlCommentWasChanged(tuLvlCommentList, commentDictionary))
						GetTransUnitInfoListEntry(tuId, fileTagIndex).RemoveTULvlCmtId();
					else
						removeTULvlComments(tuLvlCommentList, commentDictionary);
				}
			}
			return commentDictionary;
		}

		/// <summary>
		/// Returns true when any TU-level comment lacks an equal counterpart in any single
		/// section's list. Only document-level entries that are not deleted and not approved by
		/// owner are compared. Example: comment A present in section 0 but absent from section 1
		/// gives true. Empty input on either side gives false.
		/// </summary>
		private bool tuLvlCommentWasChanged(List<SDLXliffComment> tuLvlCommentList, Dictionary<int, List<CommentEntry>> commentDictionary)
		{
			foreach (List<CommentEntry> commentList in commentDictionary.Values)
			{
				foreach (SDLXliffComment sdlxComment in tuLvlCommentList)
				{
					bool commentEqual = false;
					foreach (CommentEntry comment in commentList.Where(comm => comm.AppliesTo == CommentAppliesTo.Document && !comm.IsDeleted && comm.Category != CommentCategories.ApprovedByOwner))
					{
						if (sdlxComment.IsEqual(comment))
							commentEqual = true;
					}
					if (!commentEqual)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For each TU-level comment, removes at most one equal qualifying entry per section list.
		/// </summary>
		private void removeTULvlComments(List<SDLXliffComment> tuLvlCommentList, Dictionary<int, List<CommentEntry>> commentDictionary)
		{
			foreach (List<CommentEntry> commentList in commentDictionary.Values)
			{
				foreach (SDLXliffComment sdlxComment in tuLvlCommentList)
				{
					foreach (CommentEntry comment in commentList.Where(comm => comm.AppliesTo == CommentAppliesTo.Document && !comm.IsDeleted && comm.Category != CommentCategories.ApprovedByOwner))
					{
						if (sdlxComment.IsEqual(comment))
						{
							commentList.Remove(comment);
							// Breaking out is required: removing from the list and then moving on
							// through the same Where enumeration would throw
							// InvalidOperationException.
							break;
						}
					}
				}
			}
		}

		public void AddSectionCommentEntriesToNewCommentList(List<CommentEntry> sectionComments)
		{
			// An empty list adds nothing. All entries are filed under the first entry's CommentID,
			// and Add throws ArgumentException if that id is already in the new catalog.
			if (sectionComments.Count() > 0)
			{
				this.newCommentCatalog.Add(sectionComments.First().CommentID.ToString(), new List<SDLXliffComment>());
				foreach (CommentEntry comment in sectionComments)
				{
					this.newCommentCatalog
						.Last()
						.Value
						.Add(new SDLXliffComment(
							comment.Text,
							comment.CreatorUser,
							comment.CreationTime,
							comment.Category == 0 ? SDLXliffComment.SeverityLevels.Low : (comment.Category == 
							CommentCategories.Medium ? SDLXliffComment.SeverityLevels.Medium : SDLXliffComment.SeverityLevels.High))
						);
				}
			}
		}

		public void AddRangeCommentEntriesToNewCommentList(List<CommentEntry> rangeComments, WarningHandler warningHandler)
		{
			// Entries sharing a CommentID form one group. Only the group's first entry becomes an
			// SDLXliffComment, with the same severity mapping as section comments.
			foreach (IGrouping<Guid, CommentEntry> groupedGuid in rangeComments.GroupBy(com => com.CommentID))
			{
				if (!this.newCommentCatalog.ContainsKey(groupedGuid.First().CommentID.ToString()))
				{
					this.newCommentCatalog.Add(groupedGuid.First().CommentID.ToString(), new List<SDLXliffComment>() { new SDLXliffComment(groupedGuid.First().Text,
						groupedGuid.First().CreatorUser, groupedGuid.First().CreationTime, groupedGuid.First().Category == 0 ? SDLXliffComment.SeverityLevels.Low : 
						(groupedGuid.First().Category == CommentCategories.Medium ? SDLXliffComment.SeverityLevels.Medium : SDLXliffComment.SeverityLevels.High)) });
				}
				else
				{
					// An id already in the new catalog is kept as it is and reported as a
					// duplicate rather than overwritten.
					warningHandler.AddDuplicateCommentId(groupedGuid.First().CommentID.ToString());
				}
			}	
		}

		public bool NewReviewsToBeAdded()
		{
			return (newReviewCatalog.Count > 0);
		}

		public void GetReviewsFromElement(string origTransUnit)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (StreamWriter sw = new StreamWriter(ms))
				{
					string pattern = "&([A-Za-z]+|#x[\\dA-Fa-f]+|#\\d+);";
					string target = Regex.Replace(origTransUnit, pattern, "");

					sw.Write(target);
					sw.Flush();
					ms.Position = 0;
					XmlDocument doc = new XmlDocument();
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.NameTable = new NameTable();
					XmlNamespaceManager nsmgr = new XmlNamespaceManager(settings.NameTable);
					nsmgr.AddNamespace("sdl", "http://sdl.com/FileTypes/SdlXliff/1.0");
					XmlParserContext context = new XmlParserContext(null, nsmgr, "", XmlSpace.Default);
					using (XmlReader reader = XmlReader.Create(ms, settings, context))
					{

						doc.Load(reader);

						// Added, deleted and feedback markers are kept, and each one's sdl:revid
						// is copied from the old review catalog.
						IEnumerable<XmlNode> reviews = (doc
							.FirstChild as XmlElement)
							.GetElementsByTagName("mrk")
							.Cast<XmlNode>()
							.Where(el => el.Attributes["mtype"].Value == "x-sdl-added" || el.Attributes["mtype"].Value == "x-sdl-deleted"
								|| el.Attributes["mtype"].Value == "x-sdl-feedback-added" || el.Attributes["mtype"].Value == "x-sdl-feedback-deleted"
								|| el.Attributes["mtype"].Value == "x-sdl-feedback-comment");

						foreach (XmlElement review in reviews)
						{
							CopyReviewFromOldCatalog(review.GetAttribute("sdl:revid"));
						}
					}
				}
			}
		}

		public void CopyReviewFromOldCatalog(string id)
		{
			if (ReviewCatalog.ContainsKey(id))
			{
				if (!newReviewCatalog.ContainsKey(id))
				{
					newReviewCatalog.Add(id, ReviewCatalog[id]);
					// A TQA review that carries a comment id also pulls in that comment, so the
					// comment catalog must already hold it or the copy throws.
					if (ReviewCatalog[id] is SDLXLIFFTQAElement && !String.IsNullOrEmpty((ReviewCatalog[id] as SDLXLIFFTQAElement).CommentId))
						this.CopyCommentFromOldCatalog((ReviewCatalog[id] as SDLXLIFFTQAElement).CommentId);
				}
			}
			else
			{
				// Unknown review ids throw; an id already copied is skipped silently.
				throw new Exception("Review with id: " + id + " missing from catalog!");
			}
		}

		public void AddReviewsToNewReviewList(Dictionary<string, SDLXLIFFReviewElement> reviewsFound, WarningHandler warningHandler)
		{
			foreach (KeyValuePair<string, SDLXLIFFReviewElement> kvp in reviewsFound)
			{
				// The first entry for a key wins; later ones only raise a duplicate warning.
				if (!this.newReviewCatalog.ContainsKey(kvp.Key))
				{
					this.newReviewCatalog.Add(kvp.Key, kvp.Value);
				}
				else
				{
				    warningHandler.AddDuplicateReviewId(kvp.Key);
				}
			}
		}

		public void AddReviewCommentsToNewCommentList(Dictionary<string, List<SDLXliffComment>> reviewComments, WarningHandler warningHandler)
		{
			foreach(KeyValuePair<string, List<SDLXliffComment>> kvp in reviewComments)
			{
				// Same first-wins rule as reviews, with duplicates reported through the warning
				// handler.
				if (!this.newCommentCatalog.ContainsKey(kvp.Key))
					this.newCommentCatalog.Add(kvp.Key, kvp.Value);
				else
					warningHandler.AddDuplicateCommentId(kvp.Key);
			}
		}

		public int CountTus()
		{
			int tuCnt = 0;
			foreach(FileInfo fi in InfoList)
			{
				// Adds each file's trans unit count; with no files the total is 0.
				tuCnt += fi.TuList.Count();
			}
			return tuCnt;
		}

		/// <summary>
		/// The five methods from here delegate unchanged to the non-translatable unit helper, the
		/// one restored from the saved package when present.
		/// </summary>
		public void AddNonTranslatableTransUnit(string id, string text)
		{
			this.nonTranslatableTuHelper.AddNonTranslatableTransUnit(id, text);
		}

		public bool ContainsNonTranslatedTUId(string id)
		{
			return this.nonTranslatableTuHelper.ContainsNonTranslatedTUId(id);
		}

		public string GetNonTranslatedTUSourceText(string id)
		{
			return this.nonTranslatableTuHelper.GetNonTranslatedTUSourceText(id);
		}

		public void FixLockedTags(List<TranslatableSection> sections)
		{
			this.nonTranslatableTuHelper.FixLockedTags(sections);
		}

		public void HandleTransUnitWithTranslateAttributeValueNo(XmlTextReader xmlReader, XmlTextWriter writer)
		{
			this.nonTranslatableTuHelper.HandleTransUnitWithTranslateAttributeValueNo(xmlReader, writer);
		}

		public void ReadSDLXliffCommentMetaCatalog(string cmtMetaDefs)
		{
			XmlDocument doc = new XmlDocument();
			// Load the data
			doc.LoadXml(cmtMetaDefs);
			// Get the root element
			XmlNode rootElement = doc.DocumentElement;
			// checking whether correct data are loaded
			if ((rootElement.Name.Equals("cmt-meta-defs")) && (rootElement.NodeType == XmlNodeType.Element))
			{
				// register the id of each comment meta definition as not yet referenced
				foreach (var metaDefElement in rootElement.ChildNodes)
				{
					// Each child is registered as not yet referenced; a repeated id throws from
					// Dictionary.Add.
					commentMetaCatalog.Add((metaDefElement as XmlElement).GetAttribute("id"), false);
				}
			}
		}
		
		public bool AnyCommentMetasToBeRemoved()
		{
			if (this.commentMetaCatalog != null)
			{
				// True when at least one definition was never marked by a copied comment; an empty
				// catalog gives false.
				if (this.commentMetaCatalog.Any(el => el.Value == false))
					return true;
			}
			return false;
		}

		public void RewriteCommentMetaDefs(XmlTextReader xmlReader, XmlTextWriter writer)
		{
			// the current element should always be the start node of the comment meta defs
			if ((xmlReader.LocalName != "cmt-meta-defs") || (xmlReader.NodeType != XmlNodeType.Element))
			{
				throw new Exception("The current element is not a comment meta definition start node!");
			}
			
			// ReadOuterXml moves the reader past the whole element, so when nothing is written
			// below, the definitions are dropped from the output.
			string commentMetaDefs = xmlReader.ReadOuterXml();
			// write the meta definitions only if any of them is still referenced
			if (this.commentMetaCatalog.Any(el => el.Value == true))
			{
				writer.WriteStartElement("cmt-meta-defs");
				XmlDocument doc = new XmlDocument();
				// Load the data
				doc.LoadXml(commentMetaDefs);
				// Get the root element
				XmlNode rootElement = doc.DocumentElement;

				foreach (var metaDefElement in rootElement.ChildNodes)
				{
					XmlElement metaDef = metaDefElement as XmlElement;
					// Definitions whose id was never registered, or is still marked unreferenced,
					// are left out of the rewritten element.
					if (this.commentMetaCatalog.ContainsKey(metaDef.GetAttribute("id")))
					{
						if (this.commentMetaCatalog[metaDef.GetAttribute("id")])
						{
							writer.WriteRaw(metaDef.OuterXml);
						}
					}
				}
				writer.WriteFullEndElement();
			}
		}

		public void WriteFileInfoListIntoFile(string skeletonStorageDir)
		{
			using(TempPathHelper.GetTempFolderForScope(out string tempFolder))
			{
				string docMrdFilePath = Path.Combine(skeletonStorageDir, "doc.mrd");

				// doc.mrd must exist in the skeleton folder; it is opened only so the writer can
				// take its encoding.
				using (FileSystemStream docMrdFileStream = this.fileSystem.File.OpenRead(docMrdFilePath))
				{
					using (XmlTextReader docXmlReader = new XmlTextReader(docMrdFileStream))
					{
						string fileName = exportedFileName + ".xml";
						string exportFilePath = Path.Combine(tempFolder, fileName);
 
						using(FileSystemStream trans_unitInfoListFile = this.fileSystem.File.Create(exportFilePath))
						{
							using (XmlTextWriter writer = new XmlTextWriter(trans_unitInfoListFile, docXmlReader.Encoding))
							{
								writer.WriteStartDocument();
								// The datalists root holds the trans unit list first and the
								// cascaded locked list second, the two elements
								// ReadFileInfoListFromFile looks for.
								writer.WriteStartElement("datalists");
								TransUnitInfoHelper.WriteTransUnitInfoListIntoFile(writer);
								this.nonTranslatableTuHelper.WrtiteCascadedLockedTuListIntoFile(writer);
								writer.WriteEndElement();
								writer.WriteEndDocument();
							}
						}
					}
				}

				// The whole temp folder is zipped into tuinfo.zip, so the single tuinfo.xml it
				// holds is what the reader expects.
				ZipHelper.ZipFiles(tempFolder, Path.Combine(skeletonStorageDir, exportedFileName + ".zip"));
			}
		}

		private void ReadFileInfoListFromFile(string skeletonStorageDir)
		{
			string trans_unitInfoListFilePath = Path.Combine(skeletonStorageDir, exportedFileName + ".zip");
			// A missing package leaves both helpers as the constructor made them.
			if (this.fileSystem.File.Exists(trans_unitInfoListFilePath))
			{
				using (FileSystemStream trans_unitInfoListFile = this.fileSystem.File.OpenRead(trans_unitInfoListFilePath))
				{   
					using (ZipFile zipFile = new ZipFile(trans_unitInfoListFile))
					{
						foreach (ZipEntry zipEntry in zipFile)
						{
							if (zipEntry.IsFile)
							{
								// Only the file name is compared, so tuinfo.xml passes in any
								// folder of the archive; any other file entry throws.
								if (Path.GetFileName(zipEntry.Name) == "tuinfo.xml")
								{
									using (StreamReader stream = new StreamReader(zipFile.GetInputStream(zipEntry)))
									{
										using (XmlTextReader xmlReader = new XmlTextReader(stream))
										{
											while (!xmlReader.EOF)
											{ 
												xmlReader.Read();
												XmlNodeType nodeType = xmlReader.NodeType;
												if (nodeType == XmlNodeType.Element)
												{
													switch (xmlReader.LocalName)
													{
														case "tuinfolist":
															// Each helper is built from the reader at its start
															// element; other elements, such as datalists, are
															// passed over.
															TransUnitInfoHelper = new TransUnitInfoHelper(xmlReader);
															break;
														case "cascadedlockedtulist":
															this.nonTranslatableTuHelper = new NonTranslatableTuHelper(xmlReader);
															break;
														default:
															break;
													}
												}
											}
										}
									}
								}
								else
								{
									throw new Exception("Unexpected file found in trans unit info package!");
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Only the new catalog is written, so comments never copied or added are dropped from the
		/// output.
		/// </summary>
		public void WriteNewComments(XmlTextWriter writer)
		{
			SDLXliffComment.WriteComments(writer, this.newCommentCatalog);
		}

		public void WriteNewReviews(XmlTextWriter writer)
		{
			// Likewise only reviews copied or added to the new catalog reach the output.
			SDLXLIFFTrackChangeElement.WriteReviews(writer, this.newReviewCatalog);
		}

	}
}
