/*
 * Supplies one grid row for a project's translation documents and the static rules that lay out
 * the grid's columns. GetContextMenuItemName returns "NA" for the three person columns when the
 * open project document is a local copy, and otherwise defers to the base class.
 * GetDefaultColumnSettings reads the current project's type and the strongest activated edition.
 * It then branches on language mode, online status, PM rights and the highest editable assignment
 * role, and returns each column's display index, visibility and width. Whatever width the fixed
 * columns leave is shared evenly among the person and date columns.
 */
using System;
using System.Windows.Forms;
using RentaZo.Project;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.Common.Activation;
using RentaZo.Activator.Common;
using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils;

namespace RentaZo.Project
{
    //this class describes one row in the grid
    public partial class TranslationViewDisplayedRecord : TranslationDisplayedRecordBase
    {
		/// <summary>
		/// Forwards to the fuller overload, filling the translator, reviewer1 and reviewer2 handoff
		/// statuses with DocHandoffStatus.NotApplicable cast to byte, so callers without handoff
		/// data still get a complete row.
		/// </summary>
		public TranslationViewDisplayedRecord(
			string name,
			int segmentNumber,
			double statusConfirmedPercent,
			double rev1ConfirmedPercent,
			double rev2ConfirmedPercent,
			TimeStamp deadline,
			string translator,
			string reviewer1,
			string reviewer2,
			TimeStamp lastChanged,
			string targetLanguage,
			ProjectTranslationDocumentInfo[] translationViewInfos) :
			this(
			name, segmentNumber,
			statusConfirmedPercent, rev1ConfirmedPercent, rev2ConfirmedPercent,
			deadline,
			translator, (byte)DocHandoffStatus.NotApplicable,
			reviewer1, (byte)DocHandoffStatus.NotApplicable,
			reviewer2, (byte)DocHandoffStatus.NotApplicable,
			lastChanged,
			targetLanguage,
			translationViewInfos)
		{
		}

        public ProjectTranslationDocumentInfo[] TranslationViewInfos
        {
            // Because of the 'as' cast, this is null whenever DataItem holds anything other than a
            // ProjectTranslationDocumentInfo array.
            get { return DataItem as ProjectTranslationDocumentInfo[]; }
		}

		public static string GetContextMenuItemName( string propertyName, LanguageMode mode )
		{
            bool isLocalProject = false;

            // Any missing link in this chain leaves isLocalProject false, so the base class name
            // is used.
            if (ClientApplication.Instance.CurrentProjectDocument != null
                && ClientApplication.Instance.CurrentProjectDocument.DocumentControl != null
                && ClientApplication.Instance.CurrentProjectDocument.DocumentControl.Document != null)
            {
                isLocalProject = ClientApplication.Instance.CurrentProjectDocument.DocumentControl.Document
                    .IsLocalCopyProject;
            }

            if ((propertyName == "Translator"
				|| propertyName == "Reviewer1"
				|| propertyName == "Reviewer2") & isLocalProject)
            {
                return "NA";
            }
            return TranslationDisplayedRecordBase.GetContextMenuItemName(propertyName, mode);
		}

