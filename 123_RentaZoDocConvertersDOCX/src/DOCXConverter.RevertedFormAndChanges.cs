/*
 * Prepares exported DOCX parts for writing back into the package. It restores namespaces and
 * "mmq-" prefixes on trans-unit elements, writes a trans unit's raw XML form, and hands
 * track-change acceptance and rejection to DOCXTrackChangesHelper. PostprocessExportedFiles runs a
 * fixed series of passes over the same set of parts: the main document, headers, footers,
 * endnotes, footnotes and comments, plus chart and diagram data parts in some passes. Before each
 * pass it sets the shared processingPhase field and then calls framework.ProcessFile on every
 * part, so the order of phase assignments and passes must be kept. Each processed file is
 * registered with a swap scope or, in the collect pass, an erase scope obtained from the
 * framework.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;

using Namespaces = RentaZo.DocConverters.OpenXML.Framework.Namespaces;

namespace RentaZo.DocConverters.DOCX
    {
    public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
	#region IOpenXMLConverter methods

	/// <summary>
	/// Walks the list and calls RegainNamespace on each TransUnitElement, passing the namespaces
	/// that drawingMLHelper recorded as removed. Any other ITransUnitObject is skipped, and an
	/// empty list does nothing.
	/// </summary>
	private void RegainNamespaceIndication(List<ITransUnitObject> list)
	    {
		    foreach (var element in list)
		    {
			    if (element is TransUnitElement)
			    {
				    var offender = element as TransUnitElement;
				    offender.RegainNamespace(drawingMLHelper.RemovedNamespaces);
			    }
		    }
	    }

	/// <summary>
	/// Prepends "mmq-" to elements whose Name is exactly "pict" or "altcontent", so "pict" becomes
	/// "mmq-pict". The comparison is case-sensitive string equality, and elements of other kinds in
	/// the list are left untouched.
	/// </summary>
	void RegainMMQPrefix(List<ITransUnitObject> list)
		{
			foreach (var element in list)
			{
				if (element is TransUnitElement)
				{
					var offender = element as TransUnitElement;
					if (offender.Name == "pict")
					{
						offender.RenameTag("mmq-" + offender.Name);
					}
					if (offender.Name == "altcontent")
					{
						offender.RenameTag("mmq-" + offender.Name);
					}
				}
			}
		} 


	// saves the original form of tag (no intepretation) neccessary because of drawingml
	public void SaveTransUnitRevertedForm(TransUnit tu, XmlTextWriter dest, bool inNonParagraphFile, string id)
	{
		// The && short-circuits, so GetNameSpaceForTransUnit is only called for ids already in the
		// catalog. Only trans units whose namespace is one of DrawingMLNSURIs go to the DrawingML
		// helper, which also receives docExportInfo.
		if (nameSpaceCatalog.ContainsKey(id) && DrawingMLNSURIs.Contains(nameSpaceCatalog.GetNameSpaceForTransUnit(id)))
		{
			drawingMLHelper.SaveTransUnitRevertedForm(tu, dest, inNonParagraphFile, docExportInfo);
		}
		else
		{
			// Used for ids missing from the catalog or with a non-DrawingML namespace: each object
			// writes its own simple XML form in order, with null as the second argument.
			foreach (ITransUnitObject obj in tu.Objects)
			{
				obj.WriteSimpleXmlForm(dest, null);
			}
		}

	}

	#endregion

	#region IDocumentQualityAssuranceDependent methods

	/// <summary>
	/// Accepts and saves the change tracked file at the given path by this method.
	/// </summary>
	public bool AcceptAndSaveAllChanges(string path)
	{
		// Reads the converter's source file from framework.FilePath and writes the result to path.
		// The true flag selects accepting, and the helper's bool is returned unchanged.
		return DOCXTrackChangesHelper.ResolveAndSaveAllChanges(framework.FilePath, path, true);
	}

	/// <summary>
	/// Rejects and saves the change tracked file at the given path by this method.
	/// </summary>
	public bool RejectAndSaveAllChanges(string path)
	{
		// Same call as AcceptAndSaveAllChanges, but with false as the flag, so tracked changes are
		// rejected.
		return DOCXTrackChangesHelper.ResolveAndSaveAllChanges( framework.FilePath, path, false);
	}

	/// <summary>
	/// Accepts all non-trackable changes attack to change-tracked parts of docx.
	/// </summary>
	public bool AcceptAndSaveNonTrackableChanges(string path)
	{
		// Also reads from framework.FilePath and writes to path, and returns the helper's result.
		return DOCXTrackChangesHelper.AcceptAndSaveNonTrackableChanges(this.framework.FilePath, path);
	}

	#endregion

	/// <summary>
	/// This is a hook into the core. It is not okay to swap content in here!
	/// </summary>
	public void ReorderTransUnits()
	{
	}

	/// <summary>
	/// This is a hook into the core. 
	/// </summary>
	public void RestoreTransUnitOrder()
	{
	}

	/// <summary>
	/// While a preview is being created, returns an empty list without building the label
	/// dictionary.
	/// </summary>
	public List<string> PreloadRequieringTransUnitIds()
	{
		if (InPreviewCreation)
		{
			return new List<string>();
		}
		// The dictionary is built from WorkingDirectory and the file name
		// "LabConversionTable.dat", then passed to moveTrackChangeHelper to pick the trans unit
		// ids that need preloading.
		var ltd = new LabelTransformationDictionary(WorkingDirectory, "LabConversionTable.dat");
		return moveTrackChangeHelper.GetPreloadRequieringTransUnitIds(ltd);
	}

	/// <summary>
	/// The pass order is: relationships, collect paragraph positions, insert bidi flags,
	/// pre-track-changes, track changes, an optional post-move-track-changes pass, and clean. Every
	/// pass after the relationship pass works on the lists built by
	/// CollectAndInsertReferencedItems.
	/// </summary>
	public void PostprocessExportedFiles(string[] transpaths, out List<ErrorWarningDescription> foundWarningIDs)
		{
			// The out parameter gets a fresh empty list first, which C# requires before the method
			// returns.
			foundWarningIDs = new List<ErrorWarningDescription>();
			// Works on a copy so that removing an entry does not touch the caller's array.
			var transPathList = new List<string>(transpaths);

			// The path is built with the platform separator, so on Windows it matches
			// "word\mmq-numbering.xml". It must be written the same way in transpaths for the
			// removal to take effect.
			if (transPathList.Contains(string.Format("word{0}mmq-numbering.xml",Path.DirectorySeparatorChar)))
			{
				transPathList.Remove(string.Format("word{0}mmq-numbering.xml",Path.DirectorySeparatorChar));
			}
			List<string> headerfiles = new List<string>();
			List<string> footerfiles = new List<string> ();
			List<string> datafiles = new List<string>();
			List<string> drawingmlfiles = new List<string>();
			// Fills the four empty lists from the trimmed path list. The header, footer and data
			// lists are then reused by every later pass.
			CollectAndInsertReferencedItems(transPathList, headerfiles, footerfiles, drawingmlfiles, datafiles);


			processingPhase = ProcessingPhase.Export_InsertRelationships;
			using (var swap = this.framework.GetSwapScope())
			{
				// Only the document relationships name goes through ChangeDocumentName. The
				// comments, footnotes and endnotes relationship paths are used as written.
				var rels = ChangeDocumentName($"word{Path.DirectorySeparatorChar}_rels{Path.DirectorySeparatorChar}document.xml.rels");
				// Each relationships part is processed and registered with the swap scope only if
				// it exists in the temporary folder.
				if (framework.TempFolderContains(rels))
				{
					framework.ProcessFile(rels, "http://schemas.openxmlformats.org/package/2006/relationships:Relationships", progressHandler);
					swap.AddFile(rels);
				}
				var commentsRels = $"word{Path.DirectorySeparatorChar}_rels{Path.DirectorySeparatorChar}comments.xml.rels";
				if (framework.TempFolderContains(commentsRels))
				{
					framework.ProcessFile(commentsRels, "http://schemas.openxmlformats.org/package/2006/relationships:Relationships", progressHandler);
					swap.AddFile(commentsRels);
				}
				var footnotesRels = $"word{Path.DirectorySeparatorChar}_rels{Path.DirectorySeparatorChar}footnotes.xml.rels";
				if (framework.TempFolderContains(footnotesRels))
				{
					framework.ProcessFile(footnotesRels, "http://schemas.openxmlformats.org/package/2006/relationships:Relationships", progressHandler);
					swap.AddFile(footnotesRels);
				}
				var endnotesRels = $"word{Path.DirectorySeparatorChar}_rels{Path.DirectorySeparatorChar}endnotes.xml.rels";
				if (framework.TempFolderContains(endnotesRels))
				{
					framework.ProcessFile(endnotesRels, "http://schemas.openxmlformats.org/package/2006/relationships:Relationships", progressHandler);
					swap.AddFile(endnotesRels);
				}

				// Finds every file in word/_rels whose name starts with "footer", for example
				// footer1.xml.rels, and processes it as a Relationships root.
				foreach (var footerfile in this.FileSystem.Directory.GetFiles(Path.Combine(framework.TemporaryFolder, $"word{Path.DirectorySeparatorChar}_rels"), "footer*"))
				{
					// Strips the temporary folder prefix and its trailing separator to get the
					// package-relative path that ProcessFile and the scope expect, for example
					// "word/_rels/footer1.xml.rels".
					string filePath = footerfile.Replace(framework.TemporaryFolder + Path.DirectorySeparatorChar, "");
					framework.ProcessFile(filePath, "http://schemas.openxmlformats.org/package/2006/relationships:Relationships", progressHandler);
					swap.AddFile(filePath);
				}
				// Same handling as the footer loop, for relationship files whose names start with
				// "header".
				foreach (var headerfile in this.FileSystem.Directory.GetFiles(Path.Combine(framework.TemporaryFolder, $"word{Path.DirectorySeparatorChar}_rels"), "header*"))
				{
					string filePath = headerfile.Replace(framework.TemporaryFolder + Path.DirectorySeparatorChar, "");
					framework.ProcessFile(filePath, "http://schemas.openxmlformats.org/package/2006/relationships:Relationships", progressHandler);
					swap.AddFile(filePath);
				}
			}

			// This first loop collects the paragraphs in which the equalizer will be applied	
			processingPhase = ProcessingPhase.Export_CollectParagraphPositions;
			// Files in this pass go into an erase scope rather than a swap scope, unlike every
			// other pass here.
			using (var erase = this.framework.GetEraseProcessedFileScope()) 
			{
				// The main document is included only when the exported list has the mmq-document
				// name, but the file actually processed is document.xml under ChangeDocumentName.
				if (transPathList.Contains(ChangeDocumentName($"word{Path.DirectorySeparatorChar}mmq-document.xml")))
				{
					// ppLogger.ActReadingFileName is set before each ProcessFile in this pass, so
					// the logger knows which part is being read.
					ppLogger.ActReadingFileName = ChangeDocumentName($@"word{Path.DirectorySeparatorChar}document.xml");
					this.framework.ProcessFile(ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml"), Namespaces.WordML2006_main + ":document", progressHandler);
					erase.AddFile(ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml")); 
				} 
				foreach (string path in headerfiles)
				{
					ppLogger.ActReadingFileName = path;
					this.framework.ProcessFile(path, Namespaces.WordML2006_main + ":hdr", progressHandler);
					erase.AddFile(path);


				}
				foreach (string path in footerfiles)
				{
					ppLogger.ActReadingFileName = path;
					this.framework.ProcessFile(path, Namespaces.WordML2006_main + ":ftr", progressHandler);
					erase.AddFile(path);
				}

				// Endnotes, footnotes and comments are optional parts, each processed only if
				// present in the temporary folder. Their names are not passed through
				// ChangeDocumentName.
				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}endnotes.xml"))
				{
					ppLogger.ActReadingFileName = $"word{Path.DirectorySeparatorChar}endnotes.xml";
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}endnotes.xml", Namespaces.WordML2006_main + ":endnotes", progressHandler);
					erase.AddFile($"word{Path.DirectorySeparatorChar}endnotes.xml");
				}
				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}footnotes.xml"))
				{
					ppLogger.ActReadingFileName = $"word{Path.DirectorySeparatorChar}footnotes.xml";
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}footnotes.xml", Namespaces.WordML2006_main + ":footnotes", progressHandler);
					erase.AddFile($"word{Path.DirectorySeparatorChar}footnotes.xml");
				}
				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}comments.xml"))
				{
					ppLogger.ActReadingFileName = $"word{Path.DirectorySeparatorChar}comments.xml";
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}comments.xml", Namespaces.WordML2006_main + ":comments", progressHandler);
					erase.AddFile($"word{Path.DirectorySeparatorChar}comments.xml");
				}
		}

			//This second loop applies the direction property BIDI component
			processingPhase = ProcessingPhase.Export_InsertBidiFlags;
			// Covers the same parts in the same order as the collect pass, but sets
			// ppLogger.ActIndicatingFileName instead of ActReadingFileName.
			using (var swap = this.framework.GetSwapScope())
			{
				if (transPathList.Contains(ChangeDocumentName($"word{Path.DirectorySeparatorChar}mmq-document.xml")))
				{
					ppLogger.ActIndicatingFileName = ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml");
					this.framework.ProcessFile(ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml"), Namespaces.WordML2006_main + ":document", progressHandler);
					swap.AddFile(ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml"));
				}
				foreach(var path in headerfiles)
				{

					ppLogger.ActIndicatingFileName = path;
					this.framework.ProcessFile(path, Namespaces.WordML2006_main + ":hdr", progressHandler); 
					swap.AddFile(path); 

				}

				foreach(var path in footerfiles)
				{
					ppLogger.ActIndicatingFileName = path;
					this.framework.ProcessFile(path, Namespaces.WordML2006_main + ":ftr", progressHandler);
					swap.AddFile(path);
				}

				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}endnotes.xml"))
				{
					ppLogger.ActIndicatingFileName = $"word{Path.DirectorySeparatorChar}endnotes.xml";
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}endnotes.xml", Namespaces.WordML2006_main + ":endnotes", progressHandler);
					swap.AddFile($"word{Path.DirectorySeparatorChar}endnotes.xml");
				}
				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}footnotes.xml"))
				{
					ppLogger.ActIndicatingFileName = $"word{Path.DirectorySeparatorChar}footnotes.xml";
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}footnotes.xml", Namespaces.WordML2006_main + ":footnotes", progressHandler);
					swap.AddFile($"word{Path.DirectorySeparatorChar}footnotes.xml");
				}
				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}comments.xml"))
				{
					ppLogger.ActIndicatingFileName = $"word{Path.DirectorySeparatorChar}comments.xml";
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}comments.xml", Namespaces.WordML2006_main + ":comments", progressHandler);
					swap.AddFile($"word{Path.DirectorySeparatorChar}comments.xml");
				}
			}

			// Runs after both the reading and the indicating passes have gone through every part.
			ppLogger.AsserProcessed();

			processingPhase = ProcessingPhase.Export_PreTrackChanges;
			// The same routine runs twice in a row. Only processingPhase differs between the two
			// calls.
			PostProcessChangeTrackedFiles(transPathList, headerfiles, footerfiles,datafiles);

			processingPhase = ProcessingPhase.Export_TrackChanges;
			PostProcessChangeTrackedFiles(transPathList, headerfiles, footerfiles, datafiles);


			// The third run happens only when moveTrackChangeHelper still reports move changes
			// that have not been exported after the track-changes pass.
			if (moveTrackChangeHelper.AnyNonExportedMoveTrackChanges)
			{
				processingPhase = ProcessingPhase.Export_PostMoveTrackChanges;
				PostProcessChangeTrackedFiles(transPathList, headerfiles, footerfiles, datafiles);
			}

			processingPhase = ProcessingPhase.Export_Clean;
			// The clean pass handles the word parts plus the chart and diagram data parts. Chart
			// parts are processed in no other pass here.
			using (var swap = this.framework.GetSwapScope()) 
			{
				if (transPathList.Contains(ChangeDocumentName($"word{Path.DirectorySeparatorChar}mmq-document.xml")))
				{
					this.framework.ProcessFile(ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml"), Namespaces.WordML2006_main + ":document", progressHandler);
					swap.AddFile(ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml"));
				}
				foreach(var path in headerfiles)
				{
					this.framework.ProcessFile(path, Namespaces.WordML2006_main + ":hdr", progressHandler); 
					swap.AddFile(path);

				}

				foreach(var path in footerfiles)
				{
					this.framework.ProcessFile(path, Namespaces.WordML2006_main + ":ftr", progressHandler); 
					swap.AddFile(path);
				}

				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}endnotes.xml"))
				{
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}endnotes.xml", Namespaces.WordML2006_main + ":endnotes", progressHandler);
					swap.AddFile($"word{Path.DirectorySeparatorChar}endnotes.xml");
				}
				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}footnotes.xml"))
				{
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}footnotes.xml", Namespaces.WordML2006_main + ":footnotes", progressHandler);
					swap.AddFile($"word{Path.DirectorySeparatorChar}footnotes.xml");
				}
				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}comments.xml"))
				{
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}comments.xml", Namespaces.WordML2006_main + ":comments", progressHandler);
					swap.AddFile($"word{Path.DirectorySeparatorChar}comments.xml");
				}


				foreach (var rawDrawingPath in drawingmlfiles)
				{
					ppLogger.ActReadingFileName = rawDrawingPath;
					// Any chart path containing "chartEx" is treated as the Excel variant, and
					// GetChartNSURI(true) then supplies the chartSpace root namespace. All other
					// paths get GetChartNSURI(false).
					bool isExcel = rawDrawingPath.Contains("chartEx");
					this.framework.ProcessFile(rawDrawingPath, GetChartNSURI(isExcel) + ":chartSpace", progressHandler);
					swap.AddFile(rawDrawingPath);
				}

				foreach (var rawDataModelPath in datafiles)
				{
					ppLogger.ActReadingFileName = rawDataModelPath;
					// Each diagram data part is processed with the dataModel root element and
					// registered with the swap scope.
					this.framework.ProcessFile(rawDataModelPath	, "http://schemas.openxmlformats.org/drawingml/2006/diagram:dataModel", progressHandler);
					swap.AddFile(rawDataModelPath);
				}
				
			}
		} 

		/// <summary>
		/// Called once per change-tracking phase, and the caller must set processingPhase first. It
		/// processes the main document, headers, footers, endnotes, footnotes and diagram data
		/// parts, but not comments.xml, which the other passes include.
		/// </summary>
		private void PostProcessChangeTrackedFiles(List<string> transPaths, List<string> headerfiles, List<string> footerfiles, List<string> datafiles)
		{
			using (var swap = this.framework.GetSwapScope())
			{
				// As in the other passes, the main document is processed only when its
				// mmq-document name appears in the given path list.
				if (transPaths.Contains(ChangeDocumentName($"word{Path.DirectorySeparatorChar}mmq-document.xml")))
				{
					this.framework.ProcessFile(ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml"), Namespaces.WordML2006_main + ":document", progressHandler);
					swap.AddFile(ChangeDocumentName($"word{Path.DirectorySeparatorChar}document.xml"));
				}
				foreach(var path in headerfiles)
				{
					this.framework.ProcessFile(path, Namespaces.WordML2006_main + ":hdr", progressHandler); 
					swap.AddFile(path);

				}

				foreach(var path in footerfiles)
				{
					this.framework.ProcessFile(path, Namespaces.WordML2006_main + ":ftr", progressHandler); 
					swap.AddFile(path);
				}

				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}endnotes.xml"))
				{
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}endnotes.xml", Namespaces.WordML2006_main + ":endnotes", progressHandler);
					swap.AddFile($"word{Path.DirectorySeparatorChar}endnotes.xml");
				}

				if (this.framework.TempFolderContains($"word{Path.DirectorySeparatorChar}footnotes.xml"))
				{
					this.framework.ProcessFile($"word{Path.DirectorySeparatorChar}footnotes.xml", Namespaces.WordML2006_main + ":footnotes", progressHandler);
					swap.AddFile($"word{Path.DirectorySeparatorChar}footnotes.xml");
				}

				// Data model parts also set ppLogger.ActReadingFileName before processing. The
				// word parts in this method do not.
				foreach (var rawDataModelPath in datafiles)
				{
					ppLogger.ActReadingFileName = rawDataModelPath;
					this.framework.ProcessFile(rawDataModelPath, "http://schemas.openxmlformats.org/drawingml/2006/diagram:dataModel", progressHandler);
					swap.AddFile(rawDataModelPath);
				}
			}
		}

	}
}
