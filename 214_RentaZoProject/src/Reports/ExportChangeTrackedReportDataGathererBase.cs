/*
 * Builds report data that compares two delivered minor versions of each document, choosing the two
 * roles from the ChangeTrackedReportComparedVersions given at construction. Add finds the two
 * minor numbers, loads both through the derived getSpecificDocumentMinor and diffs their rows into
 * comparable regions. Each region becomes a ComparedRow whose match info comes from version B. A
 * divided document yields one ComparedDocument per slice, otherwise one for the whole document.
 * Linguist names come from the derived getUserNames, and results build up in Documents in the
 * order Add is called.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.POVReports;
using static RentaZo.Project.POVReports.DocumentRowsDiff;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Reports
{
	public abstract class ExportChangeTrackedReportDataGathererBase
	{
		/// <summary>
		/// Decides which two roles are compared. getDocumentVersions, getLinguistA and getLinguistB
		/// all switch on it, and any other value throws NotImplementedException.
		/// </summary>
		private readonly ChangeTrackedReportComparedVersions comparedVersions;

		public IEnumerable<ComparedDocument> Documents => documents;
		private readonly List<ComparedDocument> documents = new List<ComparedDocument>();

		public ExportChangeTrackedReportDataGathererBase( ChangeTrackedReportComparedVersions comparedVersions )
		{
			this.comparedVersions = comparedVersions;
		}

		/// <summary>
		/// Throws if either role has no delivery or if a minor cannot be loaded.
		/// getDocumentVersions runs first, so the role deliveries that getLinguistA and
		/// getLinguistB read later are known to be non-null for the chosen comparison.
		/// </summary>
		public void Add( DocumentDeliveredMinors docWithDeliveredMinors )
		{
			getDocumentVersions( docWithDeliveredMinors, out var verA, out var verB );
			if ( verA == null || verB == null )
				throw new System.Exception( "Could not load minor version." );

			// One diff over the whole document is shared by all slices, so region boundaries do
			// not depend on how the document is divided.
			var diff = DocumentRowsDiff.DiffDocumentsFindIdenticalRowRegions( verA.Rows, verB.Rows );
			if ( docWithDeliveredMinors.DocInfo.IsDivided )
				documents.AddRange( getComparedSlices( docWithDeliveredMinors, diff, verA, verB ) );
			else
				documents.Add( getComparedDocument( docWithDeliveredMinors, diff, verA, verB ) );
		}

		/// <summary>
		/// This is a lazy iterator, but AddRange enumerates it at once. Every slice reuses the same
		/// diff and keeps only the regions in its own row range.
		/// </summary>
		private IEnumerable<ComparedDocument> getComparedSlices( DocumentDeliveredMinors docWithDeliveredMinors, DiffResult diff, TranslationDocumentCore verA, TranslationDocumentCore verB )
		{
			foreach ( var slice in docWithDeliveredMinors.DocInfo.Divisions )
			{
				yield return new ComparedDocument(
					getSliceName( docWithDeliveredMinors.DocInfo, slice ),
					docWithDeliveredMinors.DocInfo.TargetLangCode,
					getLinguistA( docWithDeliveredMinors ),
					getLinguistB( docWithDeliveredMinors ),
					getRowsToCompare( verA, verB, diff, slice.FirstRowIndex, slice.LastRowIndex ) );
			}
		}

		/// <summary>
		/// Row indices are zero-based but shown one-based: a document "Guide" with a slice covering
		/// rows 0 to 49 becomes "Guide [1-50]".
		/// </summary>
		private static string getSliceName( IDocumentDescriptorForChangeTrackedExport docInfo, IDocumentSliceInfo slice )
		{
			return string.Format( "{0} [{1}-{2}]", docInfo.Name, slice.FirstRowIndex + 1, slice.LastRowIndex + 1 );
		}

		/// <summary>
		/// For the unsliced case, the default row bounds of 0 and int.MaxValue keep every region.
		/// </summary>
		private ComparedDocument getComparedDocument( DocumentDeliveredMinors docWithDeliveredMinors,
			DiffResult diff, TranslationDocumentCore verA, TranslationDocumentCore verB )
		{
			return new ComparedDocument(
				docWithDeliveredMinors.DocInfo.Name,
				docWithDeliveredMinors.DocInfo.TargetLangCode,
				getLinguistA( docWithDeliveredMinors ),
				getLinguistB( docWithDeliveredMinors ),
				getRowsToCompare( verA, verB, diff ) );
		}

		/// <summary>
		/// Each comparable region becomes one row: its rows in A and in B are each merged by
		/// GetRowRangeAsOne, and the row is indexed by the region's start in A. Regions are
		/// filtered by A_Start only, so a region that starts inside the range is kept whole even if
		/// it runs past lastRow. The break relies on regions arriving in ascending A_Start order.
		/// The capacity is A's length, though fewer rows may be added.
		/// </summary>
		private static List<ComparedRow> getRowsToCompare( TranslationDocumentCore verA, TranslationDocumentCore verB,
			DiffResult diff, int firstRow = 0, int lastRow = int.MaxValue )
		{
			List<ComparedRow> rowsList = new List<ComparedRow>( verA.Length );

			foreach ( var item in diff.ComparableRegions )
			{
				if ( item.A_Start > lastRow )
					break;
				if ( item.A_Start < firstRow )
					continue;

				var rowInA = verA.GetRowRangeAsOne( item.A_Start, item.A_Length );
				var rowInB = verB.GetRowRangeAsOne( item.B_Start, item.B_Length );

				// Match type, rate and lock state all come from version B's decoration, the new
				// side of the row.
				int matchRate;
				var matchType = getMatchType( rowInB.Decoration, out matchRate );
				rowsList.Add( new ComparedRow(
					item.A_Start,
					rowInA.Source, rowInA.Target,
					rowInB.Source, rowInB.Target,
					matchType, matchRate, rowInB.Decoration.Locked ) );
			}

			return rowsList;
		}

		/// <summary>
		/// The checks run in this order. A zero MatchRate gives NoMatch with rate 0, even when
		/// there is an inserted match. No inserted match gives Fuzzy with the decoration's rate, so
		/// 85 gives Fuzzy 85. An MT or XTranslate inserted match gives that type with rate 0. Any
		/// other inserted type falls back to Fuzzy with the inserted match's own rate.
		/// </summary>
		private static MatchTypes getMatchType( RowDecoration decor, out int matchRateIfAny )
		{
			if ( decor.MatchRate == 0 )
			{
				matchRateIfAny = 0;
				return MatchTypes.NoMatch;
			}

			if ( decor.InsertedMatch == null )
			{
				matchRateIfAny = decor.MatchRate;
				return MatchTypes.Fuzzy;
			}

			// If we get here, there is an inserted match.
			matchRateIfAny = 0;
			switch ( decor.InsertedMatch.MatchType )
			{
				case InsertedMatch.MatchTypeMT:
					return MatchTypes.MachineTranslated;
				case InsertedMatch.MatchTypeXTranslate:
					return MatchTypes.XTranslated;
			}

			// NOTE: We do not handle TMP or BMP in this report. Return it as fuzzy for now.
			matchRateIfAny = decor.InsertedMatch.MatchRate;
			return MatchTypes.Fuzzy;
		}

		/// <summary>
		/// A missing role gives -1, the same value DeliveryByRole rejects, so -1 can only mean the
		/// role has no delivery. Both minors are loaded from the document's single major version.
		/// </summary>
		private void getDocumentVersions( DocumentDeliveredMinors doc, out TranslationDocumentCore ver1, out TranslationDocumentCore ver2 )
		{
			int ver1minorVersion, ver2minorVersion;
			switch ( comparedVersions )
			{
				case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
					ver1minorVersion = doc.Translator?.MinorVersion ?? -1;
					ver2minorVersion = doc.Reviewer1?.MinorVersion ?? -1;
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
					ver1minorVersion = doc.Translator?.MinorVersion ?? -1;
					ver2minorVersion = doc.Reviewer2?.MinorVersion ?? -1;
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
					ver1minorVersion = doc.Reviewer1?.MinorVersion ?? -1;
					ver2minorVersion = doc.Reviewer2?.MinorVersion ?? -1;
					break;
				default:
					throw new System.NotImplementedException();
			}

			if ( ver1minorVersion == -1 || ver2minorVersion == -1 )
				throw new System.Exception( "Document not delivered by role." );
			ver1 = getSpecificDocumentMinor( doc.DocInfo.DocumentGuid, doc.DocInfo.MajorVersion, ver1minorVersion );
			ver2 = getSpecificDocumentMinor( doc.DocInfo.DocumentGuid, doc.DocInfo.MajorVersion, ver2minorVersion );
		}

		/// <summary>
		/// Version A's linguists are the translator's users unless Reviewer2 is compared with
		/// Reviewer1.
		/// </summary>
		private Linguist[] getLinguistA( DocumentDeliveredMinors doc )
		{
			switch ( comparedVersions )
			{
				case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
				case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
					return getNames( doc.Translator.Users );
				case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
					return getNames( doc.Reviewer1.Users );
				default:
					throw new System.NotImplementedException();
			}
		}
		private Linguist[] getLinguistB( DocumentDeliveredMinors doc )
		{
			switch ( comparedVersions )
			{
				case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
					return getNames( doc.Reviewer1.Users );
				case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
				case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
					return getNames( doc.Reviewer2.Users );
				default:
					throw new System.NotImplementedException();
			}
		}

		protected abstract TranslationDocumentCore getSpecificDocumentMinor( System.Guid documentGuid, int major, int minor );

		/// <summary>
		/// Null or empty users give a single "N/A" linguist instead of an empty list; otherwise the
		/// derived class resolves the names.
		/// </summary>
		private Linguist[] getNames( UserNameAndId[] users )
		{
			if ( users == null || users.Length == 0 )
				//Adding a "not available" for each document would be weird, but the report specs define it
				return new[] { new Linguist( "N/A", "N/A" ) };
			return getUserNames( users );
		}

		protected abstract Linguist[] getUserNames( UserNameAndId[] users );

		public struct Linguist
		{
			public readonly string FullName, UserName;
			public Linguist( string fullName, string userName )
			{
				FullName = fullName;
				UserName = userName;
			}
		}

		/// <summary>
		/// The linguist and row sequences are copied into read-only lists when constructed, so
		/// later changes to the source sequences do not show here.
		/// </summary>
		public class ComparedDocument
		{
			public readonly string DocumentName;
			public readonly string TargetLanguageCode;

			public readonly System.Collections.ObjectModel.ReadOnlyCollection<Linguist> Linguist_A;
			public readonly System.Collections.ObjectModel.ReadOnlyCollection<Linguist> Linguist_B;

			public readonly System.Collections.ObjectModel.ReadOnlyCollection<ComparedRow> Rows;

			public ComparedDocument( string documentName, string targetLanguageCode,
				IEnumerable<Linguist> linguistA, IEnumerable<Linguist> linguistB,
				IEnumerable<ComparedRow> rows
				)
			{
				DocumentName = documentName;
				TargetLanguageCode = targetLanguageCode;
				Linguist_A = linguistA.ToList().AsReadOnly();
				Linguist_B = linguistB.ToList().AsReadOnly();
				Rows = rows.ToList().AsReadOnly();
			}
		}

		/// <summary>
		/// Old texts come from version A and new texts from version B. Index is the zero-based
		/// start row of the region in A.
		/// </summary>
		public class ComparedRow
		{
			public readonly int Index;
			public readonly CoreStructures.Segment oldSourceText;
			public readonly CoreStructures.Segment oldTargetText;
			public readonly CoreStructures.Segment newSourceText;
			public readonly CoreStructures.Segment newTargetText;
			public readonly MatchTypes MatchType;
			public readonly bool IsLocked;
			public readonly int MatchRate;

			public ComparedRow( int index,
				Segment oldSourceText, Segment oldTargetText,
				Segment newSourceText, Segment newTargetText,
				MatchTypes matchType, int matchRate, bool isLocked )
			{
				Index = index;
				this.oldSourceText = oldSourceText;
				this.oldTargetText = oldTargetText;
				this.newSourceText = newSourceText;
				this.newTargetText = newTargetText;
				MatchType = matchType;
				MatchRate = matchRate;
				IsLocked = isLocked;
			}
		}

		public enum MatchTypes
		{
			XTranslated,
			Fuzzy,
			NoMatch,
			MachineTranslated,
		}
	}
}