		/// <summary>
		/// Returns display index, visibility and width for one column; unknown property names get
		/// (-1, false, 0), and modes other than SelectedLang and AllLangs get null.
		/// </summary>
		public static DataGridViewColumnSettings GetDefaultColumnSettings(
			string propertyName,
			int gridWidth,
			LanguageMode mode,
			ushort maxEditableDocumentAssignmentRole,
			bool onlineDocumentProject,
			bool userIsPMInOnlineProject)
		{
			// The name column takes a fifth of the grid but at least 180: gridWidth 600 gives 120,
			// raised to 180; gridWidth 1200 gives 240.
			int documentName = gridWidth / 5;

			if (documentName < 180)
				documentName = 180;

			int segmentCount = 40;
			int status = 60;
			int handoffStatus = 25;
			int comments = 25;
			int personColumnWidth;

			// Master and LocalCopy projects both count as local here; this flag decides whether
			// the Deadline column is shown and counted in the width split.
			bool localCopy = ClientApplication.Instance.CurrentProjectDocument != null &&
							( ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Master 
							|| ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.Type == ProjectType.LocalCopy);

			Edition strongestEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			// Person and handoff columns are only laid out when the strongest edition's type is
			// above 3; a missing edition means false.
			bool fourColumnView = strongestEdition != null && (int)strongestEdition.EditionType > 3;

			if (mode == LanguageMode.SelectedLang)
			{
				if (!onlineDocumentProject)
				{
					if (fourColumnView)
					{
						// Counts the roles reached by the highest editable role, giving 0 to 3
						// visible person columns; each brings a matching handoff column.
						int visiblePersonColumnCount = 0;
						if (maxEditableDocumentAssignmentRole >= 1000)
							visiblePersonColumnCount++;
						if (maxEditableDocumentAssignmentRole >= 2000)
							visiblePersonColumnCount++;
						if (maxEditableDocumentAssignmentRole >= 3000)
							visiblePersonColumnCount++;

						// The divisor works out to n+2 for local copies (Deadline, LastChanged, n
						// persons) and n+1 otherwise, so it is never zero. Example: gridWidth
						// 1200, name 240, n=3, localCopy: (1200-240-40-60-75)/5 = 157.
						personColumnWidth = (gridWidth - documentName - segmentCount - status - (visiblePersonColumnCount * handoffStatus)) /
							(localCopy ? 5 - (3 - visiblePersonColumnCount) : 4 - (3 - visiblePersonColumnCount));
					}
					else
					{
						// Without the four-column view only Deadline (local copies) and
						// LastChanged share what is left, after the comments column is also taken
						// out.
						personColumnWidth = (gridWidth - documentName - comments - segmentCount - status) / (localCopy ? 2 : 1);
					}

					switch (propertyName)
					{
						// Name and Comments both get display index 0.
						case "Name":
							return new DataGridViewColumnSettings( 0, true, documentName );
						case "Comments":
							return new DataGridViewColumnSettings(0, true, comments);
						case "SegmentNumber":
							return new DataGridViewColumnSettings( 1, true, segmentCount );
						case "StatusPercent":
							return new DataGridViewColumnSettings( 2, true, status );
                        case "Deadline":
							return new DataGridViewColumnSettings( 3, localCopy, personColumnWidth );
                        case "Translator":
							// These visibility tests use the same 1000/2000/3000 thresholds as the
							// count above, so the width split matches the columns actually shown.
							return new DataGridViewColumnSettings( 4, (fourColumnView) && !(maxEditableDocumentAssignmentRole < 1000), personColumnWidth );
						case "TranslatorHoStatus":
							return new DataGridViewColumnSettings(5, (fourColumnView) && !(maxEditableDocumentAssignmentRole < 1000), handoffStatus);
						case "Reviewer1":
							return new DataGridViewColumnSettings(6, (fourColumnView) && !(maxEditableDocumentAssignmentRole < 2000), personColumnWidth);
						case "Reviewer1HoStatus":
							return new DataGridViewColumnSettings(7, (fourColumnView) && !(maxEditableDocumentAssignmentRole < 2000), handoffStatus);
						case "Reviewer2":
							return new DataGridViewColumnSettings(8, (fourColumnView) && !(maxEditableDocumentAssignmentRole < 3000), personColumnWidth);
						case "Reviewer2HoStatus":
							return new DataGridViewColumnSettings(9, (fourColumnView) && !(maxEditableDocumentAssignmentRole < 3000), handoffStatus);
						case "LastChanged":
							return new DataGridViewColumnSettings( 10, true, personColumnWidth );
						default:
							return new DataGridViewColumnSettings( -1, false, 0 );
					}
				}
				else
				{
					// A PM in an online project sees only the name, comments, segment and status
					// columns, and the name column takes all the remaining width.
					if (userIsPMInOnlineProject)
					{
						switch (propertyName)
						{
							case "Name":
								// Example: gridWidth 1000 gives 1000-40-60-25 = 875 for the name
								// column.
								return new DataGridViewColumnSettings(0, true, gridWidth - segmentCount - status - comments);
							case "Comments":
								return new DataGridViewColumnSettings(0, true, comments);
							case "SegmentNumber":
								return new DataGridViewColumnSettings(1, true, segmentCount);
							case "StatusPercent":
								return new DataGridViewColumnSettings(2, true, status);
							default:
								return new DataGridViewColumnSettings(-1, false, 0);
						}
					}
                    
                    // Other online users always see Deadline and LastChanged, which split the
                    // leftover width in half.
                    personColumnWidth = (gridWidth - documentName - comments - segmentCount - status) / 2;
					switch (propertyName)
					{
						case "Name":
							return new DataGridViewColumnSettings(0, true, documentName);
						case "Comments":
							return new DataGridViewColumnSettings(0, true, comments);
						case "SegmentNumber":
							return new DataGridViewColumnSettings(1, true, segmentCount);
						case "StatusPercent":
							return new DataGridViewColumnSettings(2, true, status);
						case "Deadline":
							return new DataGridViewColumnSettings(3, true, personColumnWidth);
						case "LastChanged":
							return new DataGridViewColumnSettings(4, true, personColumnWidth);
						default:
							return new DataGridViewColumnSettings(-1, false, 0);
					}
				}
			}
			else if (mode == LanguageMode.AllLangs)
			{
				if (!onlineDocumentProject)
				{
					// LastChanged and TargetLanguage always share the leftover width, and Deadline
					// joins them only for local copies; Comments is not listed, so it falls to the
					// hidden default.
					personColumnWidth = (gridWidth - status - documentName - segmentCount) / (localCopy ? 3 : 2);
					switch (propertyName)
					{
						case "Name":
							return new DataGridViewColumnSettings( 0, true, documentName );
						case "SegmentNumber":
							return new DataGridViewColumnSettings( 1, true, segmentCount );
						case "StatusPercent":
							return new DataGridViewColumnSettings( 2, true, status );
                        case "Deadline":
							return new DataGridViewColumnSettings( 3, localCopy, personColumnWidth );
						case "LastChanged":
							return new DataGridViewColumnSettings( 4, true, personColumnWidth );
						case "TargetLanguage":
							return new DataGridViewColumnSettings( 5, true, personColumnWidth );
						default:
							return new DataGridViewColumnSettings( -1, false, 0 );
					}
				}
				else
				{
					// TargetLanguage gets the grid width minus only the status and segment
					// columns.
					personColumnWidth = gridWidth - status - segmentCount;
					switch (propertyName)
					{
						case "Name":
							return new DataGridViewColumnSettings( 0, true, documentName );
						case "SegmentNumber":
							return new DataGridViewColumnSettings( 1, true, segmentCount );
						case "StatusPercent":
							return new DataGridViewColumnSettings( 2, true, status );
						case "TargetLanguage":
							return new DataGridViewColumnSettings( 3, true, personColumnWidth );
						default:
							return new DataGridViewColumnSettings( -1, false, 0 );
					}
				}
			}
			// Only reached for a mode that is neither SelectedLang nor AllLangs.
			return null;
		}
    }
}
