/*
 * Handles the WordprocessingML side of the DOCX converter during its processing phases and builds
 * the HTML preview. HandleInterestingContent branches on the shared processingPhase: it filters
 * comment markers, writes bidi flags, turns numbering text into trans units, enriches comment
 * range starts, or adds the current node to the shared tu trans unit. SaveTransUnitConvertedForm
 * writes a finished trans unit as a "trans-unit" element, running WordprocessingML units through a
 * fixed chain of in-place passes and recording their inline tags in the preview creator's
 * collection. CreateHTMLFromDocument saves the document as HTML through Aspose.Words under a
 * timeout, then converts or moves the output into a ".preview" folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Saving;
using Aspose.Words.Settings;
using Aspose.Words.Tables;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using RentaZo.DocConverters.OpenXML.SchemataCreator;
using RentaZo.Languages;
using Shape = Aspose.Words.Drawing.Shape;

namespace RentaZo.DocConverters.DOCX
{
	public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
		/// <summary>
		/// True only when the stack is exactly four entries deep and runs styles, docDefaults,
		/// rPrDefault, rPr, each in the WordprocessingML main namespace with the matching schema
		/// type, so the reader has just entered the document-wide default run properties.
		/// </summary>
		private bool RPrDefaultBuildingStarts(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count == 4 && stacklist[0].Tag.TagName == "styles" && stacklist[0].Tag.TagNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[0].Tag.TypeName == "CT_Styles" && stacklist[0].Tag.TypeNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[1].Tag.TagName == "docDefaults" && stacklist[1].Tag.TagNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[1].Tag.TypeName == "CT_DocDefaults" && stacklist[1].Tag.TypeNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[2].Tag.TagName == "rPrDefault" && stacklist[2].Tag.TagNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[2].Tag.TypeName == "CT_RPrDefault" && stacklist[2].Tag.TypeNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[3].Tag.TagName == "rPr" && stacklist[3].Tag.TagNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[3].Tag.TypeName == "CT_RPr" && stacklist[3].Tag.TypeNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same four-level check as RPrDefaultBuildingStarts, but for docDefaults/pPrDefault/pPr,
		/// the document-wide default paragraph properties.
		/// </summary>
		private bool PPrDefaultBuildingStarts(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count == 4 && stacklist[0].Tag.TagName == "styles" && stacklist[0].Tag.TagNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[0].Tag.TypeName == "CT_Styles" && stacklist[0].Tag.TypeNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[1].Tag.TagName == "docDefaults" && stacklist[1].Tag.TagNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[1].Tag.TypeName == "CT_DocDefaults" && stacklist[1].Tag.TypeNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[2].Tag.TagName == "pPrDefault" && stacklist[2].Tag.TagNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[2].Tag.TypeName == "CT_PPrDefault" && stacklist[2].Tag.TypeNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[3].Tag.TagName == "pPr" && stacklist[3].Tag.TagNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" && stacklist[3].Tag.TypeName == "CT_PPr" && stacklist[3].Tag.TypeNamespace == "http://schemas.openxmlformats.org/wordprocessingml/2006/main")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Branches are tested in order and the first match returns, so only the final fall-through
		/// adds the current node to tu.
		/// </summary>
		public void HandleInterestingContent(XmlTextReader orig)
		{
			if (processingPhase == ProcessingPhase.CleaningFiles)
			{
				TransUnitElement transUnitElement = framework.ReadXMLNodeIntoElement();
				List<TransUnitElement> commentsToKeep = GetCommentsToKeep(transUnitElement.Childs);
				if (commentsToKeep.Count > 0)
				{
					// Counts each comment marker's w:id within this node; an id with a range
					// start, a range end and a reference counts 3.
					Dictionary<string, int> dictionary = new Dictionary<string, int>();
					foreach (TransUnitElement item in commentsToKeep)
					{
						if (item.HasAttribute("w:id"))
						{
							string attributeValue = item.GetAttributeValue("w:id");
							if (dictionary.ContainsKey(attributeValue))
							{
								dictionary[attributeValue]++;
							}
							else
							{
								dictionary.Add(attributeValue, 1);
							}
						}
					}
					foreach (TransUnitElement item2 in commentsToKeep)
					{
						if (item2.HasAttribute("w:id"))
						{
							string attributeValue2 = item2.GetAttributeValue("w:id");
							// A marker whose id is counted exactly three times is not written
							// back; every other marker with an id is written as a substitution,
							// and written range starts have their id remembered. Markers without
							// w:id are neither counted nor written.
							if (dictionary[attributeValue2] != 3)
							{
								framework.WriteSubstitutionElement(item2, null);
								if (item2.LocalName == "commentRangeStart")
								{
									commentIdsReferencedIncommentRangeStartElements.Add(item2.GetAttributeValue("w:id"));
								}
							}
						}
					}
				}
				return;
			}
			if (processingPhase == ProcessingPhase.Export_InsertBidiFlags)
			{
				// Every node except tblPr gets a w:pPr holding w:bidi, with val "1" for a
				// right-to-left target language and "0" otherwise.
				bool flag = LanguageData.IsRTL(docExportInfo.LanguagePair.Target);
				if (!(orig.LocalName == "tblPr"))
				{
					TransUnitElement transUnitElement2 = new TransUnitElement("w:pPr", null, false);
					TransUnitElement transUnitElement3 = new TransUnitElement("w:bidi", null, true, false, true);
					transUnitElement3.Attributes.Add(new TransUnitAttribute("w:val", null, (!flag) ? "0" : "1"));
					transUnitElement2.Childs.Add(transUnitElement3);
					framework.WriteSubstitutionElement(transUnitElement2, null);
				}
				return;
			}
			if (processingPhase == ProcessingPhase.ImportNumberingFormats)
			{
				// When the catalog builds a trans unit from w:val, it is finished at once;
				// otherwise the element is written unchanged. A missing val throws.
				if (orig.MoveToAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"))
				{
					string text = orig.Value;
					tu = NumberingCatalog.CreateNumberingTransUnit(text);
					if (tu != null)
					{
						HandleTransUnitFinished();
						return;
					}
					// Returns the reader from the val attribute to its element before the node is
					// read.
					orig.MoveToElement();
					TransUnitElement item3 = framework.ReadXMLNodeIntoElement();
					framework.WriteSubstitutionElement(item3, null);
					return;
				}
				throw new ApplicationException("Val attribute missing from numbering text.");
			}
			if (processingPhase == ProcessingPhase.ContentLinearization_Linearizing && orig.Name == "w:commentRangeStart")
			{
				orig.MoveToElement();
				// Rebuilds the commentRangeStart with all its attributes, then, if the comment
				// catalog knows its w:id, adds the comment text, its author and w:date, or the
				// current local time when w:date is absent.
				TransUnitElement transUnitElement4 = new TransUnitElement(orig.Name, null, orig.IsEmptyElement, false, false, "");
				while (orig.MoveToNextAttribute())
				{
					TransUnitAttribute addable = new TransUnitAttribute(orig.Name, null, orig.Value);
					transUnitElement4.AddAttribute(addable);
				}
				if (comments.Elements.ContainsKey(transUnitElement4.GetAttributeValue("w:id")))
				{
					TransUnitElement element = comments.Elements[transUnitElement4.GetAttributeValue("w:id")].Element;
					transUnitElement4.AddAttribute(new TransUnitAttribute("comment", null, ImportCommentsHelper.GetComment(element)));
					transUnitElement4.AddAttribute(new TransUnitAttribute("creator", null, element.GetAttributeValue("w:author")));
					transUnitElement4.AddAttribute(new TransUnitAttribute("creationtime", null, element.HasAttribute("w:date") ? element.GetAttributeValue("w:date") : DateTime.Now.ToString()));
				}
				framework.WriteSubstitutionElement(transUnitElement4, null);
				return;
			}
			// DrawingML and Word 2010 shape content goes to drawingMLHelper, which gets the same
			// tu, created here if needed, plus the alt-text import setting.
			if (Enumerable.Contains(DrawingMLNSURIs, framework.TagNamespaceForLastStackEnrty) || framework.TagNamespaceForLastStackEnrty == "http://schemas.microsoft.com/office/word/2010/wordprocessingShape")
			{
				if (tu == null)
				{
					tu = new TransUnit();
				}
				drawingMLHelper.HandleInterestingContent(orig, tu, framework, configuration.ImportAltTexts);
				return;
			}
			// Elements that break a trans unit add nothing here.
			if (IsTransUnitBreakingLocalName(orig.LocalName, true))
			{
				return;
			}
			if (tu == null)
			{
				tu = new TransUnit();
			}
			TransUnitElement transUnitElement5 = framework.ReadXMLNodeIntoElement();
			string xmlValue = transUnitElement5.GetXmlValue();
			int num = -1;
			bool first = true;
			// The first pass always runs; each later search starts one past the previous hit, so
			// two begin markers in the node's XML step the counter twice. The loop ends once
			// IndexOf finds no further marker.
			while (num > 0 || first)
			{
				first = false;
				num = xmlValue.IndexOf("<mmq-skiprange type=\"begin\"/>", num + 1);
				if (num > 0)
				{
					skipRangeHelper.StepSkipRangeCounter(isbegin: true);
				}
			}
			num = -1;
			first = true;
			// Same scan for end markers, stepping the counter with isbegin false.
			while (num > 0 || first)
			{
				first = false;
				num = xmlValue.IndexOf("<mmq-skiprange type=\"end\"/>", num + 1);
				if (num > 0)
				{
					skipRangeHelper.StepSkipRangeCounter(isbegin: false);
				}
			}
			tu.AddObject(transUnitElement5);
		}

		private bool SdtAllowedAsTransUnitpart(OpenXMLStack stack)
		{
			// True when the innermost entry is an sdt whose parent is a p, i.e. a content control
			// inside a paragraph.
			if (stack.LastEntry != null && stack.LastEntry.Tag.TagName == "sdt" && stack.Stack.Length > 1 && stack.Stack[stack.Stack.Length - 2].Tag.TagName == "p")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Depth-first, in document order, collects commentRangeStart, commentRangeEnd and
		/// commentReference elements. It descends only into non-marker elements and ignores
		/// non-element objects.
		/// </summary>
		private List<TransUnitElement> GetCommentsToKeep(List<ITransUnitObject> childs)
		{
			List<TransUnitElement> list = new List<TransUnitElement>();
			foreach (ITransUnitObject child in childs)
			{
				TransUnitElement transUnitElement = child as TransUnitElement;
				if (transUnitElement != null)
				{
					if (transUnitElement.LocalName == "commentRangeStart" || transUnitElement.LocalName == "commentRangeEnd" || transUnitElement.LocalName == "commentReference")
					{
						list.Add(transUnitElement);
					}
					else
					{
						list.AddRange(GetCommentsToKeep(transUnitElement.Childs));
					}
				}
			}
			return list;
		}

		public string Extension => ".docx";

		private bool InPreviewCreation
		{
			get
			{
				// With no preview creator the converter is treated as not creating a preview.
				if (previewCreator != null)
				{
					return previewCreator.InPreviewCreation;
				}
				return false;
			}
		}

		public void SetPreviewCreationFailed(Exception e)
		{
			previewCreationFailed = e;
		}

		public void SetProgressToMax()
		{
			base.ProgressN = base.MaxProgress;
		}

		public void AddMessageToProgressDialog(string text, bool iswarning)
		{
			AddMessageToProgressDlg(text, iswarning);
		}

		public void CreateOpenXPreview(TransUnitLabelMapper tulpm, string previewFolderName)
		{
			previewCreator.CreateOpenXPreview(tulpm, previewFolderName);
		}

		public int CreateTagPreview(ExSegment s, string tuid)
		{
			int result = 0;
			// Tag previews are made only for this import type; for any other it returns 0. The
			// creator gets a copy of NoPreviewItags and whether tabs are imported as segment
			// breaks.
			if (configuration.ImportType == DOCXImportType.RentaZo)
			{
				return previewCreator.CreateTagPreview(s, tuid, new List<string>(NoPreviewItags), configuration.TabHandling == DOCXTagImportType.SegBreak);
			}
			return result;
		}

		public void CreateHTMLFromDocument(string filePath, string previewFolderName)
		{
			base.FileSystem.Directory.CreateDirectory(previewFolderName);
			base.FileSystem.Directory.CreateDirectory(Path.Combine(previewFolderName, workingFileName + "_files"));
			// Images go to a "<workingFileName>_files" subfolder, referenced from the HTML under
			// the same alias; headers come from the first section and footers from the last.
			HtmlSaveOptions options = new HtmlSaveOptions(SaveFormat.Html)
			{
				ImagesFolderAlias = workingFileName + "_files",
				ImageSavingCallback = new ImageSavingCallback(base.FileSystem, Path.Combine(previewFolderName, workingFileName + "_files")),
				ExportHeadersFootersMode = ExportHeadersFootersMode.FirstSectionHeaderLastSectionFooter
			};
			// The save runs under the timeout helper; a false result means it did not finish and
			// is reported as a size-limit failure.
			if (!PreviewCreationTimoutHelper.CreatePreviewWithTimeout(delegate
			{
				WordAsposeSingleThreadSaver.Save(filePath, Path.Combine(previewFolderName, workingFileName + ".html"), options);
			}))
			{
				throw new PreviewCreator.PreviewSizeLimitExceededException();
			}
			if (framework != null)
			{
				framework.RemoveUnnecessaryPrevFiles(previewFolderName);
			}
			string text = Path.Combine(workingDirectory, workingFileName + ".preview");
			base.FileSystem.Directory.CreateDirectory(text);
			// The work list is the main HTML file plus every file in the preview folder's
			// subdirectories whose names start with the working file name, such as the images
			// folder.
			string[] directories = base.FileSystem.Directory.GetDirectories(previewFolderName, workingFileName + "*");
			List<string> list = new List<string>
			{
				Path.Combine(previewFolderName, workingFileName + ".html")
			};
			string[] array = directories;
			foreach (string path in array)
			{
				list.AddRange(base.FileSystem.Directory.GetFiles(path));
			}
			if (configuration.ImportType == DOCXImportType.RentaZo)
			{
				foreach (string item in list)
				{
					// Only files with the .html extension get their inline tags processed.
					if (!(Path.GetExtension(item) != ".html"))
					{
						previewCreator.ProcessInlineTagsInHtml(item);
					}
				}
			}
			// With 4 files the step maximum is 6 and it starts at 2, a third done. ProgressN jumps
			// two thirds of the listener's remaining range, e.g. 30 of 90 becomes 70, and each
			// file gets an equal slice of what is left.
			progressHandler.CurrentStepMaxProgress = list.Count * 3 / 2;
			progressHandler.CurrentStepProgress = list.Count / 2;
			base.ProgressN = base.ProgressListener.CurrentProgress + (base.ProgressListener.MaxProgress - base.ProgressListener.CurrentProgress) * 2 / 3;
			int num = 0;
			if (list.Count > 0)
			{
				num = (MaxProgress - ProgressN) / list.Count;
			}
			foreach (string item2 in list)
			{
				// Swaps the preview folder prefix for the ".preview" folder, so
				// "<preview>/doc.html" maps to "<workingDirectory>/doc.preview/doc.html".
				string fn = text + item2.Replace(previewFolderName, "");
				// HTML files are converted into a sibling with "p" appended to the name, using
				// their detected encoding, and the source is deleted. Other files replace any
				// existing target and are moved, creating the target directory first.
				if (Path.GetExtension(item2) == ".html")
				{
					Encoding encoding = DetectEncoding(item2);
					Convert2Htmlp(item2, fn + "p", encoding, SourceType.Docx, null, ProgressN, ProgressN + num, null);
					base.FileSystem.File.Delete(item2);
				}
				else
				{
					if (base.FileSystem.File.Exists(fn))
					{
						base.FileSystem.File.Delete(fn);
					}
					if (!base.FileSystem.Directory.Exists(Path.GetDirectoryName(fn)))
					{
						base.FileSystem.Directory.CreateDirectory(Path.GetDirectoryName(fn));
					}
					Bridarix.Utils.IOHelper.MoveFileRetry(item2, fn);
				}
				progressHandler.CurrentStepProgress++;
				base.ProgressN = progressHandler.Progress;
			}
			// The temporary preview folder is removed once all files are moved or converted.
			Bridarix.Utils.IOHelper.DeleteDirectoryRetry(previewFolderName, recursive: true);
		}

		public void SaveTransUnitConvertedForm(TransUnit tu, XmlTextWriter xml, long transunitIDCounter)
		{
			// WordprocessingML units and DrawingML units are written by different paths. Both
			// record the unit's namespace under its id; DrawingML units get an empty preview tag
			// list.
			xml.WriteStartElement("trans-unit");
			xml.WriteAttributeString("id", transunitIDCounter.ToString());
			if (!Enumerable.Contains(DrawingMLNSURIs, framework.TagNamespaceForLastStackEnrty))
			{
				SaveWordProcessingMLTransUnitConvertedForm(tu, xml, transunitIDCounter);
				nameSpaceCatalog.AddElement(transunitIDCounter.ToString(), framework.TagNamespaceForLastStackEnrty);
				return;
			}
			drawingMLHelper.SaveTransUnitConvertedForm(tu, xml, transunitIDCounter, "docxdrawingMLHelper");
			previewCreator.PreviewITagCollection.Add(transunitIDCounter.ToString(), new List<TransUnitElement>());
			nameSpaceCatalog.AddElement(transunitIDCounter.ToString(), framework.TagNamespaceForLastStackEnrty);
		}

		/// <summary>
		/// The passes rewrite tu.Objects in place in a fixed order, and each works on the names and
		/// structure left by the earlier ones, so reordering them changes the output.
		/// </summary>
		private void SaveWordProcessingMLTransUnitConvertedForm(TransUnit tu, XmlTextWriter xml, long transunitIDCounter)
		{
			List<string> rawTextLocalNames = new List<string>
			{
				"w:r",
				"w:t",
				"w:delText",
				"w:dir"
			};
			List<string> liftTagsLocalNames = new List<string>
			{
				"w:hyperlink",
				"w:p",
				"mmq-ins",
				"mmq-del",
				"mmq-moveFrom",
				"mmq-moveTo"
			};
			List<string> list2 = new List<string>(1)
			{
				"rPr"
			};
			List<string> elementsToBeRemoved = new List<string>(1)
			{
				"r"
			};
			// Passed to both InsertEndRangeIndicators and RemoveAndLiftTags, these local names get
			// special treatment there.
			List<string> list = new List<string>(3)
			{
				"oMath",
				"ruby",
				"object",
				"drawing"
			};
			Normalize2EmptyTags(tu.Objects);
			NormalizeFontNames(tu.Objects);
			tu.InsertEndRangeIndicators(elementsToBeRemoved, list2, list);
			tu.RemoveAndLiftTags(rawTextLocalNames, liftTagsLocalNames, list);
			ProcessSDTParts(tu.Objects, import: true);
			InsertFormatingInformation(tu.Objects);
			UniteRanges(tu.Objects);
			CatalogizeHiddenAndExcludedContent(tu.Objects);
			ProcessFieldCharInstructionTextParts(tu.Objects, true, null);
			CatalogezeNonimportableContent(tu.Objects);
			AddHelperAttributesToCatalogizedContent(tu.Objects);
			RenameTags(tu.Objects, true);
			ReorderTags(tu.Objects);
			LooseNamespaceIndication(tu.Objects);
			LooseMMQPrefix(tu.Objects);
			ConvertSymbols(tu.Objects);
			DropGoBackBMKs(tu.Objects);
			StructuralizeContent(tu.Objects);
			// Local formatting is dropped only when the option is set and this converter is part
			// of a filter chain.
			if (configuration.IgnoreLocalFormattingInChain && isPartOfChainFilter)
			{
				DropLocalFormatting(tu.Objects);
			}
			// Top-level rpr and struct-rpr tags carrying a transform attribute become open/close
			// tags before being written.
			for (int i = 0; i < tu.Objects.Count; i++)
			{
				if (!(tu.Objects[i] is TransUnitElement))
				{
					continue;
				}
				TransUnitElement transUnitElement = tu.Objects[i] as TransUnitElement;
				if ((transUnitElement.Name == "rpr" || transUnitElement.Name == "struct-rpr") && transUnitElement.HasAttribute("transform"))
				{
					transUnitElement.ChangeType(ExITagType.OpenClose);
				}
			}
			foreach (ITransUnitObject @object in tu.Objects)
			{
				@object.WriteSimpleXmlForm(xml);
			}
			// Closes the trans-unit element that SaveTransUnitConvertedForm opened.
			xml.WriteFullEndElement();
			List<TransUnitElement> list3 = new List<TransUnitElement>();
			// Preview tags are the top-level elements that are neither formatting elements nor
			// struct- elements; rpr is removed from the exclusion list, so rpr tags are kept.
			List<string> list4 = new List<string>(FormattingElements);
			list4.Remove("rpr");
			foreach (ITransUnitObject@object in tu.Objects)
			{
				if (!(@object is TransUnitElement))
				{
					continue;
				}
				TransUnitElement transUnitElement2 = @object as TransUnitElement;
				if (!list4.Contains(transUnitElement2.LocalName) && !transUnitElement2.LocalName.Contains("struct-"))
				{
					list3.Add(transUnitElement2);
				}
			}
			previewCreator.PreviewITagCollection.Add(transunitIDCounter.ToString(), list3);
		}

		/// <summary>
		/// Recursive: listed tag names become open/close tags, and other elements are searched
		/// further. Listed tags that are already empty are skipped; a simple token or a listed tag
		/// with children throws.
		/// </summary>
		private void Normalize2EmptyTags(List<ITransUnitObject> list)
		{
			foreach (ITransUnitObject item in list)
			{
				TransUnitElement transUnitElement = item as TransUnitElement;
				if (transUnitElement == null)
				{
					continue;
				}
				if (tagNames2Normalize2Empty.Contains(transUnitElement.Name))
				{
					if (transUnitElement.IsEmpty)
					{
						continue;
					}
					if (transUnitElement.IsSimpleToken)
					{
						throw new Exception("Simple tokens are not handled in this normalization.");
					}
					if (transUnitElement.Childs.Count > 0)
					{
						throw new Exception("BR tags should have no content.");
					}
					transUnitElement.ChangeType(ExITagType.OpenClose);
				}
				else
				{
					Normalize2EmptyTags(transUnitElement.Childs);
				}
			}
		}

		/// <summary>
		/// The first pass collects ids of top-level bookmarks named _GoBack. The second, running
		/// backwards so indices stay valid, removes every top-level bmk with those ids, both start
		/// and end parts.
		/// </summary>
		private void DropGoBackBMKs(List<ITransUnitObject> list)
		{
			List<string> list2 = new List<string>();
			foreach (ITransUnitObject item in list)
			{
				TransUnitElement transUnitElement = item as TransUnitElement;
				if (transUnitElement != null && transUnitElement.Name == "bmk" && transUnitElement.HasAttribute("name") && transUnitElement.GetAttributeValue("name") == "_GoBack" && transUnitElement.HasAttribute("id"))
				{
					list2.Add(transUnitElement.GetAttributeValue("id"));
				}
			}
			for (int num = list.Count - 1; num >= 0; num--)
			{
				ITransUnitObject item2 = list[num];
				TransUnitElement transUnitElement2 = item2 as TransUnitElement;
				if (transUnitElement2 != null && transUnitElement2.Name == "bmk" && transUnitElement2.HasAttribute("id") && list2.Contains(transUnitElement2.GetAttributeValue("id")))
				{
					list.RemoveAt(num);
				}
			}
		}

		/// <summary>
		/// Import: each top-level sdt becomes an sdtOpen holding its non-content children, then the
		/// sdtContent children, then an empty sdtClose. An sdt without sdtContent is removed.
		/// </summary>
		private void ProcessSDTParts(List<ITransUnitObject> list, bool import)
		{
			if (import)
			{
				for (int i = 0; i < list.Count; i++)
				{
					TransUnitElement transUnitElement = list[i] as TransUnitElement;
					if (transUnitElement == null || !(transUnitElement.LocalName == "sdt"))
					{
						continue;
					}
					TransUnitElement transUnitElement2 = new TransUnitElement("w:sdtOpen", null, false);
					TransUnitElement transUnitElement3 = new TransUnitElement("w:sdtClose", null, isempty: true);
					TransUnitElement transUnitElement4 = null;
					for (int j = 0; j < transUnitElement.Childs.Count; j++)
					{
						TransUnitElement transUnitElement5 = transUnitElement.Childs[j] as TransUnitElement;
						if (transUnitElement5 == null || transUnitElement5.LocalName != "sdtContent")
						{
							transUnitElement2.Childs.Add(transUnitElement.Childs[j]);
						}
						else
						{
							transUnitElement4 = transUnitElement5;
						}
					}
					list.RemoveAt(i);
					if (transUnitElement4 != null)
					{
						// Each insert at i lands before the previous one, so the final order is
						// open, content, close.
						list.Insert(i, transUnitElement3);
						list.InsertRange(i, transUnitElement4.Childs);
						list.Insert(i, transUnitElement2);
					}
				}
				return;
			}
			// Export: each round pairs the open/close markers with the smallest positive gap, e.g.
			// opens at 1 and 4 with closes at 6 and 9 pair 4 with 6 first. The span becomes one
			// w:sdt, and indices are recomputed because the list shifts.
			List<int> list2 = FindIndeces(list, "sdtOpen");
			List<int> list3 = FindIndeces(list, "sdtClose");
			while (list2.Count > 0 && list3.Count > 0)
			{
				int val = int.MaxValue;
				int num = -1;
				int num2 = -1;
				for (int k = 0; k < list2.Count; k++)
				{
					for (int l = 0; l < list3.Count; l++)
					{
						int num3 = list3[l] - list2[k];
						if (num3 > 0 && num3 < val)
						{
							val = num3;
							num = list2[k];
							num2 = list3[l];
						}
					}
				}
				if (num >= 0 && num2 >= 0)
				{
					TransUnitElement transUnitElement6 = new TransUnitElement("w:sdt", null, false);
					transUnitElement6.Childs.AddRange((list[num] as TransUnitElement).Childs);
					TransUnitElement transUnitElement7 = new TransUnitElement("w:sdtContent", null, false);
					transUnitElement7.Childs.AddRange(list.GetRange(num + 1, num2 - num - 1));
					transUnitElement6.Childs.Add(transUnitElement7);
					list.RemoveRange(num, num2 - num + 1);
					list.Insert(num, transUnitElement6);
				}
				else if (num == -1 && num2 == -1)
				{
					string text = FindText(list, Math.Min(list2[0], list3[0]));
					if (string.IsNullOrEmpty(text))
					{
						text = FindText(list, 0);
					}
					throw new Exception(string.Format(RentaZoResourceManager.Instance.GetString("DocxConverter.SdtTagPairingError"), text));
				}
				list2 = FindIndeces(list, "sdtOpen");
				list3 = FindIndeces(list, "sdtClose");
			}
			list2 = FindIndeces(list, "sdtOpen");
			list3 = FindIndeces(list, "sdtClose");
			// Markers left unpaired after the loop also fail the conversion.
			if (list2.Count + list3.Count > 0)
			{
				throw new Exception(string.Format(RentaZoResourceManager.Instance.GetString("DocxConverter.SdtTagPairingError"), FindText(list, 0)));
			}
		}

		/// <summary>
		/// Concatenates text recursively from pos, stopping once past 100 characters and truncating
		/// the result to exactly 100.
		/// </summary>
		private string FindText(List<ITransUnitObject> list, int pos)
		{
			string text = string.Empty;
			for (int i = pos; i < list.Count; i++)
			{
				if (text.Length > 100)
				{
					break;
				}
				ITransUnitObject item = list[i];
				if (item is TransUnitElement)
				{
					text += FindText((item as TransUnitElement).Childs, 0);
				}
				else if (item is TransUnitText)
				{
					text += item.GetMergedSimpleText();
				}
			}
			if (text.Length > 100)
			{
				text = text.Substring(0, 100);
			}
			return text;
		}

		/// <summary>
		/// Positions of top-level elements with this local name; nested ones are not searched.
		/// </summary>
		private List<int> FindIndeces(List<ITransUnitObject> list, string locName)
		{
			List<int> list2 = new List<int>();
			for (int i = 0; i < list.Count; i++)
			{
				TransUnitElement transUnitElement = list[i] as TransUnitElement;
				if (transUnitElement != null && transUnitElement.LocalName == locName)
				{
					list2.Add(i);
				}
			}
			return list2;
		}

		/// <summary>
		/// Gives every top-level w:r lacking a w:rPr an empty one as its first child; nested runs
		/// are left untouched.
		/// </summary>
		private void AddEmptyRprWhereMissing(List<ITransUnitObject> list)
		{
			foreach (ITransUnitObject item in list)
			{
				TransUnitElement transUnitElement = item as TransUnitElement;
				if (transUnitElement != null && transUnitElement.Name == "w:r" && !transUnitElement.HasChild("w:rPr"))
				{
					transUnitElement.Childs.Insert(0, new TransUnitElement("w:rPr", null, false));
				}
			}
		}
	}
}
