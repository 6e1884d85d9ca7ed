/*
 * Builds an HTML preview file for each file element from CDATA gathered inside the in-context
 * preview skeleton, and records inline tag preview info under sequential keys. NewFileTagStarted
 * flushes what remains of the previous file's buffer and advances the file number.
 * OpenInCtxPreviewSkelEncountered resets the buffer, HandleInCtxPreviewSkel appends to it, and
 * CloseInCtxPreviewSkelEncountered names the file and writes up to the first group placeholder
 * span. From then on, WritePreviewFileUntilFirstReplaceableSpan consumes the buffer one
 * placeholder at a time, and WriteReplaceableSpan writes a label span only for the pending group.
 * Any exception clears previewCreationSucceeded, which stops all later writes and is reported by
 * SetPreviewStatusOnImportResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.MXLIFF
{
	/// <summary>
	/// Creates the preview html file
	/// </summary>
	public class PreviewCreator
	{
		/// <summary>
		/// Next dictionary key and tag index; the constructor's "j" entry takes 0, so later tags
		/// start at 1.
		/// </summary>
		private int iTagCount = 0;
		private readonly string previewStorageDir;
		
		/// <summary>
		/// Keys are iTagCount as text, unique within one instance because the counter only grows.
		/// </summary>
		internal readonly Dictionary<string, ExITagPreviewInfo> ITagPreviewInfos = new Dictionary<string, ExITagPreviewInfo>();
		internal string cdataForPreview;
		private string previewFileName;
		/// <summary>
		/// Only CloseInCtxPreviewSkelEncountered sets this true; once false, every write method
		/// returns early.
		/// </summary>
		private bool previewCreationSucceeded;
		private bool inInCtxPreviewSkel;
		private bool foundPreviewSkeleton;
		/// <summary>
		/// -1 means no file tag seen yet; the first NewFileTagStarted makes it 0, so the first
		/// preview is doc0.htmlp.
		/// </summary>
		private int fileNumber;
		/// <summary>
		/// Group id of the placeholder span most recently consumed, or -1 when none is pending.
		/// </summary>
		private int mtGroupNumber;
        private bool theMxliffComesFromBilingualFile;

        private IFileSystem fileSystem = DocConverterFileSystem.Default;

		public PreviewCreator(string previewStorageDir)
		{
			this.previewStorageDir = previewStorageDir;
            cdataForPreview = String.Empty;
            previewFileName = String.Empty;
			previewCreationSucceeded = false;
			inInCtxPreviewSkel = false;
			fileNumber = -1;
			mtGroupNumber = -1;
			// Registered at key "0".
			AddInlineTagPreviewInfo("j",
				"",
				new ExAttr[] { },
				SectionTag.Types.Empty); // j tag that makes newlines visible in preview
		}

		public void SaveInlineTagPreviewInfos()
		{
			ITagPreviewInformationCreator creator = new ITagPreviewInformationCreator(ITagPreviewInfos);
			creator.SaveITagTransformationTable(this.previewStorageDir);
		}

		private void AddInlineTagPreviewInfo(string name, string HTMLValue, ExAttr[] attr, SectionTag.Types type)
		{
			// The key and the tag index set in CreateExITagPreviewInfo both use iTagCount before
			// the increment, so they match.
			ITagPreviewInfos.Add(iTagCount.ToString(), CreateExITagPreviewInfo(name, HTMLValue, attr, type));
			iTagCount++;
		}

		private ExITagPreviewInfo CreateExITagPreviewInfo(string name, string HTMLValue, ExAttr[] attr, SectionTag.Types type)
		{
		    var itag = new ExITag(InlineTagHelper.ConvertTagType(type), iTagCount)
		    {
		        Name = name, Attributes = attr
		    };
			ExITagPreviewInfo previewInfo = new ExITagPreviewInfo(itag, false, iTagCount);
			previewInfo.HTMLValue = HTMLValue;
			
			return previewInfo;
		}

		public void WriteReplaceableSpan(int labelNumber, int groupId)
		{
			// Writes only while the preview is active, for the pending group, and after a file
			// name exists.
			if (!previewCreationSucceeded) return;
			if (mtGroupNumber != groupId) return;
			if (String.IsNullOrEmpty(previewFileName)) return;
            try
            {
                using (StreamWriter sw = new StreamWriter(fileSystem.FileStream.New(previewFileName, FileMode.Append, FileAccess.Write), Encoding.UTF8))
                {
                    // The written label is one less than labelNumber; for example, 5 gives
                    // data-labIdx="4" and the text LAB4.
                    int writeLabel = labelNumber - 1;
                    sw.Write("<span data-labIdx=\"" + writeLabel + "\" class=\"m-tgroup\">LAB" + writeLabel + "</span>");
                }
            }

            catch (Exception)
            {
                previewCreationSucceeded = false;
            }
        }

		public void WritePreviewFileUntilFirstReplaceableSpan(int groupId, bool isAppendMode = true)
		{
			if (!previewCreationSucceeded) return;
			if (String.IsNullOrEmpty(previewFileName)) return;
			// Groups before the pending one are ignored; with mtGroupNumber at -1, any groupId of
			// -1 or more proceeds.
			if (groupId < mtGroupNumber) return;

			try
			{
				string startingSpanToCheck = @"<span id=""m-tgroup_";
				int index = cdataForPreview.IndexOf(startingSpanToCheck);
				// Append mode is false only when called from CloseInCtxPreviewSkelEncountered,
				// which creates or truncates the file.
				using (StreamWriter sw = new StreamWriter(fileSystem.FileStream.New(previewFileName, isAppendMode ? FileMode.Append : FileMode.Create, FileAccess.Write), Encoding.UTF8))
				{
					if (index >= 0)
					{
						sw.Write(cdataForPreview.Substring(0, index));
					}
					else
					{
						sw.Write(cdataForPreview);
					}
				}
				// With no placeholder left, the whole buffer has been written, so it is cleared
				// and no group is pending.
				if (index == -1)
				{
					cdataForPreview = "";
					mtGroupNumber = -1;
					return;
				}
				
				cdataForPreview = cdataForPreview.Substring(index);
				string endingSpanToCheck = "</span>";
				int endingIndex = cdataForPreview.IndexOf(endingSpanToCheck);
				string theRestOfTheStartingSpan = cdataForPreview.Substring(startingSpanToCheck.Length);
				// The id text after "m-tgroup_" up to the next double quote; for example,
				// id="m-tgroup_12" gives "12".
				string textInside = cdataForPreview.Substring(startingSpanToCheck.Length).Substring(0, theRestOfTheStartingSpan.IndexOf(@""""));
				// For an id ending in _src, the span prefix is written through, cut from the
				// buffer, and the search resumes by recursion while mtGroupNumber stays unchanged.
				if (textInside.EndsWith("_src"))  // bilingual mxliff
				{
					theMxliffComesFromBilingualFile = true;
					using (StreamWriter sw = new StreamWriter(fileSystem.FileStream.New(previewFileName, FileMode.Append, FileAccess.Write), Encoding.UTF8))
					{
						sw.Write(cdataForPreview.Substring(0, startingSpanToCheck.Length));
						cdataForPreview = cdataForPreview.Substring(startingSpanToCheck.Length);
					}
					WritePreviewFileUntilFirstReplaceableSpan(groupId);
					return;
				}
				// Non-numeric ids make int.Parse throw, which the catch turns into a failed
				// preview.
				mtGroupNumber = int.Parse(textInside);
				// Drops the placeholder up to and including its first "</span>", so its content is
				// never written; WriteReplaceableSpan writes the replacement.
				cdataForPreview = cdataForPreview.Substring(endingIndex + endingSpanToCheck.Length);
			}
			catch (Exception) { previewCreationSucceeded = false; }
		}

		public void AddMarkTagPreviewInfo(int markNumber, string value, string markMetadataValue, string HTMLValue, SectionTag.Types type)
		{
			// Open and empty marks carry three attributes (mid, marknr, val), while close marks
			// carry only mid and marknr.
			ExAttr[] markExAttr = new ExAttr[3];
			if(type == SectionTag.Types.Close) markExAttr = new ExAttr[2];
			markExAttr[0] = new ExAttr(new RentaZo.Common.RentaZoXmlAttr(){Name = "mid", Value = value});
			markExAttr[0].TextHolderSegment = -1;
			markExAttr[1] = new ExAttr(new RentaZo.Common.RentaZoXmlAttr(){Name = "marknr", Value = markNumber.ToString()});
			markExAttr[1].TextHolderSegment = -1;
			if(type != SectionTag.Types.Close) {
				markExAttr[2] = new ExAttr(new RentaZo.Common.RentaZoXmlAttr(){Name = "val", Value = markMetadataValue});
				markExAttr[2].TextHolderSegment = -1;
			}
			AddInlineTagPreviewInfo("mark", HTMLValue, markExAttr, type);
		}

		public void AddNewlineOrTabInlineTagPreviewInfo(SectionTag sectionTag)
		{
			List<ExAttr> tagsExAttributes = new List<ExAttr>();
			foreach (var tagAttr in sectionTag.Attributes)
			{
				ExAttr extAttr = new ExAttr();
				extAttr.TextHolderSegment = -1;
				extAttr.Name = tagAttr.Name;
				extAttr.Value = tagAttr.Value;
				tagsExAttributes.Add(extAttr);
			}
			string newlineOrTab;
			// Only the first attribute is tested, so the tag needs at least one; a tab value
			// becomes &emsp; and any other value becomes <br/>.
			if (tagsExAttributes[0].Value == "\t")
			{
				newlineOrTab = "&emsp;";
			}
			else
			{
				newlineOrTab = "<br/>";
			}
			AddInlineTagPreviewInfo("mq:ch", newlineOrTab, tagsExAttributes.ToArray(), sectionTag.TagType);
		}

		public void WriteTheRestOfTheCdataInThePreviewFile()
		{
			// Unlike the other writers, this has no catch, so I/O errors reach the caller.
			if (previewFileName != "" && previewCreationSucceeded)
			{
				using (StreamWriter sw = new StreamWriter(fileSystem.FileStream.New(previewFileName, FileMode.Append, FileAccess.Write), Encoding.UTF8))
				{
					sw.Write(cdataForPreview);
				}
			}
		}

		public void HandleInCtxPreviewSkel(string cdata)
		{
			// CDATA outside the preview skeleton is ignored.
			if (!inInCtxPreviewSkel) return;
			cdataForPreview += cdata;
		}

		public void NewFileTagStarted()
		{
			// On the first file tag there is nothing to flush; later ones write the previous
			// file's remaining buffer before the number advances.
			if (fileNumber > -1)
			{
				WriteTheRestOfTheCdataInThePreviewFile();
			}
			fileNumber++;
		}

		public void OpenInCtxPreviewSkelEncountered()
		{
			inInCtxPreviewSkel = true;
			cdataForPreview = "";
			mtGroupNumber = -1;
			// Stays true once set, so the result reports Succeeded or Failed rather than
			// NotSupported.
			foundPreviewSkeleton = true;
		}

		public void CloseInCtxPreviewSkelEncountered()
		{
			inInCtxPreviewSkel = false;
			// For example, fileNumber 2 gives doc2.htmlp in previewStorageDir.
			previewFileName = Path.Combine(previewStorageDir, "doc" + fileNumber + ".htmlp");
			try{
				previewCreationSucceeded = true;
				// Passing -1 passes the group check because opening the skeleton reset
				// mtGroupNumber to -1.
				WritePreviewFileUntilFirstReplaceableSpan(-1, false);
			}	catch(Exception){ previewCreationSucceeded = false; }
		}

		public void SetPreviewStatusOnImportResult(ParagraphBasedImportResult result)
		{
			if (foundPreviewSkeleton)
			{
				result.PreviewSucceeded = previewCreationSucceeded ? PreviewState.Succeeded : PreviewState.Failed;
			}
			else
			{
				result.PreviewSucceeded = PreviewState.NotSupported;
			}
		}

		public void ShowBilingualNotSupportedWarning(IProgressContext progressListener)
		{
			// Set when a placeholder id ending in _src was found.
			if (theMxliffComesFromBilingualFile)
			{
				progressListener.LogWarning(RentaZoResourceManager.Instance.GetString("DocConverters.MXLIFF.MultilingualPreviewFound"));
			}
		}
	}
}
