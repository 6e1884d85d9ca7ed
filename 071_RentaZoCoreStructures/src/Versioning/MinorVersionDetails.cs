/*
 * Defines the serializable detail records attached to a minor version, one class for each kind of
 * event: import, finished machine translation, clone, bilingual export and bilingual update,
 * handoff, delivery, server delivery, revert, monolingual update and pre-translation. The records
 * hold plain public fields. The abstract base makes each of them override ToString to produce a
 * short display string, often a name followed by slash-separated option tokens, a line break and a
 * file name. The base lists each of these records as a KnownType, so a data contract serializer
 * can resolve the concrete record behind a MinorVersionDetailsBase reference.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;

namespace RentaZo.CoreStructures.Versioning
{
	[Serializable]
	public class MinorVersionDetailsImport : MinorVersionDetailsBase
	{
		public string FilePath;

		public override string ToString()
		{
			// Path.GetFileName keeps only the part after the last directory separator, so the
			// display string is just the file name.
			return Path.GetFileName(FilePath);
		}
	}

	/// <summary>
	/// saved when machine tranlation is finished.
	/// </summary>
	[Serializable]
	public class MinorVersionDetailsMTFinished : MinorVersionDetailsBase
	{
		/// <summary>
		/// the number of rows (segments) that received at least one
		/// translation unit
		/// </summary>
		public int NumOfUpdatedRows;
		public int NumOfSkippedRows;

		public MinorVersionDetailsMTFinished()
		{
		}

		/// <summary>
		/// Parameters come as updated rows first and skipped rows second, whatever order the fields
		/// are assigned in.
		/// </summary>
		public MinorVersionDetailsMTFinished(int updatedRows, int skippedRows)
		{
			this.NumOfSkippedRows = skippedRows;
			this.NumOfUpdatedRows = updatedRows;
		}

		public override string ToString()
		{
			// For example, 12 updated and 3 skipped give "Details: 12 rows updated, 3 skipped."
			return string.Format("Details: {0} rows updated, {1} skipped.", NumOfUpdatedRows, NumOfSkippedRows);
		}
	}

	[Serializable]
	public class MinorVersionDetailsCloned : MinorVersionDetailsBase
	{
		public string SourceLanguage;

		public override string ToString()
		{
			return SourceLanguage;
		}
	}

	[Serializable]
	public class MinorVersionDetailsBilingExport : MinorVersionDetailsBase
	{
		/// <summary>
		/// Bit flags meant to be combined with |; ToString tests each one with &amp; against its
		/// own bit.
		/// </summary>
		[Flags]
		public enum TwoColumnRtfOptions
		{
			None = 0,

			MutipleDocuments = 0x01,
			CommentColumn = 0x02,
			StatusColumn = 0x04,
			TwoTargetColumns = 0x08,
			SecondTargetEmpty = 0x10,

			ItagsFullText = 0x20,
			ContainsLocked = 0x40,
			TagsWithStyle = 0x80,
		}

		/// <summary>
		/// Uses the same bit values as TwoColumnRtfOptions but is a separate type, read through
		/// TableDocxProperties.
		/// </summary>
		[Flags]
		public enum TableDocxOptions
		{
			None = 0,

			MutipleDocuments = 0x01,
			CommentColumn = 0x02,
			StatusColumn = 0x04,
			TwoTargetColumns = 0x08,
			SecondTargetEmpty = 0x10,

			ItagsFullText = 0x20,
			ContainsLocked = 0x40,
			TagsWithStyle = 0x80,
		}

		[Flags]
		public enum XliffOptions
		{
			None = 0,

			IncludePreview = 0x01,
			IncludeSkeletons = 0x2,
			Compressed = 0x04,
			ExportMajorVersionHistory = 0x08,
		}

		[Flags]
		public enum BilingRtfOptions
		{
			None = 0,
			EmptySegmentsWithMarkup = 0x01,
			SimpleFormatting = 0x02,
			ContextAs100 = 0x04,
		}

		/// <summary>
		/// These member names are also used by MinorVersionDetailsBilingualUpdate to label its
		/// source file.
		/// </summary>
		public enum BilingType
		{
			Mbd,
			Xliff,
			TwoColRtf,
			BilingRtf,
			TableDocx
		}

		public BilingType BilingualType;
		public string TargetPath;
		public TwoColumnRtfOptions TwoColumpRtfProperties;
		/// <summary>
		/// OptionalField lets binary-serialized data that lacks this field still deserialize; the
		/// field is then left as 0, which is None.
		/// </summary>
		[OptionalField]
		public TableDocxOptions TableDocxProperties;
		public XliffOptions XliffProperties;
		public BilingRtfOptions BilingRtfProperties;

		public override string ToString()
		{
			// Each format starts with its name, adds one token per option and ends with a newline
			// and the target file name. Mbd adds no option tokens.
			switch (BilingualType)
			{
				case BilingType.Mbd:
					return "Bilingual" + Environment.NewLine + Path.GetFileName(TargetPath);
				case BilingType.TwoColRtf:
					string result = "TwoColumnRtf";

					// Some flags add a token only when set; the last three always add one of two
					// tokens. For example, CommentColumn|TagsWithStyle gives
					// "TwoColumnRtf/WithComment/ItagsNumbers/WithoutLocked/TagsWithStyle".
					if ((TwoColumpRtfProperties & TwoColumnRtfOptions.MutipleDocuments) > 0)
						result += "/MultipleDocuments";
					if ((TwoColumpRtfProperties & TwoColumnRtfOptions.CommentColumn) > 0)
						result += "/WithComment";
					if ((TwoColumpRtfProperties & TwoColumnRtfOptions.StatusColumn) > 0)
						result += "/WithStatus";
					//target columns
					if ((TwoColumpRtfProperties & TwoColumnRtfOptions.TwoTargetColumns) > 0)
						result += "/TwoTargetColumns";
					if ((TwoColumpRtfProperties & TwoColumnRtfOptions.SecondTargetEmpty) > 0)
						result += "/SecondTargetEmpty";
					//itags
					if ((TwoColumpRtfProperties & TwoColumnRtfOptions.ItagsFullText) > 0)
						result += "/ItagsFullText";
					else
						result += "/ItagsNumbers";
					if ((TwoColumpRtfProperties & TwoColumnRtfOptions.ContainsLocked) > 0)
						result += "/ContainsLocked";
					else
						result += "/WithoutLocked";
					if ((TwoColumpRtfProperties & TwoColumnRtfOptions.TagsWithStyle) > 0)
						result += "/TagsWithStyle";
					else
						result += "/TagsNoStyle";
					result = result + Environment.NewLine + Path.GetFileName(TargetPath);
					return result;
				case BilingType.TableDocx:
					string tableDocxResult = "TableDocx";

					// Uses the same token scheme as the two-column case, but reads
					// TableDocxProperties.
					if ((TableDocxProperties & TableDocxOptions.MutipleDocuments) > 0)
						tableDocxResult += "/MultipleDocuments";
					if ((TableDocxProperties & TableDocxOptions.CommentColumn) > 0)
						tableDocxResult += "/WithComment";
					if ((TableDocxProperties & TableDocxOptions.StatusColumn) > 0)
						tableDocxResult += "/WithStatus";
					if ((TableDocxProperties & TableDocxOptions.TwoTargetColumns) > 0)
						tableDocxResult += "/TwoTargetColumns";
					if ((TableDocxProperties & TableDocxOptions.SecondTargetEmpty) > 0)
						tableDocxResult += "/SecondTargetEmpty";
					if ((TableDocxProperties & TableDocxOptions.ItagsFullText) > 0)
						tableDocxResult += "/ItagsFullText";
					else
						tableDocxResult += "/ItagsNumbers";
					if ((TableDocxProperties & TableDocxOptions.ContainsLocked) > 0)
						tableDocxResult += "/ContainsLocked";
					else
						tableDocxResult += "/WithoutLocked";
					if ((TableDocxProperties & TableDocxOptions.TagsWithStyle) > 0)
						tableDocxResult += "/TagsWithStyle";
					else
						tableDocxResult += "/TagsNoStyle";
					tableDocxResult = tableDocxResult +
						Environment.NewLine + Path.GetFileName(TargetPath);
					return tableDocxResult;

				case BilingType.Xliff:
					string xliffRes = "Xliff";

					// With no flags set the result is
					// "Xliff/NoPreview/NoSkeletons/WithMinorVersionHistory"; Compressed adds a
					// token only when it is set.
					if ((XliffProperties & XliffOptions.IncludePreview) > 0)
						xliffRes += "/WithPreview";
					else
						xliffRes += "/NoPreview";

					if ((XliffProperties & XliffOptions.IncludeSkeletons) > 0)
						xliffRes += "/WithSkeletons";
					else
						xliffRes += "/NoSkeletons";

					if ((XliffProperties & XliffOptions.Compressed) > 0)
						xliffRes += "/Compressed";

					if ((XliffProperties & XliffOptions.ExportMajorVersionHistory) > 0)
						xliffRes += "/WithMajorVersionHistory";
					else
						xliffRes += "/WithMinorVersionHistory";

					xliffRes = xliffRes + Environment.NewLine +
						Path.GetFileName(TargetPath);
					return xliffRes;

				case BilingType.BilingRtf:
					string bilingRtfres = "BilingRtf";

					// Each of the three flags always adds one of two tokens, so None gives
					// "BilingRtf/EmptySegmentsNoMarkup/OriginalFormatting/ContextAs101".
					if ((this.BilingRtfProperties & BilingRtfOptions.EmptySegmentsWithMarkup) > 0)
						bilingRtfres += "/EmptySegmensWithMarkup";
					else
						bilingRtfres += "/EmptySegmentsNoMarkup";

					if ((this.BilingRtfProperties & BilingRtfOptions.SimpleFormatting) > 0)
						bilingRtfres += "/SimpleFormatting";
					else
						bilingRtfres += "/OriginalFormatting";

					if ((this.BilingRtfProperties & BilingRtfOptions.ContextAs100) > 0)
						bilingRtfres += "/ContextAs100";
					else
						bilingRtfres += "/ContextAs101";

					bilingRtfres = bilingRtfres + Environment.NewLine +
						Path.GetFileName(TargetPath);
					return bilingRtfres;

				default:
					// Reached only for a BilingualType outside the declared members, such as one
					// cast from an integer; no file name is added in that case.
					return "Unrecognized format";
			}
		}
	}

	[Serializable]
	[KnownType(typeof(MinorVersionDetailsBilingExport))]
	[KnownType(typeof(MinorVersionDetailsBilingualUpdate))]
	[KnownType(typeof(MinorVersionDetailsCloned))]
	[KnownType(typeof(MinorVersionDetailsDelivery))]
	[KnownType(typeof(MinorVersionDetailsHandoff))]
	[KnownType(typeof(MinorVersionDetailsImport))]
	[KnownType(typeof(MinorVersionDetailsMTFinished))]
	[KnownType(typeof(MinorVersionDetailsPreTranslate))]
	[KnownType(typeof(MinorVersionDetailsServerDelivery))]
	[KnownType(typeof(RevertMinorVersionDetail))]
	[KnownType(typeof(MinorVersionDetailsMonolingualUpdate))]
	public abstract class MinorVersionDetailsBase
	{
		/// <summary>
		/// Declaring the override abstract forces each subclass to write its own ToString instead
		/// of inheriting object's.
		/// </summary>
		public abstract override string ToString();
	}

	[Serializable]
	public class RevertMinorVersionDetail : MinorVersionDetailsBase
	{
		public int MajorVersionNumber;
		public int MinorVersionNumber;

		public override string ToString()
		{
			// For example, major 3 and minor 2 give "ver 3.2".
			return string.Format("ver {0}.{1}", MajorVersionNumber, MinorVersionNumber);
		}
	}

	/// <summary>
	/// Handoff from project manager to contribuitor
	/// </summary>
	[Serializable]
	public class MinorVersionDetailsHandoff : MinorVersionDetailsBase
	{
		public string User;
		public ushort Role;
		public DateTime Deadline;

		public override string ToString()
		{
			string rolestring;
			// Only the four listed codes get a label; any other Role makes ToString throw
			// ArgumentException instead of returning text.
			switch (Role)
			{
				case 1000: rolestring = "Tr"; break;
				case 2000: rolestring = "Rev1"; break;
				case 3000: rolestring = "Rev2"; break;
				case 4: rolestring = "PM"; break;
				default: throw new ArgumentException("unexpectd case");
			}

			// Gives User/label/deadline, with the date written as year-month-day, a literal '!'
			// and then 24-hour hours:minutes.
			return string.Format("{0}/{1}/{2}", User, rolestring, Deadline.ToString("yyyy-MM-dd!HH:mm"));
		}

	}

	/// <summary>
	/// Delivery from contribuitor to project manager
	/// </summary>
	[Serializable]
	public class MinorVersionDetailsDelivery : MinorVersionDetailsBase
	{
		public bool Partial;
		public ushort HandoffRole;

		public override string ToString()
		{
			string rolestring;
			// Code 4, which the handoff record labels PM, is not listed here; it and any other
			// unlisted code give an empty string rather than an exception.
			switch (HandoffRole)
			{
				case 1000: rolestring = "Tr"; break;
				case 2000: rolestring = "Rev1"; break;
				case 3000: rolestring = "Rev2"; break;
				default: return string.Empty;
			}

			// For example, Partial true with HandoffRole 2000 gives "Partial/Rev1".
			return string.Format("{0}/{1}", Partial ? "Partial" : "Full", rolestring);
		}
	}

	/// <summary>
	/// Version were updated in the 1-column editor view or in a similar way.
	/// </summary>
	[Serializable]
	public class MinorVersionDetailsMonolingualUpdate : MinorVersionDetailsBase
	{
		public int NumChangedSegments;

		public override string ToString()
		{
			// For example, 5 gives "5 segment(s) were changed."
			return string.Format("{0} segment(s) were changed.", NumChangedSegments);
		}
	}

	/// <summary>
	/// Store the path of the bilingual file from which version was updated.
	/// </summary>
	[Serializable]
	public class MinorVersionDetailsBilingualUpdate : MinorVersionDetailsBase
	{
		public MinorVersionDetailsBilingExport.BilingType BilingualType;
		public string SourcePath;

		public override string ToString()
		{
			string result;
			// Uses the same type names as the export record but adds no option tokens.
			switch (BilingualType)
			{
				case MinorVersionDetailsBilingExport.BilingType.Mbd:
					result = "Bilingual";
					break;
				case MinorVersionDetailsBilingExport.BilingType.TwoColRtf:
					result = "TwoColumnRtf";
					break;
				case MinorVersionDetailsBilingExport.BilingType.TableDocx:
					result = "TableDocx";
					break;
				case MinorVersionDetailsBilingExport.BilingType.Xliff:
					result = "Xliff";
					break;
				case MinorVersionDetailsBilingExport.BilingType.BilingRtf:
					result = "BilingRtf";
					break;
				default:
					result = "Unrecognized format";
					break;
			}

			// The file name is added even when the type is unrecognized.
			result = result + Environment.NewLine + Path.GetFileName(SourcePath);
			return result;
		}
	}

	/// <summary>
	/// When a document gets delivered on a server, this minor version is saved
	/// with the old and the new workflow status.
	/// </summary>
	[Serializable]
	public class MinorVersionDetailsServerDelivery : MinorVersionDetailsBase
	{
		public ushort OldWorkflowStatus;
		public ushort NewWorkflowStatus;

		public override string ToString()
		{
			// For example, old 1000 and new 2000 give
			// "TranslationNotStarted/TranslationInProgress".
			return string.Format("{0}/{1}",
				getWorkflowString(OldWorkflowStatus), getWorkflowString(NewWorkflowStatus));
		}

		private string getWorkflowString(ushort workflowStatus)
		{
			// Unlisted codes map to an empty string, which leaves that side of the slash blank.
			switch (workflowStatus)
			{
				case 7000: return "Completed";
				case 4000: return "Reviewer1InProgress";
				case 3000: return "Reviewer1NotStarted";
				case 6000: return "Reviewer2InProgress";
				case 5000: return "Reviewer2NotStarted";
				case 2000: return "TranslationInProgress";
				case 1000: return "TranslationNotStarted";
				case 0: return "Unknown";
				default: return "";
			}
		}
	}

	[Serializable]
	public class MinorVersionDetailsPreTranslate : MinorVersionDetailsBase
	{
		/// <summary>
		/// how exact is the TM match must be to be acceptable?
		/// </summary>
		public enum PreTranslateAcceptance
		{
			/// <summary>
			/// Members take implicit values by position, starting with ExactMatch as 0, so
			/// inserting a member before an existing one would change the stored numbers.
			/// </summary>
			ExactMatch,
			GoodMatch,
			AnyMatch,
			ExactMatchWithContext,
			// 214's MinorVersionDetailsHelper.Pretranslate: which rows a pre-translation overwrites (new values: stored as numbers)
			NonConfirmedOnly,
			NothingButEmptyTarget,
			AcceptMTSegments,
			NotConfirmedAndEmpty
		}
		public PreTranslateAcceptance Acceptance;

		/// <summary>
		/// pre-translation options
		/// </summary>
		[Flags]
		public enum PreTranslateOptions
		{
			/// <summary>
			/// None is implicitly 0, and HasFlag(None) would be true for any value, so ToString
			/// tests only the two nonzero flags.
			/// </summary>
			None,
			UseMachineTranslation = 0x01,
			OnlyUnambiguous = 0x02,
		}
		public PreTranslateOptions Options;

		public override string ToString()
		{
			string result;
			// The first four values get fixed labels and the four later values reuse their member
			// names; any other value throws NotImplementedException.
			switch (Acceptance)
			{
				case PreTranslateAcceptance.AnyMatch:
					result = "AnyMatch";
					break;
				case PreTranslateAcceptance.GoodMatch:
					result = "GoodMatch";
					break;
				case PreTranslateAcceptance.ExactMatch:
					result = "ExactMatch";
					break;
				case PreTranslateAcceptance.ExactMatchWithContext:
					result = "ExactMatchWithContext";
					break;
				case PreTranslateAcceptance.NonConfirmedOnly:
				case PreTranslateAcceptance.NothingButEmptyTarget:
				case PreTranslateAcceptance.AcceptMTSegments:
				case PreTranslateAcceptance.NotConfirmedAndEmpty:
					result = Acceptance.ToString();
					break;
				default:
					throw new NotImplementedException();
			}

			// The ambiguity token is always added, the machine translation token only when its
			// flag is set. For example, ExactMatch with UseMachineTranslation gives
			// "ExactMatch/AmbiguousMatchesToo/WithMachineTranslation".
			if (Options.HasFlag(PreTranslateOptions.OnlyUnambiguous))
				result = result + "/OnlyUnambiguousMatches";
			else
				result = result + "/AmbiguousMatchesToo";

			if (Options.HasFlag(PreTranslateOptions.UseMachineTranslation))
				result = result + "/WithMachineTranslation";

			return result;
		}
	}
}
