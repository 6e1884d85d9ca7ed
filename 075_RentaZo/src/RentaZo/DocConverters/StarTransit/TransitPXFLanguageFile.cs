/*
 * Parses a UTF-16 language file character by character into file-level metadata entries and a list
 * of per-segment data, and writes those entries back out. A table of rules maps each control code
 * or code range to the state in which it is recognized, an optional target state and an optional
 * handler; a separate set of ranges marks codes that always count as control codes but have no
 * rule. The text after a code collects in a shared buffer and is flushed as an entry when the next
 * control code arrives, and only then is the state changed and the handler run. Handlers create a
 * SegmentData for each segment-content code and fill in its status, match rate, comments, dates
 * and users. ParseFromStream or ParseSingleStatusMetaString must run before the write methods or
 * the indexer.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.StarTransit
{
	/// <summary>
	/// Represents a Transit language file or an mrd that was created by RentaZo.
	/// </summary>
	class TransitPXFLanguageFile : ITransitLanguageFile
	{
		/// <summary>
		/// Codes that count as control codes in every state; a code matched here becomes the
		/// pending code with no rule, so flushing it never runs a handler or changes the state.
		/// </summary>
		private List<IntRange> unusedCodeRanges;
		/// <summary>
		/// Rules are searched in list order and the first rule whose code or range and State match
		/// wins; a rule is only recognized in its own State, so the same code can be text in one
		/// state and a control code in another.
		/// </summary>
		private List<TransitDocProcessRule> rules;
		/// <summary>
		/// Entries flushed while the state is still FileMetadata; they are written before any
		/// segment entries, and ParseFromStream throws if none were collected.
		/// </summary>
		private LanguageFilePXFEntryList fileMetaItems = new LanguageFilePXFEntryList();
		/// <summary>
		/// One element per flushed segment-content code; LastSegmentData reads the last element, so
		/// metadata handlers always write to the most recently created segment.
		/// </summary>
		private List<SegmentData> segmentDataList = new List<SegmentData>();
		/// <summary>
		/// Changes only when a pending rule with a ChangeStateTo other than none is flushed, never
		/// when the code is first seen.
		/// </summary>
		private TransitDocProcessRule.StateEnum state = TransitDocProcessRule.StateEnum.FileMetadata;
		/// <summary>
		/// Set by importHandleFileFormatGuid when that code is flushed; stays null if the file has
		/// no such code.
		/// </summary>
		private string fileFormatGuid;
		/// <summary>
		/// The control code whose payload is collecting in buffer; -1 means no code is pending.
		/// </summary>
		private int activeControlCode = -1;
		/// <summary>
		/// Set by the constructor and, for mrd input, replaced by the flag read in ParseFromStream;
		/// it gates comment import and is written back by WriteToMrd.
		/// </summary>
		private bool sourceSide = false;
		private string documentName;
		/// <summary>
		/// Payload of the pending code; the same instance is passed to flushed entries and
		/// handlers, its Length is set to 0 whenever a new code becomes pending, and each parse
		/// starts with a fresh builder.
		/// </summary>
		private BridarixStringBuilder buffer = new BridarixStringBuilder();
		private TransitConverterConfig config;
		/// <summary>
		/// Rule matched for activeControlCode; null when nothing is pending or the pending code
		/// came from unusedCodeRanges or is 0xefd5.
		/// </summary>
		private TransitDocProcessRule activeRule = null;

		/// <summary>
		/// Goes straight to the list, so an index outside 0 to SegmentDataCount - 1 throws.
		/// </summary>
		public SegmentData this[int idx] { get { return this.segmentDataList[idx]; } }

		public int SegmentDataCount
		{
			get
			{
				return this.segmentDataList.Count;
			}
		}

		public bool SourceSide
		{
			get
			{
				return this.sourceSide;
			}
		}
		
		public string FileFormatGuid { get { return fileFormatGuid; } }

		/// <summary>
		/// Builds the fixed code tables; documentName and config are only stored here, and config
		/// is read later by the comment and status handlers.
		/// </summary>
		public TransitPXFLanguageFile(string documentName, TransitConverterConfig config, bool sourceSide)
		{
			this.documentName = documentName;
			this.config = config;
			this.sourceSide = sourceSide;
			this.unusedCodeRanges = new List<IntRange>()
			{
				IntRange.CreateFromStartWithOneLength(0xf803),
				IntRange.CreateFromStartWithOneLength(0xf801),
				IntRange.CreateFromStartEnd(0xf804, 0xf806),
				IntRange.CreateFromStartEnd(0xee01, 0xeeff),
				IntRange.CreateFromStartWithOneLength(0xef02),
				IntRange.CreateFromStartWithOneLength(0xef10),
				IntRange.CreateFromStartEnd(0xefd2, 0xefd4),
				IntRange.CreateFromStartWithOneLength(0xefa0),
				IntRange.CreateFromStartWithOneLength(0xefb0)
			};
			// 0xf8ff (seen in FileMetadata) and 0xefff (seen in SegmentMetadata) are Standalone,
			// so their flushed entry has no payload, and they switch to SegmentContent so that
			// importHandleSegmentContent turns the text after them into a new segment; 0xef00 is
			// only recognized in SegmentContent and switches to SegmentMetadata.
			this.rules = new List<TransitDocProcessRule>()
			{
				new TransitDocProcessRule((char)0xf800, TransitDocProcessRule.StateEnum.FileMetadata, TransitDocProcessRule.StateEnum.none),
				new TransitDocProcessRule((char)0xf802, TransitDocProcessRule.StateEnum.FileMetadata, TransitDocProcessRule.StateEnum.none, importHandleFileFormatGuid),
				new TransitDocProcessRule((char)0xf8ff, TransitDocProcessRule.StateEnum.FileMetadata, TransitDocProcessRule.StateEnum.SegmentContent, importHandleSegmentContent){Standalone = true},
				new TransitDocProcessRule((char)0xef00, TransitDocProcessRule.StateEnum.SegmentContent, TransitDocProcessRule.StateEnum.SegmentMetadata),
				new TransitDocProcessRule((char)0xea00, (char)0xeaff, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleEdittedBy),
				new TransitDocProcessRule((char)0xeb00, (char)0xeb64, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleMatchRate),
				new TransitDocProcessRule((char)0xef01, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleComment),
				new TransitDocProcessRule((char)0xef03, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none),
				new TransitDocProcessRule((char)0xec01, (char)0xec03, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none),
				new TransitDocProcessRule((char)0xefff, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.SegmentContent, importHandleSegmentContent){Standalone = true},
				new TransitDocProcessRule((char)0xe8c0, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe902, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe908, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe90a, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe90c, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe90e, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe90f, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe922, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe928, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe92a, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe92c, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe92e, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe92f, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe942, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe948, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe94a, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe94c, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe94e, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe94f, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe962, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe968, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe96a, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe96c, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe96e, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xe96f, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentStatus),
				new TransitDocProcessRule((char)0xef04, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentDateTimeUser),
				new TransitDocProcessRule((char)0xef05, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentDateTimeUser),
				new TransitDocProcessRule((char)0xef06, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentDateTimeUser),
				new TransitDocProcessRule((char)0xef07, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentDateTimeUser),
				new TransitDocProcessRule((char)0xef08, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentDateTimeUser),
				new TransitDocProcessRule((char)0xef09, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none, importHandleSegmentDateTimeUser),
				new TransitDocProcessRule((char)0xefd5, TransitDocProcessRule.StateEnum.SegmentMetadata, TransitDocProcessRule.StateEnum.none)
			};
		}

		/// <summary>
		/// Writes an mrd file: after the byte-order mark comes one ushort, 0 for the source side
		/// and 1 otherwise, which ParseFromStream reads back when told the input is an mrd.
		/// </summary>
		public void WriteToMrd(string path, IProgressContext progress, int maxProgressForPhase)
		{
			IFileSystem storage = DocConverterFileSystem.Default;
			// File.Create replaces any existing file at path; the using blocks close both the
			// writer and the file even when writing throws.
			using (var stream = storage.File.Create(path))
			using (var writer = new BinaryWriter(stream, Encoding.Unicode))
			{
				double runningProgress = progress.CurrentProgress;
				// Progress moves once per segment; for example 50 units over 200 segments adds
				// 0.25 each time, and the int cast only advances CurrentProgress after every
				// fourth segment.
				double progressIncPerSentence = (double)maxProgressForPhase / (double)segmentDataList.Count;
				writer.Write((ushort)0xfeff);
				writer.Write((ushort)(sourceSide ? 0 : 1));
				foreach (LanguageFilePXFEntry item in fileMetaItems)
				{
					item.WriteToStream(writer);
				}
				foreach (SegmentData sd in segmentDataList)
				{
					foreach (LanguageFilePXFEntry item in sd.Items)
					{
						// The label split off during mrd import is appended again here, so segment
						// text is written back in the form it was read in.
						if (item.ItemType == LanguageFilePXFEntry.Type.SegmentContent)
						{
							LanguageFilePXFEntry modified = new LanguageFilePXFEntry(item.ControlChar, item.Content);
							modified.Content.Append(sd.ImportedAsLabel);
							modified.WriteToStream(writer);
						}
						else
						{
							item.WriteToStream(writer);
						}
					}
					runningProgress += progressIncPerSentence;
					progress.CurrentProgress = (int)runningProgress;
				}
			}
		}

		/// <summary>
		/// Writes the same entries as WriteToMrd without the side flag and without re-appending
		/// labels.
		/// </summary>
		public void WriteToExport(System.IO.Stream outputStream, IProgressContext progress, int maxProgressForPhase)
		{
			// The writer is flushed but never disposed, so outputStream stays open and belongs to
			// the caller.
			BinaryWriter writer = new BinaryWriter(outputStream, Encoding.Unicode);
			double runningProgress = progress.CurrentProgress;
			double progressIncPerSentence = (double)maxProgressForPhase / (double)segmentDataList.Count;
			writer.Write((ushort)0xfeff); // BOM
			foreach (LanguageFilePXFEntry item in fileMetaItems)
			{
				item.WriteToStream(writer);
			}
			foreach (SegmentData sd in segmentDataList)
			{
				foreach (LanguageFilePXFEntry item in sd.Items)
				{ 
					item.WriteToStream(writer);
				}
				runningProgress += progressIncPerSentence;
				progress.CurrentProgress = (int)runningProgress;
			}
			writer.Flush();
		}

		/// <summary>
		/// Resets the parse state but keeps fileMetaItems and segmentDataList, so a second call on
		/// the same instance adds to what the first call collected.
		/// </summary>
		public void ParseFromStream(Stream stream, bool mqCreatedMrd, IProgressContext progress, int maxProgressForPhase, long streamLength)
		{
			this.state = TransitDocProcessRule.StateEnum.FileMetadata;
			this.activeRule = null;
			this.activeControlCode = -1;
			this.buffer = new BridarixStringBuilder();
			double runningProgress = progress.CurrentProgress;
			// Progress is spread evenly over streamLength reads, one increment per character read.
			double progressIncPerChar = (double)maxProgressForPhase / (double)streamLength;
			// StreamReader skips the byte-order mark written by the write methods, and disposing
			// the reader also closes stream.
			using (StreamReader reader = new StreamReader(stream, Encoding.Unicode))
			{
				if (mqCreatedMrd)
				{
					// For mrd input the first character after the mark is the side flag written by
					// WriteToMrd: 0 means source side.
					this.sourceSide = reader.Read() == 0;
				}
				while (!reader.EndOfStream)
				{
					int c = reader.Read();
					this.parseChar(c, mqCreatedMrd, progress, false);
					if (progress.IsCancelled)
					{
						// Cancellation returns at once, skipping the end-of-file checks below, so
						// the lists hold whatever was parsed so far.
						return;
					}
					runningProgress += progressIncPerChar;
					progress.CurrentProgress = (int)runningProgress;
				}
			}
			if (fileMetaItems.Count == 0)
			{
				throw new TransitInvalidFileException("Could not read from file or language file is invalid.");
			}
			// A pending 0xf8ff means the first segment code was seen but never flushed; the method
			// returns without recording that entry or creating a segment.
			if (activeControlCode == 0xf8ff)
			{
				return;
			}
			// Any other pending code is rejected, so a valid file ends with 0xefff, which then
			// gets the payload-free entry below.
			if (activeControlCode != 0xefff)
			{
				throw new TransitInvalidFileException("The language file is finished with control character other than 0xEFFF.");
			}
			LastSegmentData.Items.Add(new LanguageFilePXFEntry(0xefff, null));
		}
		
		/// <summary>
		/// Throws when segmentDataList is empty, so any metadata handler that runs before the first
		/// segment exists fails here.
		/// </summary>
		private SegmentData LastSegmentData
		{
			get { return segmentDataList[segmentDataList.Count - 1]; }
		}

		/// <summary>
		/// Takes one of three paths: inside a pending 0xefd5 every non-zero character is raw
		/// payload; a private-use character from 0xe000 to 0xf8ff may be a control code; anything
		/// else is text.
		/// </summary>
		private void parseChar(int c, bool mqCreatedMrd, IProgressContext progress, bool parsingSingleMeta)
		{
			if (activeControlCode == 0xefd5)
			{
				if (c != 0)
				{
					this.buffer.Append((char)c);
				}
				// The check runs after every character, so the entry closes on the exact character
				// that completes the closing Seg tag; the parser then returns to SegmentMetadata
				// with nothing pending.
				if (checkIsCompleteEmbeddedSeg(this.buffer))
				{
					this.LastSegmentData.Items.Add(new LanguageFilePXFEntry(this.activeControlCode, this.buffer));
					this.activeControlCode = -1;
					this.state = TransitDocProcessRule.StateEnum.SegmentMetadata;
					this.activeRule = null;
					this.buffer.Length = 0;
				}
			}
			else if (c >= 0xe000 && c <= 0xf8ff && c != 0xe700 && c != 0xe701)
			{
				bool isControlChar = false;

				foreach (IntRange ir in this.unusedCodeRanges)
				{
					if (ir.Contains((char)c))
					{
						isControlChar = true;
						break;
					}
				}

				if (!isControlChar)
				{
					// The state used for matching is the one that will hold once the pending rule
					// is flushed. this.state changes only at flush time, so a pending rule's
					// ChangeStateTo must be looked ahead here. With no active code, a full-file
					// parse matches against the current state.
					TransitDocProcessRule.StateEnum state = this.state;
					if (!parsingSingleMeta && this.activeControlCode == -1 && this.state == TransitDocProcessRule.StateEnum.FileMetadata)
					{
						state = TransitDocProcessRule.StateEnum.FileMetadata;
					}
					else if (activeRule != null && activeRule.ChangeStateTo != TransitDocProcessRule.StateEnum.none)
					{
						state = this.activeRule.ChangeStateTo;
					}
					
					foreach (TransitDocProcessRule r in this.rules)
					{
						if ((!r.CodeRange && r.Code == (char)c && r.State == state) ||
							(r.CodeRange && c >= r.Code && c <= r.CodeRangeEnd && r.State == state))
						{
							isControlChar = true;
							break;
						}
					}
				}
				// Flush first, then change state and run the handler, then start the new code; the
				// handler still sees the old code and its full payload because buffer is cleared
				// only after it runs.
				if (isControlChar)
				{
					if (this.activeControlCode != -1)
					{
						bool standAloneRuleInProgress = this.activeRule != null && this.activeRule.Standalone;
						// The entry goes to the file list or the last segment according to the
						// state before the pending rule's state change, so the 0xefff entry lands
						// in the previous segment's items, ahead of the segment its handler
						// creates.
						if (this.state == TransitDocProcessRule.StateEnum.FileMetadata)
						{
							fileMetaItems.Add(new LanguageFilePXFEntry(this.activeControlCode, standAloneRuleInProgress ? null : this.buffer));
						}
						else
						{
							this.LastSegmentData.Items.Add(new LanguageFilePXFEntry(this.activeControlCode, standAloneRuleInProgress ? null : this.buffer));
						}
					}
					if (activeRule != null)
					{
						if (activeRule.ChangeStateTo != TransitDocProcessRule.StateEnum.none)
						{
							this.state = this.activeRule.ChangeStateTo;
						}
						if (activeRule.Process != null)
						{
							this.activeRule.Process(this.activeControlCode, this.buffer, mqCreatedMrd);
						}
					}
					bool matchingRuleFound = false;
					// 0xefd5 is taken before both tables so it never gets a rule or handler; from
					// here parseChar collects its payload through the first branch.
					if (c == 0xefd5)
					{
						this.activeControlCode = c;
						this.activeRule = null;
						this.buffer.Length = 0;
						matchingRuleFound = true;
					}
					if (!matchingRuleFound)
					{
						foreach (IntRange ir in this.unusedCodeRanges)
						{
							if (ir.Contains((char)c))
							{
								this.activeControlCode = c;
								this.activeRule = null;
								this.buffer.Length = 0;	
								matchingRuleFound = true;
								break;
							}
						}
					}
					// this.state now equals the state looked ahead during detection, so a code
					// detected through the rules always finds its rule here; for example 0xef00
					// after 0xf8ff is detected in SegmentContent and then matched with this.state
					// set to SegmentContent.
					if (!matchingRuleFound)
					{
						foreach (TransitDocProcessRule r in this.rules)
						{
							if ((!r.CodeRange && r.Code == (char)c && r.State == this.state) ||
								(r.CodeRange && c >= r.Code && c <= r.CodeRangeEnd && r.State == this.state))
							{
								this.activeControlCode = c;
								this.activeRule = r;
								this.buffer.Length = 0;							
								matchingRuleFound = true;
								break;
							}
						}
					}
				}
				else
				{
					// An unrecognized private-use character keeps the payload only when the
					// effective state is SegmentContent; in any metadata state it discards
					// everything collected so far for the pending code.
					TransitDocProcessRule.StateEnum state = this.state;
					// Unlike detection above, no pending code always means FileMetadata here, even
					// during a single-metadata parse.
					if (this.activeControlCode == -1)
					{
						state = TransitDocProcessRule.StateEnum.FileMetadata;
					}
					else if (activeRule != null && activeRule.ChangeStateTo != TransitDocProcessRule.StateEnum.none)
					{
						state = this.activeRule.ChangeStateTo;
					}
					if (state == TransitDocProcessRule.StateEnum.SegmentContent)
					{
						if (c != 0)
						{
							this.buffer.Append((char)c);
						}						
					}
					else
					{
						this.buffer.Length = 0;
					}
				}
			}
			else
			{
				// Plain characters are kept in every state; zero characters are dropped on all
				// three paths.
				if (c != 0)
				{
					this.buffer.Append((char)c);
				}
			}
		}

		private static bool checkIsCompleteEmbeddedSeg(BridarixStringBuilder buffer)
		{
			return buffer.endsWith("</Seg>");
		}

		/// <summary>
		/// Accepts any 38-character value that starts with an opening brace and ends with a closing
		/// brace, without checking the characters in between; anything else falls back to the fixed
		/// default literal.
		/// </summary>
		private void importHandleFileFormatGuid(int matchedControlCode, BridarixStringBuilder buffer, bool mqMrd)
		{
			// accept a 38-character value in braces, like "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}":
			if (buffer.Length == 38 && buffer[0] == '{' && buffer[buffer.Length - 1] == '}')
			{
				fileFormatGuid = buffer.ToString();
			}
			else
			{
				fileFormatGuid = "{00000000-0000-0000-0000-000000000000}";
			}
		}

		/// <summary>
		/// The value comes from the code, not the payload: 0xeb4b gives 0x4b, which is 75, and the
		/// cap stops any offset above 100.
		/// </summary>
		private void importHandleMatchRate(int matchedControlCode, BridarixStringBuilder buffer, bool mqMrd)
		{
			this.LastSegmentData.Status.MatchRate = Math.Min(100, matchedControlCode - 0xeb00);
		}

		/// <summary>
		/// Comments are imported from the target side always and from the source side only if the
		/// config allows; an empty payload is ignored.
		/// </summary>
		private void importHandleComment(int matchedControlCode, BridarixStringBuilder buffer, bool mqMrd)
		{
			if (this.config.ImportCommentsFromSourceLangFiles || !this.sourceSide)
			{
				if (buffer.Length > 0)
				{
					// The first comment gets a fixed prefix; later ones are appended directly with
					// no separator.
					if (string.IsNullOrEmpty(this.LastSegmentData.Status.Note))
					{
						this.LastSegmentData.Status.Note = "[Transit]" + buffer.ToString();
					}
					else
					{
						this.LastSegmentData.Status.Note += buffer.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Payloads are fixed-width digits: dates as four-digit year, two-digit month and two-digit
		/// day, times as two digits each for hours, minutes and seconds, for example 143005 for
		/// 14:30:05; int.Parse throws on a non-digit field.
		/// </summary>
		private void importHandleSegmentDateTimeUser(int matchedControlCode, BridarixStringBuilder buffer, bool mqMrd)
		{
			if (buffer.Length > 0)
			{
				switch (matchedControlCode)
				{
					case (char)0xef04:
						{
							this.LastSegmentData.EdittedDate = new DateTime(int.Parse(buffer.ToString(0, 4)),
								int.Parse(buffer.ToString(4, 2)), int.Parse(buffer.ToString(6, 2)));
						} break;
					case (char)0xef05:
						{
							TimeSpan t = new TimeSpan(int.Parse(buffer.ToString(0, 2)), int.Parse(buffer.ToString(2, 2)), int.Parse(buffer.ToString(4, 2)));
							// The time is added to the date already stored, so the date code must
							// be flushed first; otherwise the time is added to whatever
							// EdittedDate already holds.
							this.LastSegmentData.EdittedDate = this.LastSegmentData.EdittedDate.Add(t);
							this.LastSegmentData.Status.LastModifiedTime = new TimeStamp(this.LastSegmentData.EdittedDate);
							this.LastSegmentData.Status.Reviewer1CommitTimestamp = this.LastSegmentData.EdittedDate;
						} break;
					case (char)0xef06:
						{
							this.LastSegmentData.Status.Reviewer1CommitUserName = buffer.ToString();
						} break;
					case (char)0xef07:
						{
							this.LastSegmentData.FirstTransDate = new DateTime(int.Parse(buffer.ToString(0, 4)),
								int.Parse(buffer.ToString(4, 2)), int.Parse(buffer.ToString(6, 2)));
						} break;
					case (char)0xef08:
						{
							TimeSpan t = new TimeSpan(int.Parse(buffer.ToString(0, 2)), int.Parse(buffer.ToString(2, 2)), int.Parse(buffer.ToString(4, 2)));
							this.LastSegmentData.FirstTransDate = this.LastSegmentData.FirstTransDate.Add(t);
							this.LastSegmentData.Status.TranslatorCommitTimestamp = this.LastSegmentData.FirstTransDate;
						} break;
					case (char)0xef09:
						{
							this.LastSegmentData.Status.TranslatorCommitUserName = buffer.ToString();
						} break;
				}
			}
		}

		/// <summary>
		/// The offset from 0xea00 taken modulo 4 picks the flag: 0xea05 gives 5 % 4 = 1 and sets
		/// it, 0xea06 gives 2 and clears it.
		/// </summary>
		private void importHandleEdittedBy(int matchedControlCode, BridarixStringBuilder buffer, bool mqMrd)
		{
			this.LastSegmentData.EdittedByFieldPretrans = (matchedControlCode - 0xea00) % 4 == 1;
			// Together with the 0xe90a case in importHandleSegmentStatus this gives PreTranslated
			// whichever of the two codes comes second.
			if (this.LastSegmentData.SegmentStatusFieldIsTranslated && this.LastSegmentData.EdittedByFieldPretrans)
			{
				this.LastSegmentData.Status.TranslationState = ExTranslationState.PreTranslated;
			}
		}

		/// <summary>
		/// Codes in the 0xe92x, 0xe94x and 0xe96x groups first record the join role and are then
		/// moved down onto the matching 0xe90x code, so one switch handles all four groups.
		/// </summary>
		private void importHandleSegmentStatus(int matchedControlCode, BridarixStringBuilder buffer, bool mqMrd)
		{
			if (matchedControlCode == 0xe922 || matchedControlCode == 0xe928 || matchedControlCode == 0xe92a ||
				matchedControlCode == 0xe92c || matchedControlCode == 0xe92e || matchedControlCode == 0xe92f)
			{
				this.LastSegmentData.VirtualSegmentJoin = SegmentData.VirtualSegmentJoinStatus.JoinStarter;
				// For example 0xe94c minus 64 is 0xe90c, which then takes the configured mapping
				// like a plain 0xe90c.
				matchedControlCode -= 32;
			} 
			else if (matchedControlCode == 0xe942 || matchedControlCode == 0xe948 || matchedControlCode == 0xe94a ||
				matchedControlCode == 0xe94c || matchedControlCode == 0xe94e || matchedControlCode == 0xe94f)
			{
				this.LastSegmentData.VirtualSegmentJoin = SegmentData.VirtualSegmentJoinStatus.InBetweenJoined;
				matchedControlCode -= 64;
			}
			else if (matchedControlCode == 0xe962 || matchedControlCode == 0xe968 || matchedControlCode == 0xe96a ||
				matchedControlCode == 0xe96c || matchedControlCode == 0xe96e || matchedControlCode == 0xe96f)
			{
				this.LastSegmentData.VirtualSegmentJoin = SegmentData.VirtualSegmentJoinStatus.JoinEnder;
				matchedControlCode -= 96;			
			}

			switch (matchedControlCode)
			{
				case (char)0xe8c0:
					{
						this.LastSegmentData.Readonly = true;
					} break;
				case (char)0xe902:
					{
						this.LastSegmentData.Status.TranslationState = ExTranslationState.Empty;
					} break;
				case (char)0xe908:
					{
						this.LastSegmentData.Status.TranslationState = ExTranslationState.PreTranslated;
					} break;
				case (char)0xe90a:
					{
						this.LastSegmentData.SegmentStatusFieldIsTranslated = true;
						if (this.LastSegmentData.EdittedByFieldPretrans)
						{
							this.LastSegmentData.Status.TranslationState = ExTranslationState.PreTranslated;
						}
						else
						{
							this.LastSegmentData.Status.TranslationState = ExTranslationState.Translated;
						}
					} break;
				case (char)0xe90c:
					{
						// The config chooses how this code maps; a Reviewer2Confirmed setting is
						// stored as Translated with ProofRead set, and a config value other than
						// these three leaves the status unchanged.
						switch (this.config.ImportSpellCheckedRentaZoStatus)
						{
							case TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Translated;
									this.LastSegmentData.Status.ProofRead = false;
									break;
								}
							case TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Reviewer1Confirmed;
									this.LastSegmentData.Status.ProofRead = false;
									break;
								}
							case TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Translated;
									this.LastSegmentData.Status.ProofRead = true;
									break;
								}
						}
					} break;
				case (char)0xe90e:
					{
						switch (this.config.ImportChecked1RentaZoStatus)
						{
							case TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Translated;
									this.LastSegmentData.Status.ProofRead = false;
									break;
								}
							case TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Reviewer1Confirmed;
									this.LastSegmentData.Status.ProofRead = false;
									break;
								}
							case TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Translated;
									this.LastSegmentData.Status.ProofRead = true;
									break;
								}
						}
					} break;
				case (char)0xe90f:
					{
						switch (this.config.ImportChecked2RentaZoStatus)
						{
							case TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Translated;
									this.LastSegmentData.Status.ProofRead = false;
									break;
								}
							case TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Reviewer1Confirmed;
									this.LastSegmentData.Status.ProofRead = false;
									break;
								}
							case TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed:
								{
									this.LastSegmentData.Status.TranslationState = ExTranslationState.Translated;
									this.LastSegmentData.Status.ProofRead = true;
									break;
								}
						}
					} break;
			}
		}

		/// <summary>
		/// Runs when a 0xf8ff or 0xefff code is flushed, so buffer holds the text between that code
		/// and the next recognized control code.
		/// </summary>
		private void importHandleSegmentContent(int matchedControlCode, BridarixStringBuilder buffer, bool mqMrd)
		{
			this.segmentDataList.Add(new SegmentData());
			this.LastSegmentData.Segment.Tags.Clear();

			BridarixStringBuilder segmentTextWithNoControlChars = new BridarixStringBuilder();
			List<ExITag> controlTags = new List<ExITag>();

			for (int j = 0; j < buffer.Length; j++)
			{
				// Every private-use character except 0xe700 and 0xe701 becomes an open-close tag
				// at the current plain-text position; for example A, b, 0xe123, c gives the text
				// Abc and one tag at position 2 whose val is 0xe123.
				if (buffer[j] >= 0xe000 && buffer[j] <= 0xf8ff)
				{
					if (buffer[j] != 0xe700 && buffer[j] != 0xe701)
					{
						controlTags.Add(new ExITag(ExITagType.OpenClose, segmentTextWithNoControlChars.Length)
						{
							Name = "mq:ch",
							PlaceHolder = false,
							Attributes = new ExAttr[] { new ExAttr { Name = "val", Value = buffer[j].ToString(), TextHolderSegment = -1 } }
						});
					}
				}
				else
				{
					segmentTextWithNoControlChars.Append(buffer[j]);
				}
			}
			foreach (ExITag tag in controlTags)
			{
				this.LastSegmentData.Segment.AddTag(tag);
			}
			// For a file that is not an mrd, the whole payload, control characters included, is
			// kept as the segment's raw entry, which the write methods emit again.
			if (!mqMrd)
			{
				this.LastSegmentData.Segment.resetText(segmentTextWithNoControlChars.ToString());
				this.LastSegmentData.Items.Add(new LanguageFilePXFEntry(-1, buffer));
			}
			else
			{
				// For an mrd, everything from the last L onward is split off as ImportedAsLabel,
				// which WriteToMrd appends again; for example HelloL12 gives the text Hello and
				// the label L12. The text and the raw payload each find their own last L, because
				// tags shift positions.
				if (segmentTextWithNoControlChars.IndexOf('L') != -1)
				{
					this.LastSegmentData.Segment.resetText(segmentTextWithNoControlChars.ToString(0, segmentTextWithNoControlChars.LastIndexOf('L')));
					this.LastSegmentData.ImportedAsLabel = segmentTextWithNoControlChars.ToString(segmentTextWithNoControlChars.LastIndexOf('L'));
					this.LastSegmentData.Items.Add(new LanguageFilePXFEntry(-1, new BridarixStringBuilder(buffer.ToString(0, buffer.LastIndexOf('L')))));
				}
			}
		}

		/// <summary>
		/// Sometimes a cell doesn't contain a whole segment, only its metadata. We need to "parse" this.
		/// </summary>
		public SegmentData ParseSingleStatusMetaString(string dataAttr, IProgressContext progress, bool mqCreatedMrd)
		{
			// Starts in SegmentMetadata with exactly one empty segment, so metadata handlers have
			// a LastSegmentData to write to without any segment-content code.
			this.state = TransitDocProcessRule.StateEnum.SegmentMetadata;
			this.activeRule = null;
			this.activeControlCode = -1;
			this.buffer = new BridarixStringBuilder();
			// Clearing the list drops every segment from an earlier ParseFromStream on this
			// instance.
			this.segmentDataList.Clear();
			this.segmentDataList.Add(new SegmentData());
			string s = dataAttr;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				parseChar(c, mqCreatedMrd, progress, true);
			}
			// No later code arrives to flush the last pending rule, so it is flushed and its
			// handler run here; a pending code with no rule, from unusedCodeRanges or 0xefd5, is
			// not recorded.
			if (this.activeRule != null)
			{
				this.LastSegmentData.Items.Add(new LanguageFilePXFEntry(this.activeControlCode, this.activeRule.Standalone ? null : this.buffer));
				if (this.activeRule.Process != null)
				{
					this.activeRule.Process(this.activeControlCode, this.buffer, mqCreatedMrd);
				}
			}
			// Returns the segment created above, even if a segment-content code in the string
			// appended more segments after it.
			return segmentDataList[0];
		}
	}
}
