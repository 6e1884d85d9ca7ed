/*
 * Runs the DOCX export steps that put referenced items (comments, footnotes, endnotes, pictures,
 * math texts, charts, SmartArt, alternate contents, numbering) back into the temporary package
 * files, and then fixes the package afterwards. CollectAndInsertReferencedItems runs every pass in
 * a loop, one swap scope per pass, setting the shared processingPhase field before each one so
 * that every ProcessFile call inside runs under that phase. It repeats until the document, header
 * and footer files stop changing size. After most passes it checks that the matching collection of
 * pending elements is empty and throws if any are left. PostprocessEntirePackage then writes row
 * comments into comments.xml and rewrites embedded-file targets in document.xml.rels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using System.Xml;
using System.Linq;

namespace RentaZo.DocConverters.DOCX
{
	public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
		/// <summary> Collects and inserts referenced items and repeats the same operation for the collected/inserted items until all items are out of references. </summary>
		private void CollectAndInsertReferencedItems(List<string> transPaths, List<string> headerfiles, List<string> footerfiles, List<string> chartfiles, List<string> datafiles)
		{
			// linearizationDepth counts completed loop iterations; the comment, endnote and
			// footnote passes below run only while it is still 0, that is, only on the first
			// iteration.
			linearizationDepth = 0;

			// Holds one length per tracked file, in the order document, headers, footers; it is
			// filled with zeros only on the first iteration and then keeps the lengths from the
			// previous iteration to compare against.
			List<long> fileSizes = new List<long>();
			bool someFileSizeChanged = true;
			while (someFileSizeChanged)
			{
				// The lists are refilled on every iteration from transPaths and the charts and
				// diagrams folders, so entries from an earlier iteration must not stay in them.
				headerfiles.Clear();
				footerfiles.Clear();
				chartfiles.Clear();
				datafiles.Clear();

				// Stays null when transPaths has no mmq-document entry; in that case the size
				// check below tracks only headers and footers.
				string documentFile = null;

				#region Collect and insert comments, foot and end notes
				processingPhase = ProcessingPhase.Export_CollectingReferencedItems;
				using (SwapScope swap = framework.GetSwapScope())
				{
					// The presence of the mmq- prefixed name in transPaths decides whether the
					// main document takes part, but the file that is processed is the same path
					// without the prefix.
					if (transPaths.Contains(ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "mmq-document.xml")))
					{
						documentFile = ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "document.xml");
						framework.ProcessFile(documentFile, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", progressHandler);
						swap.AddFile(documentFile);
					}
					foreach (var file in transPaths)
					{
						// Each matching transPaths entry has "mmq-" stripped, so for example
						// word\mmq-header1.xml becomes word\header1.xml; the stripped path is
						// recorded and processed, and the header list later feeds every other
						// pass.
						if (file.Contains(@"word" + Path.DirectorySeparatorChar + "mmq-header"))
						{
							headerfiles.Add(file.Replace("mmq-", ""));
							framework.ProcessFile(file.Replace("mmq-", ""), "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", progressHandler);
							swap.AddFile(file.Replace("mmq-", ""));
						}
					}
					foreach (var file in transPaths)
					{
						if (file.Contains(@"word" + Path.DirectorySeparatorChar + "mmq-footer"))
						{
							footerfiles.Add(file.Replace("mmq-", ""));
							framework.ProcessFile(file.Replace("mmq-", ""), "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", progressHandler);
							swap.AddFile(file.Replace("mmq-", ""));
						}
					}
					// Endnotes and footnotes are processed only if they exist in the temporary
					// folder, because not every document has them.
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "endnotes.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml");
					}
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "footnotes.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml");
					}
				}
				#endregion

				#region Insert picts
				// The picture pass goes over the same files as the collecting pass, reusing the
				// header and footer lists gathered just before.
				processingPhase = ProcessingPhase.Export_InsertPicts;
				using (SwapScope swap = framework.GetSwapScope())
				{
					if (transPaths.Contains(ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "mmq-document.xml")))
					{
						framework.ProcessFile(ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "document.xml"), "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", progressHandler);
						swap.AddFile(ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "document.xml"));
					}
					foreach (var file in headerfiles)
					{
						framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", progressHandler);
						swap.AddFile(file);
					}
					foreach (var file in footerfiles)
					{
						framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", progressHandler);
						swap.AddFile(file);
					}
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "endnotes.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml");
					}
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "footnotes.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml");
					}
				}
				// Checks the pictures count, like charts, comments and the other collections,
				// which throw when items are left over.
				if (pictures.Elements.Count > 0)
					throw new Exception("Some pictures were not inserted.");
				#endregion

				#region Insert MathTexts
				// Math texts get their own pass over the same set of files, after pictures, under
				// a separate phase.
				processingPhase = ProcessingPhase.Export_InsertMathTexts;
				using (SwapScope swap = framework.GetSwapScope())
				{
					if (transPaths.Contains(ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "mmq-document.xml")))
					{
						framework.ProcessFile(ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "document.xml"), "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", progressHandler);
						swap.AddFile(ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "document.xml"));
					}
					foreach (var file in headerfiles)
					{
						framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", progressHandler);
						swap.AddFile(file);
					}
					foreach (var file in footerfiles)
					{
						framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", progressHandler);
						swap.AddFile(file);
					}
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "endnotes.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml");
					}
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "footnotes.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml");
					}
				}
				#endregion

				#region Insert comments
				// Because of this check, comments that are still pending after the first iteration
				// are not handled by later iterations, and the leftover check below runs only
				// once.
				if (linearizationDepth == 0)	// comments must be inserted into the original document.xml, only then
				{
					processingPhase = ProcessingPhase.Export_InsertComments;	// headers and footers can not have comments
					using (SwapScope swap = framework.GetSwapScope())
					{
						if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "comments.xml"))
						{
							framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "comments.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:comments", progressHandler);
							swap.AddFile(@"word" + Path.DirectorySeparatorChar + "comments.xml");
						}
					}
					if (comments.Elements.Count > 0)
						throw new Exception("Some comments were not inserted.");
				}
				#endregion

				#region Insert charts
				processingPhase = ProcessingPhase.Export_InsertCharts;
				using (SwapScope swap = framework.GetSwapScope())
				{
					// Chart files are not taken from transPaths; they are found by listing the
					// charts folder in the temporary package.
					if (framework.TempFolderContainsDir(@"word" + Path.DirectorySeparatorChar + "charts"))
					{
						foreach (var chartFile in framework.GetXmlFilesFromDir(@"word" + Path.DirectorySeparatorChar + "charts"))
						{
							// do not include charts.##.rels or colors*.xml or styles*.xml or register from registers folder
							if (chartFile.Contains(@"word" + Path.DirectorySeparatorChar + "charts" + Path.DirectorySeparatorChar + "chart"))
							{
								// A name containing "chartEx" selects the extended chart namespace
								// from GetChartNSURI; all other chart files use the standard one,
								// both with the chartSpace root element.
								var isExtended = chartFile.Contains("chartEx");
								// Only the file name is kept and joined to word\charts, so the
								// path passed on is relative to the temporary folder no matter how
								// GetXmlFilesFromDir returns it.
								var file = @"word" + Path.DirectorySeparatorChar + "charts" + Path.DirectorySeparatorChar + Path.GetFileName(chartFile);
								framework.ProcessFile(file, GetChartNSURI(isExtended) + ":chartSpace", progressHandler);
								chartfiles.Add(file);
								swap.AddFile(file);
							}
						}
					}
				}
				if (charts.Elements.Count > 0)
					throw new Exception("Some charts were not inserted.");
				#endregion

				#region Collect shared elements in charts such as externalData files
				// The charts collected in the pass above are processed again under the collecting
				// phase, so that items they share, such as external data references, can be
				// gathered after the charts themselves have been filled in.
				processingPhase = ProcessingPhase.Export_CollectingReferencedItems;
				using (SwapScope swap = framework.GetSwapScope())
				{
					foreach (var file in chartfiles)
					{
						var isExtended = file.Contains("chartEx");
						framework.ProcessFile(file, GetChartNSURI(isExtended) + ":chartSpace", progressHandler);
						swap.AddFile(file);
					}
				}
				#endregion

				#region Insert AlternateContents
				// Alternate contents touch every part type handled in this method, so this pass
				// covers document, headers, footers, charts, notes and comments; the leftover
				// check for them waits until the loop has ended.
				processingPhase = ProcessingPhase.Export_InsertAlternateContents;
				using (SwapScope swap = framework.GetSwapScope())
				{
					// Unlike the earlier passes, the main document is included here when it exists
					// in the temporary folder, not when its mmq- name is in transPaths.
					var file = ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "document.xml");
					if (framework.TempFolderContains(file))
					{
						framework.ProcessFile(file, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:document", progressHandler);
						swap.AddFile(file);
					}
					foreach (var file2 in headerfiles)
					{
						framework.ProcessFile(file2, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr", progressHandler);
						swap.AddFile(file2);
					}
					foreach (var file2 in footerfiles)
					{
						framework.ProcessFile(file2, "http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr", progressHandler);
						swap.AddFile(file2);
					}
					foreach (var file2 in chartfiles)
					{
						var isExtended = file2.Contains("chartEx");
						framework.ProcessFile(file2, GetChartNSURI(isExtended) + ":chartSpace", progressHandler);
						swap.AddFile(file2);
					}
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "endnotes.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml");
					}
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "footnotes.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml");
					}
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "comments.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "comments.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:comments", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "comments.xml");
					}
				}
				#endregion

				if (linearizationDepth == 0)    // end- and footnotes must be inserted into the original document.xml, only then, same as comments
				{
					// this operation is executed only with document.xml and the endnotes that come with it,
					// so there should not be any nested endnotes.
					#region Insert endnotes
					processingPhase = ProcessingPhase.Export_InsertEndnotes;	// headers and footers can not have endnotes
					using (SwapScope swap = framework.GetSwapScope())
					{
						if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "endnotes.xml"))
						{
							framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:endnotes", progressHandler);
							swap.AddFile(@"word" + Path.DirectorySeparatorChar + "endnotes.xml");
						}
					}
					if (endnotes.Elements.Count > 0)
						throw new Exception("Some endnotes were not inserted.");
					#endregion

					#region Insert footnotes
					processingPhase = ProcessingPhase.Export_InsertFootnotes;	// headers and footers can not have footnotes
					using (SwapScope swap = framework.GetSwapScope())
					{
						if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "footnotes.xml"))
						{
							framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:footnotes", progressHandler);
							swap.AddFile(@"word" + Path.DirectorySeparatorChar + "footnotes.xml");
						}
					}
					if (footnotes.Elements.Count > 0)
						throw new Exception("Some footnotes were not inserted.");
					#endregion
				}

				#region Insert SmartArts
				processingPhase = ProcessingPhase.Export_InsertSmartArt;
				using (SwapScope swap = framework.GetSwapScope())
				{
					if (framework.TempFolderContainsDir(@"word" + Path.DirectorySeparatorChar + "diagrams"))
					{
						// Only diagram files whose path contains word\diagrams\data are processed,
						// with the dataModel root; other diagram parts in the folder are skipped.
						foreach (string dataFile in framework.GetXmlFilesFromDir(@"word" + Path.DirectorySeparatorChar + "diagrams").Where(file => file.Contains(@"word" + Path.DirectorySeparatorChar + "diagrams" + Path.DirectorySeparatorChar + "data")))
						{
							framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "diagrams" + Path.DirectorySeparatorChar + Path.GetFileName(dataFile), "http://schemas.openxmlformats.org/drawingml/2006/diagram:dataModel", progressHandler);
							datafiles.Add(@"word" + Path.DirectorySeparatorChar + "diagrams" + Path.DirectorySeparatorChar + Path.GetFileName(dataFile));
							swap.AddFile(@"word" + Path.DirectorySeparatorChar + "diagrams" + Path.DirectorySeparatorChar + Path.GetFileName(dataFile));
						}
					}
				}
				if (smartArts.Elements.Count > 0)
					throw new Exception("Some smartart were not inserted.");
				#endregion

				#region Insert target numbering
				// Numbering is processed on every iteration, after all content parts, so it sees
				// whatever those passes left for it.
				processingPhase = ProcessingPhase.Export_InsertNumberings;
				using (SwapScope swap = framework.GetSwapScope())
				{
					if (framework.TempFolderContains(@"word" + Path.DirectorySeparatorChar + "numbering.xml"))
					{
						framework.ProcessFile(@"word" + Path.DirectorySeparatorChar + "numbering.xml", "http://schemas.openxmlformats.org/wordprocessingml/2006/main:numbering", progressHandler);
						swap.AddFile(@"word" + Path.DirectorySeparatorChar + "numbering.xml");
					}
				}
				#endregion

				// For example, a document with two headers and one footer gives totalNum 4: index
				// 0 is the document, 1 and 2 are the headers, 3 is the footer.
				var totalNum = (documentFile != null ? 1 : 0) + headerfiles.Count + footerfiles.Count;
				// Seeding with zeros makes the first iteration always report a change, because a
				// file processed this far has a non-zero length, so at least two iterations run.
				if (fileSizes.Count == 0)
					for (var i = 0; i < totalNum; i++)
						fileSizes.Add(0L);

				// The loop ends as soon as one full iteration leaves every tracked file at its
				// previous length; files that only charts, notes or diagrams touch are not part of
				// this check.
				someFileSizeChanged = false;
				for (var i = 0; i < totalNum; i++)
				{
					IFileInfo file;
					if (i < (documentFile != null ? 1 : 0))
						file = FileSystem.FileInfo.New(Path.Combine(framework.TemporaryFolder, documentFile));
					else if (i < (documentFile != null ? 1 : 0) + headerfiles.Count)
						file = FileSystem.FileInfo.New(Path.Combine(framework.TemporaryFolder, headerfiles[i - (documentFile != null ? 1 : 0)]));
					else
						file = FileSystem.FileInfo.New(Path.Combine(framework.TemporaryFolder, footerfiles[i - (documentFile != null ? 1 : 0) - headerfiles.Count]));
					// If, say, header1.xml grew from 4000 to 4600 bytes, the new length is stored
					// and another iteration runs; if all lengths match the stored ones, this
					// iteration is the last.
					if (file.Length != fileSizes[i])
					{
						fileSizes[i] = file.Length;
						someFileSizeChanged = true;
					}
				}
				linearizationDepth++;
			}

			// Alternate contents are checked only once, after every iteration, because later
			// iterations may still insert items that earlier ones left.
			if (alternateContents.Elements.Count > 0)
				throw new Exception("Some alternate contents were not inserted.");
		}

		/// <summary>
		/// Row comments are written only outside preview creation, and the embedded-file fix in the
		/// relationships file always runs.
		/// </summary>
		public void PostprocessEntirePackage(string[] packageFiles)
		{
			if (!InPreviewCreation)
			{
				if (rowComments.Count > 0)
				{
					// comments.xml can contain this file or not
					var commentsFile = packageFiles.SingleOrDefault(pf => Path.GetFileName(pf).Equals("comments.xml"));
					if (string.IsNullOrEmpty(commentsFile))
					{
						// With no comments.xml in the package, the new file is placed in the
						// folder of the one file whose path ends with the document name, compared
						// case-insensitively; Single throws unless exactly one file matches.
						var joinedPath = Path.GetDirectoryName(packageFiles.Single(pf => pf.EndsWith(ChangeDocumentName(@"word" + Path.DirectorySeparatorChar + "document.xml"), StringComparison.InvariantCultureIgnoreCase)));
						// The second argument is false when comments.xml has to be created and
						// true when the existing file is passed in.
						ExportCommentsHelper.ExportComments(Path.Combine(joinedPath, "comments.xml"), false, rowComments, this);
					}
					else
					{
						ExportCommentsHelper.ExportComments(commentsFile, true, rowComments, this);
					}
				}
			}

			// solve embdded file extension change
			var documentXmlRelsFilePath = packageFiles
							.SingleOrDefault(pf => pf.EndsWith(@"word" + Path.DirectorySeparatorChar + "_rels" + Path.DirectorySeparatorChar + "document.xml.rels"));
			// The relationships path may be null when no package file ends with
			// word\_rels\document.xml.rels; the called method then does nothing.
			SolveEmbededFileExtensionChanges(documentXmlRelsFilePath);
		}

		/// <summary>
		/// Nothing is read or written unless there is a relationships file and at least one
		/// embedded document whose extension differs between its original and current names.
		/// </summary>
		private void SolveEmbededFileExtensionChanges(string documentXmlRelsFilePath)
		{
			if (documentXmlRelsFilePath == null)
			{
				return;
			}

			var fileNames = new Dictionary<string, string>();

			foreach (var document in docExportInfo.EmbeddedDocuments)
			{
				if (Path.GetExtension(document.DocumentName) != Path.GetExtension(document.OriginalSourcePath))
				{
					// Keys and values use a forward slash, the separator of relationship Target
					// values, for example embeddings/sheet1.xls mapping to embeddings/sheet1.xlsx;
					// Dictionary.Add throws if two embedded documents share the same original
					// path.
					fileNames.Add($"embeddings/{document.OriginalSourcePath}", $"embeddings/{document.DocumentName}");
				}
			}

			if (fileNames.Count > 0)
			{
				PostProcessExtensionChanges(documentXmlRelsFilePath, fileNames);
			}
		}

		private void PostProcessExtensionChanges(string documentXmlRelsFilePath, Dictionary<string, string> fileNames)
		{
			// The whole relationships file is loaded into memory and the read stream closed before
			// the same path is opened again for writing.
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, loading does not fetch any external DTDs or entities the
			// relationships file might reference.
			xmlDoc.XmlResolver = null;
			using (FileSystemStream fileStream = FileSystem.File.OpenRead(documentXmlRelsFilePath))
			{
				xmlDoc.Load(fileStream);
			}

			// Only top-level nodes are scanned for the Relationships element, and only its direct
			// children are checked against the map, by exact Target value.
			foreach (XmlNode node in xmlDoc)
			{
				if (node.Name == "Relationships")
				{
					foreach (XmlNode innerNode in node.ChildNodes)
					{
						if (fileNames.ContainsKey(innerNode.Attributes["Target"].Value))
						{
							if (innerNode.Attributes["Type"].Value != null)
							{
								// A matched relationship is retyped as a package relationship, and
								// its Target is then changed to the new file name.
								innerNode.Attributes["Type"].Value = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/package";
							}

							innerNode.Attributes["Target"].Value = fileNames[innerNode.Attributes["Target"].Value];
						}
					}
				}
			}

			// File.Create truncates the existing file, so the saved document fully replaces the
			// old relationships content.
			using (FileSystemStream streamWriter = FileSystem.File.Create(documentXmlRelsFilePath))
			{
				xmlDoc.Save(streamWriter);
			}
		}

		/// <summary>
		/// Both arguments are ignored; every call returns a new DOCXConverterConfiguration with its
		/// own default values.
		/// </summary>
		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			return new DOCXConverterConfiguration();
		}
	}
}
