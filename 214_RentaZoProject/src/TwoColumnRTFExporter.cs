/*
 * Writes a list of translation documents into one RTF file laid out as a table, one row per
 * exported segment, with columns for row ID, source, target, an optional second target, and
 * optional comment and status columns. Execute drives the run: it first collects every
 * change-tracking author into docAuthors, then writes two embedded header fragments around that
 * author table, then for each document a section header followed by content rows. Each row is
 * built as parallel per-column lists and turned into RTF by writeRow. Segment text goes through
 * the shared TwoColumnRTFSegmentWriter, which is handed docAuthors, so the author table must be
 * built first. A failure part way deletes the partial file before rethrowing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MSWord;
using RentaZo.Translation;
using Bridarix.Utils;
using RentaZo.Common;
using System.Text;
using RentaZo.Common.Activation;
using System.Linq;
using System.Reflection;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
	public class TwoColumnRTFExporter : TwoColumnRTFWriterBase
	{
		#region Private fields

		/// <summary>
		/// Documents to export, in output order; the first entry gets the caution caption and the
		/// single column heading row.
		/// </summary>
		protected IList<ReadOnlyDocumentCore> documents = null;
		protected IProgressContext progress = null;
		/// <summary>
		/// May be null; writeSectionHeader then fills it from the activation handler on first use.
		/// </summary>
		protected RentaZoVersion currentVersion = null;

        protected string targetFilePath = null;

        /// <summary>
        /// Maps each change-tracking author to a number from 1 up. It is built by
        /// getAuthorTableAsString and passed to every segment format call, so it must exist before
        /// any content row is written.
        /// </summary>
        private Dictionary<string, int> docAuthors;
		private TwoColumnRTFSegmentWriter segmentWriter = null;
		#endregion

        /// <summary>
        /// Only docInfo, options and targetFilePath are null-checked, and only after the base
        /// constructor has already received options. progressForm and sourceLangCode must be usable
        /// before Execute, and a null currentVersion is looked up later.
        /// </summary>
        public TwoColumnRTFExporter(IProgressContext progressForm, string sourceLangCode, IList<ReadOnlyDocumentCore> docInfo, TwoColumnRTFExportOptions options, string targetFilePath, RentaZoVersion currentVersion): base(sourceLangCode, options)
		{
			if (docInfo == null || options == null || targetFilePath == null)
			{
				throw new ArgumentNullException();
			}
			this.progress = progressForm;
			this.currentVersion = currentVersion;

			this.documents = docInfo;
            this.targetFilePath = targetFilePath;
			// One segment writer, reused for all rows of all documents.
			segmentWriter = new TwoColumnRTFSegmentWriter(sourceLangCode, options);
		}

		#region RTF export
		/// <summary>
		/// Writes the whole file in one pass. The author table is computed before the file is
		/// opened because it goes into the header, ahead of any row.
		/// </summary>
		public void Execute()
		{
            try
            {
                // ensure subdirs exist
                Directory.CreateDirectory(Path.GetDirectoryName(targetFilePath));
                // Must run before any content row, since it also fills docAuthors for the segment
                // writer.
                string authorTable = getAuthorTableAsString(documents);

                // false overwrites any existing file at that path.
                using (StreamWriter writer = new StreamWriter(targetFilePath, false))
                {
                    // write header
                    using (StreamReader headerReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.ImportExport.TwoColumnRtf.TwoColumnRTFHeaderOne.rtffragment")))
                    {
                        // The header comes as two embedded fragments so the revision table can be
                        // written between them.
                        writer.Write(headerReader.ReadToEnd());
                    }

                    writer.WriteLine(authorTable);

                    using (var headerReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.ImportExport.TwoColumnRtf.TwoColumnRTFHeaderTwo.rtffragment")))
                    {
                        writer.Write(headerReader.ReadToEnd());
                    }

                    // write contents
                    progress.MaxProgress = this.documents.Select(d => d.SegmentStatistics.SegmentsAll).Sum();
                    foreach (ReadOnlyDocumentCore doc in this.documents)
                    {
	                    // IndexOf finds the first occurrence, so only the first document, or a
	                    // later repeat of that same object, gets the caption and column headings.
	                    writeSectionHeader(writer, doc.DocumentInfo, this.documents.IndexOf(doc) == 0);
	                    
	                    for (int segmentIndex = 0; segmentIndex < doc.Length; segmentIndex++)
	                    {
		                    // Locked segments are dropped unless ExportLockedSegments is set.
		                    // segmentIndex still counts them, so displayed row numbers stay equal
		                    // to document positions.
		                    if (this.options.ExportLockedSegments || !doc[segmentIndex].Decoration.Locked)
		                    {
			                    this.writeContentRow(writer, doc.DocumentInfo, segmentIndex, doc[segmentIndex]);
		                    }

		                    progress.CurrentProgress++;
	                    }
                    }

                    // Closes the top-level group that every RTF document is wrapped in.
                    writer.WriteLine("}");
                }
            }
            catch
            {
                // Any failure, including one in the header or author table, removes the partly
                // written file before the original exception is rethrown.
                if (System.IO.File.Exists(this.targetFilePath))
                {
                    IOHelper.DeleteFileRetry(this.targetFilePath);
                }

                throw;
            }
		}

		/// <summary>
		/// Writes a full-width, centred, shaded banner cell with the document name and a marker
		/// line. For the first document it also adds the caution caption and then one column
		/// heading row, which follows the same column order and options as writeContentRow.
		/// </summary>
		private void writeSectionHeader(StreamWriter writer, DocumentInfo documentInfo, bool firstDocument)
		{
			if (this.currentVersion == null)
				this.currentVersion = ActivationHandler.GetMainProductVersion();
			string ruler = @"\b ";
			// The V prefix is added only when some part does not fit the compact marker below, so
			// the exact version is still present.
			if (currentVersion.Major >= 10 || currentVersion.Minor >= 10 || currentVersion.Build >= 100)
			{
				ruler += String.Format("V{0}.{1}.{2} ", currentVersion.Major, currentVersion.Minor, currentVersion.Build);
			}
			// The marker is MQ, then major and minor capped at 9, build capped at 99 as two
			// digits, the target column count, a comment flag and the BirthId. For example, 8.4.5
			// with one target column and comments gives MQ840511 and the id, while 11.2.5 is
			// written as V11.2.5 followed by MQ9205 and the two flags.
			ruler += String.Format("MQ{0}{1}{2}{3}{4} {5}",
				(currentVersion.Major >= 10 ? 9 : currentVersion.Major),
				(currentVersion.Minor >= 10 ? 9 : currentVersion.Minor),
				(currentVersion.Build >= 100 ? 99 : currentVersion.Build).ToString("00"),
				(options.ExportTwoTargetColumn ? 2 : 1),
				((options.ExportComment) != false ? 1 : 0),
				documentInfo.StaticInfo.BirthId);

			// Text is escaped for direct RTF output with the target language code, here and for
			// every heading below.
			string docName = this.setStringForDirectRTFStream(documentInfo.Name, documentInfo.TargetLangCode);
			string xlifHeaderCaption = this.setStringForDirectRTFStream(RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.CautionText"), documentInfo.TargetLangCode);
			// Passing no language codes makes writeRow mark the cell \noproof.
			writeRow(writer, new int[] { rtfSizeTableFullWidth }, new RTFColors[] { RTFColors.ReadonlyCellBg },
				new string[] { (firstDocument) ? String.Format(@"\b {0}\par {1}\par {2}", docName, xlifHeaderCaption, ruler) : String.Format(@"\b {0}\par {1}", docName, ruler) },
				true, null, new bool[] {false} );
			if (firstDocument)
			{
				var columnSizes = new List<int>();
				var columnBgColors = new List<RTFColors>();
				var rowRtfContents = new List<string>();
				var rightToLeftFlags = new List<bool>();

				// Heading cells are added in the same order, with the same widths and shading, as
				// the content cells, so each heading sits over its column.
				columnSizes.Add(columnWidthSegmmentId);
				columnBgColors.Add(RTFColors.ReadonlyCellBg);
				rightToLeftFlags.Add(false);
				rowRtfContents.Add(String.Format(@"\b {0}", RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.ColumnSegmentID")));

				columnSizes.Add(columnWidthText);
				columnBgColors.Add(RTFColors.ReadonlyCellBg);
				rightToLeftFlags.Add(LanguageData.IsRTL(this.sourceLangCode));
				rowRtfContents.Add(String.Format(@"\b {0}", this.setStringForDirectRTFStream(new Language(this.sourceLangCode).DisplayName, documentInfo.TargetLangCode)));

				columnSizes.Add(columnWidthText);
				columnBgColors.Add(RTFColors.ReadonlyCellBg);
				rightToLeftFlags.Add(LanguageData.IsRTL(documentInfo.TargetLangCode));
				rowRtfContents.Add(String.Format(@"\b {0}", this.setStringForDirectRTFStream(new Language(documentInfo.TargetLangCode).DisplayName, documentInfo.TargetLangCode)));

				if (options.ExportTwoTargetColumn)
				{
					columnSizes.Add(columnWidthText);
					columnBgColors.Add(RTFColors.ReadonlyCellBg);
					rightToLeftFlags.Add(LanguageData.IsRTL(documentInfo.TargetLangCode));
					// The second target column repeats the target language name as its heading.
					rowRtfContents.Add(String.Format(@"\b {0}", this.setStringForDirectRTFStream(new Language(documentInfo.TargetLangCode).DisplayName, documentInfo.TargetLangCode)));
				}

				if (options.ExportComment)
				{
					columnSizes.Add(columnWidthComment);
					// The comment heading is unshaded, like the comment cells.
					columnBgColors.Add(RTFColors.None);
					rightToLeftFlags.Add(false);
					rowRtfContents.Add(String.Format(@"\b {0}", 
						this.setStringForDirectRTFStream(RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.ColumnComment"), documentInfo.TargetLangCode)));
				}

				if (options.ExportSegStatus)
				{
					columnSizes.Add(columnWidthStatus);
					columnBgColors.Add(RTFColors.ReadonlyCellBg);
					rightToLeftFlags.Add(false);
					rowRtfContents.Add(String.Format(@"\b {0}",
						this.setStringForDirectRTFStream(RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.ColumnStatus"), documentInfo.TargetLangCode)));
				}

				writeRow(writer, columnSizes, columnBgColors, rowRtfContents, false, null, rightToLeftFlags);
			}
		}

		/// <summary>
		/// Builds one table row from parallel per-column lists and hands them to writeRow. Optional
		/// columns are added in the fixed order second target, comment, status, and all lists grow
		/// together, so index i always means the same column.
		/// </summary>
		private void writeContentRow(StreamWriter writer, DocumentInfo documentInfo, int segmentIndex, TranslationRow row)
		{
			Segment source = row.Source;
			Segment target = row.Target;
			RowDecoration decoration = row.Decoration;

			var columnSizes = new List<int>();
			var columnBgColors = new List<RTFColors>();
			var rowRtfContents = new List<string>();
			var rightToLeftFlags = new List<bool>();
			// Only target columns get a language id; null makes writeRow mark the cell \noproof.
			var columnLanguades = new List<int?>();


			columnSizes.Add(columnWidthSegmmentId);
			columnBgColors.Add(RTFColors.ReadonlyCellBg);
			rightToLeftFlags.Add(false);
			// Shows the 1-based position in small type and the RowID in tiny type, so segment 0
			// shows as 1.
			rowRtfContents.Add(String.Format(@"\fs16 {0} \line\fs2 {1}", (segmentIndex + 1), row.RowID.ToString()));
			columnLanguades.Add(null);

			columnSizes.Add(columnWidthText);
			columnBgColors.Add(RTFColors.ReadonlyCellBg);
			rightToLeftFlags.Add(LanguageData.IsRTL(this.sourceLangCode));
			// Source is formatted with itself as the reference segment and the flag true; the
			// target call below passes the source as reference and false.
			rowRtfContents.Add(segmentWriter.FormatSegmentAsRTF(source, source, documentInfo.TargetLangCode, true, this.docAuthors));
			columnLanguades.Add(null);
			

			// Target
			
			columnSizes.Add(columnWidthText);
			// With two target columns the first target is shaded read-only and the second is left
			// open. Otherwise the single target is unshaded unless the segment is locked.
			columnBgColors.Add((options.ExportTwoTargetColumn || decoration.Locked)? RTFColors.ReadonlyCellBg : RTFColors.None);
			rightToLeftFlags.Add(LanguageData.IsRTL(documentInfo.TargetLangCode));
			var formatedText = segmentWriter.FormatSegmentAsRTF(target, source, documentInfo.TargetLangCode, false, this.docAuthors);
			rowRtfContents.Add(formatedText);
			// Turns the 3-letter target code into a locale, then into the numeric Word language id
			// used by \lang.
			columnLanguades.Add(LanguageInfo.ToMSLangId(LanguageData.GetLocaleCodeFromIsoCode3Letter(documentInfo.TargetLangCode)));

			if (options.ExportTwoTargetColumn)
			{
				columnSizes.Add(columnWidthText);
				columnBgColors.Add(decoration.Locked? RTFColors.ReadonlyCellBg : RTFColors.None);
				rightToLeftFlags.Add(LanguageData.IsRTL(documentInfo.TargetLangCode));
				// SecondTargetColumnEmpty leaves the second column blank instead of repeating the
				// formatted target.
				if (this.options.SecondTargetColumnEmpty)
				{
					rowRtfContents.Add("");
				}
				else
				{
					rowRtfContents.Add(formatedText);
				}
				columnLanguades.Add(LanguageInfo.ToMSLangId(LanguageData.GetLocaleCodeFromIsoCode3Letter(documentInfo.TargetLangCode)));
			}

			if (options.ExportComment)
			{
				columnSizes.Add(columnWidthComment);
				columnBgColors.Add(RTFColors.None);
				rightToLeftFlags.Add(false);
				// Deleted comments are left out; with none left the cell is empty.
				rowRtfContents.Add(this.formatNoteAsRtf(row.Decoration.Comments.Where(c => !c.IsDeleted)));
				columnLanguades.Add(null);
			}

			if (options.ExportSegStatus)
			{
				// A state not matched below keeps no background and an empty label.
				RTFColors cellBgColor = RTFColors.None;
				string statusText = "";
				// translation status
				if (decoration.TranslationState == TranslationStates.NotStarted)
				{
					cellBgColor = RTFColors.StatusNonStarted;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusNotStarted");
				}
				else if (decoration.TranslationState == TranslationStates.PartiallyEdited)
				{
					cellBgColor = RTFColors.StatusEdited;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusEdited");
				}
				else if (decoration.TranslationState == TranslationStates.PreTranslated)
				{
					cellBgColor = RTFColors.StatusPreTrans;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusPreTranslated");
				}
				else if (decoration.TranslationState == TranslationStates.AssembledFromFragments)
				{
					cellBgColor = RTFColors.StatusFragment;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusAssembledFragments");
				}
				else if (decoration.TranslationState == TranslationStates.ManuallyConfirmed)
				{
					cellBgColor = RTFColors.StatusTranslatorConfirmed;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusConfirmed");
				}
				else if (decoration.TranslationState == TranslationStates.Proofread)
				{
					cellBgColor = RTFColors.StatusReviewer2Confirmed;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusProofread");
				}
				else if (decoration.TranslationState == TranslationStates.Rejected)
				{
					cellBgColor = RTFColors.StatusRejected;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusRejected");
				}
				else if (decoration.TranslationState == TranslationStates.MachineTranslated)
				{
					cellBgColor = RTFColors.StatusMachineTranslated;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusMachineTranslated");
				}
				else if (decoration.TranslationState == TranslationStates.Reviewer1Confirmed)
				{
					cellBgColor = RTFColors.StatusReviewer1Confirmed;
					statusText = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentStatusReviewer1Confirmed");
				}

				// match rate + locked
				if (decoration.MatchRate == 102)
				{
					// Match rate 102 gets the XTranslated label in place of a percentage.
					statusText = String.Format("{0} ({1})", statusText, RentaZoResourceManager.Instance.GetTrickyString("TranslationStatusCtrl.XTranslated"));
				}
				else if (decoration.MatchRate > 0)
				{
					// Other positive rates append a percent, so 95 gives "<label> (95%)"; 0 or
					// less adds nothing.
					statusText = String.Format("{0} ({1}%)", statusText, decoration.MatchRate);
				}

				// Escaping happens before the \fs16 prefix, so the control word is not escaped.
				// The locked note is escaped separately and appended after it.
				statusText = String.Format(@"\fs16 {0}", this.setStringForDirectRTFStream(statusText, documentInfo.TargetLangCode));
				if (decoration.Locked)
				{
					statusText = String.Format(@"{0} \line[{1}]", statusText, this.setStringForDirectRTFStream(RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.RTF.SegmentLocked"), documentInfo.TargetLangCode));
				}

				columnSizes.Add(columnWidthStatus);
				columnBgColors.Add(cellBgColor);
				rightToLeftFlags.Add(false);
				rowRtfContents.Add(statusText);
				columnLanguades.Add(null);
			}
			// Unlike the header rows, content rows pass per-column language ids.
			writeRow(writer, columnSizes, columnBgColors, rowRtfContents, false, columnLanguades, rightToLeftFlags);
		}
		
		/// <summary>
		/// Formats the authors in the documents, to get a RTF author table with indices, that RTF changebars later will use.
		/// Any missing author names will be added at the end.
		/// </summary>
		private string getAuthorTableAsString(IList<ReadOnlyDocumentCore> exportedDocuments)
		{
			// Numbers authors from 1 in order of first appearance, scanning each row's source
			// insertions, source deletions, target insertions and then target deletions. Repeats
			// are skipped, and locked rows count even when they are not exported. Resetting the
			// dictionary here means each call rebuilds the mapping.
			this.docAuthors = new Dictionary<string, int>();

			int i = 1;
			// get authors
			foreach (ReadOnlyDocumentCore doc in exportedDocuments)
			{
				for (int rowIndex = 0; rowIndex < doc.Length; rowIndex++)
				{
					Segment sourceSegment = doc[rowIndex].Source;
					Segment targetSegment = doc[rowIndex].Target;

					for (int j = 0; j < sourceSegment.Insertions.Length; j++)
					{
						if (!this.docAuthors.ContainsKey(sourceSegment.Insertions[j].Author))
							this.docAuthors.Add(sourceSegment.Insertions[j].Author, i++);
					}
					for (int j = 0; j < sourceSegment.Deletions.Length; j++)
					{
						if (!this.docAuthors.ContainsKey(sourceSegment.Deletions[j].Author))
							this.docAuthors.Add(sourceSegment.Deletions[j].Author, i++);
					}
					for (int j = 0; j < targetSegment.Insertions.Length; j++)
					{
						if (!this.docAuthors.ContainsKey(targetSegment.Insertions[j].Author))
							this.docAuthors.Add(targetSegment.Insertions[j].Author, i++);
					}
					for (int j = 0; j < targetSegment.Deletions.Length; j++)
					{
						if (!this.docAuthors.ContainsKey(targetSegment.Deletions[j].Author))
							this.docAuthors.Add(targetSegment.Deletions[j].Author, i++);
					}
				}
			}
			// Unknown takes index 0, so an author numbered n sits at position n when the
			// dictionary enumerates entries in the order they were added; authors A then B give
			// {Unknown;}{A;}{B;}.
			StringBuilder str = new StringBuilder(@"{\*\revtbl {Unknown;}");
			foreach (KeyValuePair<string, int> pair in this.docAuthors)
			{
				// Author names are escaped with English as the language, whatever the document
				// languages are.
				str.Append("{" + this.setStringForDirectRTFStream(pair.Key, "eng") + ";}");
			}
			str.Append("}");
			return str.ToString();
		}

		/// <summary>
		/// Converts each comment's text to RTF character by character and joins comments with \par;
		/// an empty sequence gives an empty string.
		/// </summary>
		private string formatNoteAsRtf(IEnumerable<Comment> comments)
		{
			List<string> result = new List<string>();
			// One detector for the default code page serves all comments.
			CodePageDetector codePageDetector = CodePageDetector.GetDetector(defaultCodepage);
			foreach (Comment comment in comments)
			{
				BridarixStringBuilder sb = new BridarixStringBuilder();
				string text = comment.Text;
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					int unicode = RTFDocumentHelper.GetUnicodeValueOfChar(c);
					// CR becomes a line break and LF is dropped, so CRLF gives one break and a
					// lone LF gives none.
					if (c == '\r')
					{
						sb.Append(@"\line ");
					}
					else if (c == '\n')
					{
						// do not append CR-LF
						continue;
					}
					else
					{
						// From U+4E00, the start of CJK Unified Ideographs, upward, characters the
						// default code page cannot hold are written as a Unicode escape inside a
						// group switched to font 97. All other characters go through the code-page
						// path.
						if (unicode >= 0x4E00)
						{
							if (codePageDetector.isThisCharPartOfTheEncoding(c))
							{
								sb.Append(RTFDocumentHelper.SetCharacter(c, defaultCodepage, (char)0));
							}
							else
							{
								int arialUnicodeMsFontIdentifier = 97; // RTF font identifier number of Arial Unicode MS OR rentaZo_MagicRTF
								sb.Append(@"{\f" + arialUnicodeMsFontIdentifier + RTFDocumentHelper.GetCharacterValueUnicode(unicode, (char)0) + "}");	
							}
						}
						else
						{
							sb.Append(RTFDocumentHelper.SetCharacter(c, defaultCodepage, (char)0));
						}
					}
				}
				result.Add(sb.ToString());
			}
			

			// Comments are separated by paragraph breaks.
			return string.Join(@"\par ", result.ToArray());
		}

		/// <summary>
		/// Writes one RTF table row: a row header with the full table width, one cell definition
		/// per column, the alignment once, then each cell's content and the row end.
		/// </summary>
		private void writeRow(StreamWriter writer, IList<int> columnSizes, IList<RTFColors> columnBgColors, IList<string> rowRtfContents, bool alignCenter, IList<int?> columnLangCodes, IList<bool> rightToLeft)
		{
			// check
			if (columnSizes.Count != columnBgColors.Count )
			{
				throw new System.ArgumentException();
			}
			// Only sizes, colours and contents are compared. columnLangCodes, when not null, and
			// rightToLeft must have at least as many entries, or the indexing below fails.
			if (columnBgColors.Count != rowRtfContents.Count)
			{
				throw new System.ArgumentException();
			}

			// table + row header
			writer.WriteLine(String.Format(rtfTableRowHeader, rtfSizeTableFullWidth));
			int tempCellWidth = 0;
			for (int i = 0; i < columnSizes.Count ; i++)
			{
				// template has only the x value in cell border bounds-tags, so we can count these part now
				tempCellWidth += columnSizes[i];
				// Each cell's right edge is the running width total, so widths 1000, 4000 and 4000
				// give edges 1000, 5000 and 9000. A colour other than None is written as its enum
				// number after \clcbpat and \clcbpatraw, which RTF reads as a colour table index;
				// None writes no pattern and \clshdrawnil.
				writer.WriteLine(String.Format(rtfTableRowStyle, 
					(columnBgColors[i] == RTFColors.None ? "" : (@"\clcbpat" + (int)columnBgColors[i])),
					 columnSizes[i],
					(columnBgColors[i] == RTFColors.None ? @"\clshdrawnil" : @"\clcbpatraw" + (int)columnBgColors[i]),
					tempCellWidth
					));
			}
			// write cell contents
			writer.WriteLine(rtfTableCellContentStyle, alignCenter ? @"\qc" : @"\ql");
			for (int i = 0; i < columnSizes.Count ; i++)
			{
				// A cell with a language id gets \lang plus that id, others get \noproof;
				// right-to-left cells are also right-aligned.
				writer.WriteLine(String.Format(rtfTableCellContent, 
					columnLangCodes != null && columnLangCodes[i].HasValue ? @"\lang" + columnLangCodes[i].Value : @"\noproof",
					rightToLeft[i] ? @"\rtlpar\qr" : "",
					rowRtfContents[i]));
			}
			writer.WriteLine(rtfTableRowEnd);
		}


		#endregion
	}
}
