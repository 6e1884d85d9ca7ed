/*
 * Adapts one or more server translation-document records into grid rows. Each public property
 * marked with TranslationDocDataGridViewColumnAttribute is a column, and its getter derives the
 * cell from the first bound item: status and assignment images, names, and deadlines in local
 * time. Static methods build the column list by reflection over those attributes, filtered by
 * LanguageMode, then add localized header and menu texts and default order, visibility and width.
 * GetColumnValues walks the same filtered property list, so its values line up with GetColumnInfos
 * by position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls;
using System.Drawing;
using System.Reflection;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its workflow/assignment records are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;
using DocumentAssignmentInfoCollection = RentaZo.Networking.Common.ServerProject.DocumentAssignmentInfoCollection2;
using ImageProvider = RentaZo.Controls.ImageProviderProxy;

namespace RentaZo.Project
{
	
	public class ServerTranslationDocDisplayedRecord : TranslationDocDisplayedRecordBase
	{
		/// <summary>
		/// Holds the documents shown by this row. Every per-cell getter reads only element 0,
		/// through DataBoundItem; Name also looks at the count.
		/// </summary>
		protected ServerProjectTranslationDocInfo[] dataBoundItems;

		/// <summary>
		/// Single-document row: wraps the item in a one-element array so that DataBoundItem and
		/// DataBoundItems work the same way as with the list constructor.
		/// </summary>
		public ServerTranslationDocDisplayedRecord(ServerProjectTranslationDocInfo sptdi, SourceConnectionInfo sourceConnectionInfo)
		{
			this.dataBoundItems = new ServerProjectTranslationDocInfo[] { sptdi };
			this.Initialize(new DocumentInfo[] { sptdi.DocumentInfo }, sourceConnectionInfo);
		}

		/// <summary>
		/// Multi-document row: keeps the items in list order, so the first list entry is the one
		/// every cell getter reads. An empty list gives an empty array, and any later access to
		/// DataBoundItem then throws IndexOutOfRangeException.
		/// </summary>
		public ServerTranslationDocDisplayedRecord(List<ServerProjectTranslationDocInfo> sptdis, SourceConnectionInfo sourceConnectionInfo)
		{
			this.dataBoundItems = sptdis.ToArray();

			// Projects each server item onto its DocumentInfo in the same order, so the base
			// initialisation sees the documents in the same positions as dataBoundItems.
			List<DocumentInfo> dis = new List<DocumentInfo>();
			foreach (ServerProjectTranslationDocInfo sptdi in sptdis)
			{
				dis.Add(sptdi.DocumentInfo);
			}

			this.Initialize(dis.ToArray(), sourceConnectionInfo);
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.Image, false, true, false, true)]
		public override System.Drawing.Image Status
		{
			get 
			{ 
				// A non-null Divisions array marks the document as split, so the row shows the
				// group image instead of the base status.
				if (this.DataBoundItem.Divisions != null)
				{
					return ImageProvider.GetImage(ImageName.Group);
				}
				else
				{
					return base.Status;
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.Image, false, true, false, true)]
		public virtual System.Drawing.Image WorkflowStatus
		{
			get
			{
				// Every workflow status needs its own branch. A status value without one throws
				// here, so adding a new status requires a new branch.
				// The current model keeps the document's workflow status as 071's stage codes (WorkflowStatuses,
				// as for a division: see ServerTranslationDocDivisionDisplayedRecord); the older order statuses
				// (None/Order/Shipping/Correction/Received/Postponed/Paid/Cancelled) are in no part.
				if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.Unknown)
				{
					return ImageProvider.GetImage(ImageName.WorkflowDocumentCreated);
				}
				else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.TrNotStarted)
				{
					return ImageProvider.GetImage(ImageName.WorkflowDocumentAssigned);
				}
				else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.TrInProgress)
				{
					return ImageProvider.GetImage(ImageName.WorkflowDocumentWorkInProgress);
				}
				else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.R1NotStarted)
				{
					return ImageProvider.GetImage(ImageName.WorkflowDocumentWorkCommitted);
				}
				else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.R1InProgress)
				{
					return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer1WorkInProgress);
				}
				else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.R2NotStarted)
				{
					return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer1WorkCommitted);
				}
				else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.R2InProgress)
				{
					return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer2Assigned);
				}
				else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.Completed)
				{
					return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer1WorkCommitted);
				}
				else
				{
					throw new InvalidOperationException("Forgotten workflow status: " + this.DataBoundItem.WorkflowInfo.WorkflowStatus.ToString());
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.TextBox, true, true, true, true)]
		public override string Name
		{
			get
			{
				// The division count is appended only when the row holds at most one document. For
				// example, base name "Manual" with 3 divisions shows "Manual: 3"; a multi-document
				// row shows the base name unchanged.
				if (this.DataBoundItems.Length <= 1 && this.DataBoundItem.Divisions != null)
				{
					return string.Format(
						"{0}: {1}",
						base.Name,
						this.DataBoundItem.Divisions.Length
					);
				}
				else
				{
					return base.Name;
				}
			}
		}

		/// <summary>
		/// Like the other overrides that only return the base value, this exists to carry the
		/// column attribute on a property declared in this class.
		/// </summary>
		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.TextBox, false, true, false, true)]
		public override string Version
		{
			get
			{
				return base.Version;
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.TextBox, true, true, true, true)]
		public override int SegmentNumber
		{
			get
			{
				return base.SegmentNumber;
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.TextBox, true, true, true, true)]
		public override string StatusPercent
		{
			get
			{
				return base.StatusPercent;
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.Image, false, true, false, true, false)]
		public virtual System.Drawing.Image TranslatorAssignmentStatus
		{
			get
			{
				// The checks run in a fixed order: split documents show the group image first,
				// then group-assigned ones show the group-row image, and only otherwise the
				// per-role assignment for role id 1000 is inspected. The two reviewer status
				// columns repeat this order with role ids 2000 and 3000.
				if (this.DataBoundItem.Divisions != null)
				{
					return ImageProvider.GetImage(ImageName.Group);
				}
				else if (this.DataBoundItem.GroupAssignment != null)
				{
					return ImageProvider.GetImage(ImageName.GroupRow);
				}
				else
				{
					return GetDocumentAssignmentStatus(this.DataBoundItem.Assignments, 1000);
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.MultipleUserAssignment, false, true, true, false)]
		public virtual string Translator
		{
			get
			{
				// A group assignment takes precedence over the per-user name. The group name is
				// prefixed with the fixed marker "#&@", which lets the group be told apart from a
				// user name in the same column. Reviewer1 and Reviewer2 use the same rule.
				if (this.DataBoundItem.GroupAssignment != null)
				{
					string groupName = this.DataBoundItem.GroupAssignment.Group.GroupName;
					return "#&@" + groupName;
				}
				else
				{
					return this.DataBoundItem.TranslatorName;
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.DateTimePicker, false, true, true, false)]
		public virtual DateTime? TranslatorDeadline
		{
			get
			{
				// The group deadline is a non-nullable DateTime, so a group-assigned row always
				// has a deadline. ToLocalTime treats a value whose Kind is Unspecified as UTC.
				if (this.DataBoundItem.GroupAssignment != null)
				{
					DateTime groupDeadline = this.DataBoundItem.GroupAssignment.Deadline;
					return groupDeadline.ToLocalTime();
				}
				else
				{
					// A missing per-user deadline stays null rather than becoming a default date.
					// Only a present value is converted to local time.
					DateTime? deadline = this.DataBoundItem.TranslatorDeadline;
					return (deadline == null) ? null : (new DateTime?(this.DataBoundItem.TranslatorDeadline.Value.ToLocalTime()));
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.Image, false, true, false, true, false)]
		public virtual System.Drawing.Image Reviewer1AssignmentStatus
		{
			get
			{
				if (this.DataBoundItem.Divisions != null)
				{
					return ImageProvider.GetImage(ImageName.Group);
				}
				else if (this.DataBoundItem.GroupAssignment != null)
				{
					return ImageProvider.GetImage(ImageName.GroupRow);
				}
				else
				{
					return GetDocumentAssignmentStatus(this.DataBoundItem.Assignments, 2000);
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.SingleUserAssignment, false, true, true, false)]
		public virtual string Reviewer1
		{
			get
			{
				if (this.DataBoundItem.GroupAssignment != null)
				{
					string groupName = this.DataBoundItem.GroupAssignment.Group.GroupName;
					return "#&@" + groupName;
				}
				else
				{
					return this.DataBoundItem.Reviewer1Name;
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.DateTimePicker, false, true, true, false)]
		public virtual DateTime? Reviewer1Deadline
		{
			get
			{
				if (this.DataBoundItem.GroupAssignment != null)
				{
					DateTime groupDeadline = this.DataBoundItem.GroupAssignment.Deadline;
					return groupDeadline.ToLocalTime();
				}
				else
				{
					DateTime? deadline = this.DataBoundItem.Reviewer1Deadline;
					return (deadline == null) ? null : (new DateTime?(this.DataBoundItem.Reviewer1Deadline.Value.ToLocalTime()));
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.Image, false, true, false, true, false)]
		public virtual System.Drawing.Image Reviewer2AssignmentStatus
		{
			get
			{
				if (this.DataBoundItem.Divisions != null)
				{
					return ImageProvider.GetImage(ImageName.Group);
				}
				else if (this.DataBoundItem.GroupAssignment != null)
				{
					return ImageProvider.GetImage(ImageName.GroupRow);
				}
				else
				{
					return GetDocumentAssignmentStatus(this.DataBoundItem.Assignments, 3000);
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.SingleUserAssignment, false, true, true, false)]
		public virtual string Reviewer2
		{
			get
			{
				if (this.DataBoundItem.GroupAssignment != null)
				{
					string groupName = this.DataBoundItem.GroupAssignment.Group.GroupName;
					return "#&@" + groupName;
				}
				else
				{
					return this.DataBoundItem.Reviewer2Name;
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.DateTimePicker, false, true, true, false)]
		public virtual DateTime? Reviewer2Deadline
		{
			get
			{
				if (this.DataBoundItem.GroupAssignment != null)
				{
					DateTime groupDeadline = this.DataBoundItem.GroupAssignment.Deadline;
					return groupDeadline.ToLocalTime();
				}
				else
				{
					DateTime? deadline = this.DataBoundItem.Reviewer2Deadline;
					return (deadline == null) ? null : (new DateTime?(this.DataBoundItem.Reviewer2Deadline.Value.ToLocalTime()));
				}
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.TextBox, true, true, true, true)]
		public override string ImportPath
		{
			get
			{
				return base.ImportPath;
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.TextBox, false, true, true, true)]
		public virtual string ExportPath
		{
			get
			{
                return this.DataBoundItem.ExportPath;
			}
		}

		[TranslationDocDataGridViewColumnAttribute(TranslationDocDataGridViewColumnType.TextBox, true, false, true, true)]
		public override string TargetLanguages
		{
			get
			{
				return base.TargetLanguages;
			}
		}

		/// <summary>
		/// The exact-type comparison makes every subclass report false, whatever its Divisions;
		/// only a plain document record with divisions counts as a group.
		/// </summary>
		public override bool IsGroup
		{
			get
			{
				return this.GetType() == typeof(ServerTranslationDocDisplayedRecord) && dataBoundItems[0].Divisions != null;
			}
		}

		/// <summary>
		/// This override and ProofreadPercent carry no column attribute of their own, so the
		/// reflection in GetColumnValues and GetColumnInfos skips them.
		/// </summary>
		public override double ConfirmedPercent
		{
			get
			{
				return base.ConfirmedPercent;
			}
		}

		public override double ProofreadPercent
		{
			get
			{
				return base.ProofreadPercent;
			}
		}

		/// <summary>
		/// These are shared, settable static row colours. ColorUndef and ColorNotStarted hold the
		/// same RGB value.
		/// </summary>
		public static Color ColorUndef = Color.FromArgb(210, 215, 220);

		public static Color ColorReady = Color.FromArgb(200, 240, 175);
		public static Color ColorNone = Color.White;

        public static Color ColorProgress = Color.FromArgb(180, 225, 240);
		public static Color ColorNotStarted = Color.FromArgb(210, 215, 220);
		public static Color ColorOverdue = Color.FromArgb(235, 190, 180);

		public static Color ColorGroupRow = Color.FromArgb(255, 228, 136);

		/// <summary>
		/// This is the item that every cell getter reads. It throws IndexOutOfRangeException if the
		/// row was built from an empty list.
		/// </summary>
		public ServerProjectTranslationDocInfo DataBoundItem
		{
			get
			{
				return this.dataBoundItems[0];
			}
		}

		public ServerProjectTranslationDocInfo[] DataBoundItems
		{
			get
			{
				return this.dataBoundItems;
			}
		}

		/// <summary>
		/// Returns cell values in the same property order and with the same mode filter as
		/// GetColumnInfos, so value i belongs to column i. Each getter runs here, so a getter that
		/// throws, such as WorkflowStatus on an unlisted status, fails the whole row.
		/// </summary>
		public List<object> GetColumnValues(LanguageMode languageMode)
		{
			List<object> values = new List<object>();

			// Properties are taken from this exact type, not from GetType(), so properties that
			// only a subclass declares never become columns.
			foreach (PropertyInfo pi in typeof(ServerTranslationDocDisplayedRecord).GetProperties())
			{
				// PropertyInfo.GetCustomAttributes ignores its inherit argument, so only
				// attributes declared on this class's own property declarations count. That is why
				// pass-through overrides such as Version redeclare the attribute.
				object[] attributes = pi.GetCustomAttributes(typeof(TranslationDocDataGridViewColumnAttribute), true);

				if (attributes.Length == 0)
				{
					continue;
				}

				TranslationDocDataGridViewColumnAttribute tdgvca = attributes[0] as TranslationDocDataGridViewColumnAttribute;
				// A property is included when its attribute's flag for the requested mode is set.
				// The two modes are checked independently, so one property can appear in both.
				if (
					(languageMode == LanguageMode.AllLangs && tdgvca.VisibleInAllLangMode) ||
					(languageMode == LanguageMode.SelectedLang && tdgvca.VisibleInSelectedLangMode)
				)
				{
					values.Add(pi.GetValue(this, null));
				}
			}

			return values;
		}

		protected System.Drawing.Image GetDocumentAssignmentStatus(DocumentAssignmentInfoCollection documentAssignments, ushort roleId)
		{
			// Looks up the assignment for the given role id and picks an image by its runtime
			// type. A null entry fails every type test and falls through to the final else.
			if (documentAssignments[roleId] is NoUserAssignmentInfo)
			{
				return ImageProvider.GetImage(ImageName.UnassignedRole);
			}
			else if (documentAssignments[roleId] is SingleUserRoleAssignmentDetailsInfo)
			{
				return ImageProvider.GetImage(ImageName.AssignedRole);
			}
			else if (documentAssignments[roleId] is BiddingDocumentAssignmentDetailsInfo)
			{
				BiddingDocumentAssignmentDetailsInfo biddingAssignment = documentAssignments[roleId] as BiddingDocumentAssignmentDetailsInfo;
				// For bidding, only DocTaken and Rejected have their own images. DocTaken reuses
				// the ordinary assigned-role image.
				switch (biddingAssignment.BiddingStatus)
				{
					case BiddingStatus.DocTaken: return ImageProvider.GetImage(ImageName.AssignedRole);
					case BiddingStatus.Rejected: return ImageProvider.GetImage(ImageName.BiddingRejected);
					// (the older BiddingStatus.Done, which showed ImageName.BiddingDone, has no current bidding state of that meaning: 062's BiddingStatus)
					// Every bidding status other than Accepted, Rejected and Done shows the
					// checkmark image.
					default: return ImageProvider.GetImage(ImageName.BiddingCheckmark);
				}
			}
			else
			{
				// Any assignment type not tested above gets the group-row image.
				return ImageProvider.GetImage(ImageName.GroupRow);
			}
		}

		/// <summary>
		/// Builds the column descriptions with the same reflection and filter as GetColumnValues.
		/// Each included property must have a case in getLocalizedTexts for the mode, or that
		/// method throws ApplicationException and no list is returned.
		/// </summary>
		public static List<TranslationDocDataGridViewColumnInfo> GetColumnInfos(LanguageMode languageMode)
		{
			List<TranslationDocDataGridViewColumnInfo> columns = new List<TranslationDocDataGridViewColumnInfo>();

			foreach (PropertyInfo pi in typeof(ServerTranslationDocDisplayedRecord).GetProperties())
			{
				object[] attributes = pi.GetCustomAttributes(typeof(TranslationDocDataGridViewColumnAttribute), true);

				if (attributes.Length == 0)
				{
					continue;
				}

				TranslationDocDataGridViewColumnAttribute tdgvca = attributes[0] as TranslationDocDataGridViewColumnAttribute;
				if (
					(languageMode == LanguageMode.AllLangs && tdgvca.VisibleInAllLangMode) ||
					(languageMode == LanguageMode.SelectedLang && tdgvca.VisibleInSelectedLangMode)
				)
				{
					string header;
					string contextMenuItemName;
					getLocalizedTexts(languageMode, pi.Name, out header, out contextMenuItemName);

					columns.Add(new TranslationDocDataGridViewColumnInfo(
						pi.Name,
						tdgvca.ColumnType,
						tdgvca.ResizableColumn,
						tdgvca.ReadonlyColumn,
						tdgvca.SortableColumn,
						header,
						contextMenuItemName
					));
				}
			}

			return columns;
		}

		/// <summary>
		/// Fills in display index, visibility and width for one column, recomputing the whole
		/// layout on each call. Fixed-width columns keep their constants; the remaining width is
		/// split evenly into temp for the text and date columns.
		/// </summary>
		public static TranslationDocDataGridViewColumnInfo GetDefaultColumnSettings(TranslationDocDataGridViewColumnInfo columnInfo, int gridWidth, LanguageMode languageMode)
		{
			// The name column takes a fifth of the grid, but never less than 180, before any
			// trimming below.
			int normalNameWidth = gridWidth / 5;
			if (normalNameWidth < 180)
			{
				normalNameWidth = 180;
			}
			int statusImageWidth = 25;
			int numberColumnWidth = 40;
			int statusPercentColumnWidth = 60;
			int versionColumnWidth = 30;
			int temp, sum;

			if (languageMode == LanguageMode.SelectedLang)
			{
				// In SelectedLang mode there are five image columns and six columns of width temp.
				// For example, gridWidth 1000 gives name 200, temp (1000-455)/6 = 90 and sum 995;
				// since 995 > 994, the name column is trimmed by 1 to 199.
				temp = (gridWidth - 5 * statusImageWidth - normalNameWidth - numberColumnWidth - versionColumnWidth - statusPercentColumnWidth) / 6;
				sum = 6 * temp + 5 * statusImageWidth + normalNameWidth + numberColumnWidth + versionColumnWidth + statusPercentColumnWidth;
				// Integer division can only round temp down, so any overshoot comes from the 180
				// minimum on the name column. Trimming the name makes the total exactly gridWidth
				// - 6.
				if (sum > gridWidth - 6)
				{
					normalNameWidth -= sum - gridWidth + 6;
				}

				switch (columnInfo.PropertyName)
				{
					case "Status":
						columnInfo.DisplayIndex = 0;
						columnInfo.Visible = true;
						columnInfo.Width = statusImageWidth;
						break;

					case "WorkflowStatus":
						columnInfo.DisplayIndex = 1;
						columnInfo.Visible = true;
						columnInfo.Width = statusImageWidth;
						break;

					case "Name":
						columnInfo.DisplayIndex = 2;
						columnInfo.Visible = true;
						columnInfo.Width = normalNameWidth;
						break;

					case "Version":
						columnInfo.DisplayIndex = 3;
						columnInfo.Visible = true;
						columnInfo.Width = versionColumnWidth;
						break;

					case "SegmentNumber":
						columnInfo.DisplayIndex = 4;
						columnInfo.Visible = true;
						columnInfo.Width = numberColumnWidth;
						break;

					case "StatusPercent":
						columnInfo.DisplayIndex = 5;
						columnInfo.Visible = true;
						columnInfo.Width = statusPercentColumnWidth;
						break;

					case "TranslatorAssignmentStatus":
						columnInfo.DisplayIndex = 6;
						columnInfo.Visible = true;
						columnInfo.Width = statusImageWidth;
						break;

					case "Translator":
						columnInfo.DisplayIndex = 7;
						columnInfo.Visible = true;
						columnInfo.Width = temp;
						break;

					case "TranslatorDeadline":
						columnInfo.DisplayIndex = 8;
						columnInfo.Visible = true;
						columnInfo.Width = temp;
						break;

					case "Reviewer1AssignmentStatus":
						columnInfo.DisplayIndex = 9;
						columnInfo.Visible = true;
						columnInfo.Width = statusImageWidth;
						break;

					case "Reviewer1":
						columnInfo.DisplayIndex = 10;
						columnInfo.Visible = true;
						columnInfo.Width = temp;
						break;

					case "Reviewer1Deadline":
						columnInfo.DisplayIndex = 11;
						columnInfo.Visible = true;
						columnInfo.Width = temp;
						break;

					case "Reviewer2AssignmentStatus":
						columnInfo.DisplayIndex = 12;
						columnInfo.Visible = true;
						columnInfo.Width = statusImageWidth;
						break;

					case "Reviewer2":
						columnInfo.DisplayIndex = 13;
						columnInfo.Visible = true;
						columnInfo.Width = temp;
						break;

					case "Reviewer2Deadline":
						columnInfo.DisplayIndex = 14;
						columnInfo.Visible = true;
						columnInfo.Width = temp;
						break;

					// ImportPath and ExportPath get a display slot and a width but start hidden,
					// so the user can show them later without a new layout.
					case "ImportPath":
						columnInfo.DisplayIndex = 15;
						columnInfo.Visible = false;
						columnInfo.Width = temp;
						break;

					case "ExportPath":
						columnInfo.DisplayIndex = 16;
						columnInfo.Visible = false;
						columnInfo.Width = temp;
						break;

					// Any column that can be visible in SelectedLang mode must have a case here. A
					// new attributed property needs matching cases here and in getLocalizedTexts.
					default:
						throw new ApplicationException("Unexpected property name");
				}
			}
			else
			{
				// In AllLangs mode only ImportPath and TargetLanguages share the leftover width.
				// For example, gridWidth 1000 gives name 200, temp (1000-300)/2 = 350 and sum
				// 1000; this exceeds 994, so the name shrinks by 6 to 194.
				temp = (gridWidth - statusPercentColumnWidth - normalNameWidth - numberColumnWidth) / 2;
				sum = 2 * temp + statusPercentColumnWidth + normalNameWidth + numberColumnWidth;
				if (sum > gridWidth - 6)
				{
					normalNameWidth -= sum - gridWidth + 6;
				}

				switch (columnInfo.PropertyName)
				{
					case "Name":
						columnInfo.DisplayIndex = 0;
						columnInfo.Visible = true;
						columnInfo.Width = normalNameWidth;
						break;

					case "SegmentNumber":
						columnInfo.DisplayIndex = 1;
						columnInfo.Visible = true;
						columnInfo.Width = numberColumnWidth;
						break;

					case "StatusPercent":
						columnInfo.DisplayIndex = 2;
						columnInfo.Visible = true;
						columnInfo.Width = statusPercentColumnWidth;
						break;

					case "ImportPath":
						columnInfo.DisplayIndex = 3;
						columnInfo.Visible = true;
						columnInfo.Width = temp;
						break;

					case "TargetLanguages":
						columnInfo.DisplayIndex = 4;
						columnInfo.Visible = true;
						columnInfo.Width = temp;
						break;

					default:
						throw new ApplicationException("Unexpected property name");
				}
			}

			return columnInfo;
		}

		/// <summary>
		/// Index 0 is the first display slot: Status in SelectedLang mode and Name in AllLangs
		/// mode.
		/// </summary>
		public static short GetCollapseExpandColumnIndex()
		{
			return 0;
		}

		/// <summary>
		/// Supplies each column's header and its show/hide menu text. Image columns get an empty
		/// header and rely on the menu text. Name and the assignee columns get a null menu name.
		/// SegmentNumber uses the literal header "#".
		/// </summary>
		private static void getLocalizedTexts(LanguageMode languageMode, string dataPropertyName, out string header, out string contextMenuItemName)
		{
			if (languageMode == LanguageMode.SelectedLang)
			{
				switch (dataPropertyName)
				{
					case "Status": header = string.Empty; contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Status"); break;
					case "WorkflowStatus": header = string.Empty; contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.WorkflowStatus"); break;
					case "Name": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Name"); contextMenuItemName = null; break;
					case "Version": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Version"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Version"); break;
					case "SegmentNumber": header = "#"; contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.SegmentNumber"); break;
					case "StatusPercent": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.StatusPercent"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.StatusPercent"); break;
					case "TranslatorAssignmentStatus": header = string.Empty; contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.TRAssignmentStatus"); break;
					case "Translator": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Translator"); contextMenuItemName = null; break;
					case "TranslatorDeadline": header = Common.RentaZoResourceManager.Instance.GetString("SPSourceFilesControl.Headers.TranslatorDeadline"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("SPSourceFilesControl.ShowHideHeaderMenu.TranslatorDeadline"); break;
					case "Reviewer1AssignmentStatus": header = string.Empty; contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.R1AssignmentStatus"); break;
					case "Reviewer1": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer1"); contextMenuItemName = null; break;
					case "Reviewer1Deadline": header = Common.RentaZoResourceManager.Instance.GetString("SPSourceFilesControl.Headers.Reviewer1Deadline"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("SPSourceFilesControl.ShowHideHeaderMenu.Reviewer1Deadline"); break;
					case "Reviewer2AssignmentStatus": header = string.Empty; contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.R2AssignmentStatus"); break;
					case "Reviewer2": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer2"); contextMenuItemName = null; break;
					case "Reviewer2Deadline": header = Common.RentaZoResourceManager.Instance.GetString("SPSourceFilesControl.Headers.Reviewer2Deadline"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("SPSourceFilesControl.ShowHideHeaderMenu.Reviewer2Deadline"); break;
					case "ImportPath": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.ImportPath"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.ImportPath"); break;
					case "ExportPath": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.ExportPath"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.ExportPath"); break;
					default: throw new ApplicationException("Unexpected property name");
				}
			}
			else
			{
				// AllLangs mode knows only five columns. A property visible in that mode but
				// missing here throws ApplicationException.
				switch (dataPropertyName)
				{
					case "Name": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Name"); contextMenuItemName = null; break;
					case "SegmentNumber": header = "#"; contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.SegmentNumber"); break;
					case "StatusPercent": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.StatusPercent"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.StatusPercent"); break;
					case "ImportPath": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.ImportPath"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.ImportPath"); break;
					case "TargetLanguages": header = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.TargetLangs"); contextMenuItemName = Common.RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.TargetLangs"); break;
					default: throw new ApplicationException("Unexpected property name");
				}
			}
		}
	}
}
