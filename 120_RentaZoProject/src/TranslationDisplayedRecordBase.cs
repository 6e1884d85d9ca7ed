/*
 * Models one row of a grid of translation documents: a fixed snapshot of name, segment count,
 * three confirmation percentages, deadline, the translator and two reviewers with a handoff status
 * byte each, last change time, target language and the document infos behind the row. Properties
 * marked GridColumn turn these fields into grid cell text or images. Only the three user setters
 * change state after construction, and each change raises PropertyChanged and then
 * UserAssignmentChanged. Static helpers give column header text and context-menu labels, and
 * SetTooltips sets header tooltips and hooks CellFormatting so that each cell tooltip is built
 * from the record bound to its row.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Framework;

using System.Drawing;
using RentaZo.CoreStructures;
using RentaZo.Security.Model;

using RentaZo.Application;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project {
	/// <summary>
	/// All fields are set once by the constructor; afterwards only Translator, Reviewer1 and
	/// Reviewer2, through their setters, change a field.
	/// </summary>
	[Serializable]
	public class TranslationDisplayedRecordBase {
		protected string name;
		protected int segmentNumber;
		/// <summary>
		/// Percentages for translation and the two review stages; -1 in any one of the three turns
		/// both the StatusPercent cell and its tooltip into n/a.
		/// </summary>
		protected double statusConfirmedPercent;
		protected double rev1ConfirmedPercent;
		protected double rev2ConfirmedPercent;
		/// <summary>
		/// A minimum timestamp here is shown as a resource text instead of a date.
		/// </summary>
		protected TimeStamp deadline;
		protected string translator;
		/// <summary>
		/// Handoff status bytes: the status image getters accept only 0, 1, 2, 4 and 8 and throw
		/// for any other value, and a non-empty user assignment forces the matching byte to 1.
		/// </summary>
		protected byte translatorHoStatus;
		protected string reviewer1;
		protected byte reviewer1HoStatus;
		protected string reviewer2;
		protected byte reviewer2HoStatus;
		protected TimeStamp lastChanged;
		protected string targetLanguage;
		protected bool hasTopic;
		/// <summary>
		/// Document infos behind the row; TranslationDocInfos reinterprets this array and
		/// HasComments reads through it.
		/// </summary>
		protected RentaZo.CoreStructures.IDocumentInfo[] dataItem;

		/// <summary>
		/// Raised right after PropertyChanged whenever a user setter really changes its value, with
		/// this record as sender and null event args.
		/// </summary>
		public event EventHandler UserAssignmentChanged;

		/// <summary>
		/// Stores every argument as is, with no checks, so a bad handoff byte only shows up when
		/// its status image is read and an unsuitable dataItem array only when HasComments is read.
		/// </summary>
		public TranslationDisplayedRecordBase(string name, int segmentNumber, double statusConfirmedPercent, double rev1ConfirmedPercent, double rev2ConfirmedPercent, TimeStamp deadline,
			string translator, byte translatorHoStatus, string reviewer1, byte reviewer1HoStatus, string reviewer2, byte reviewer2HoStatus,
			TimeStamp lastChanged, string targetLanguage, bool hasTopic, RentaZo.CoreStructures.IDocumentInfo[] dataItem) {
			this.name = name;
			this.segmentNumber = segmentNumber;
			this.statusConfirmedPercent = statusConfirmedPercent;
			this.rev1ConfirmedPercent = rev1ConfirmedPercent;
			this.rev2ConfirmedPercent = rev2ConfirmedPercent;
			this.deadline = deadline;
			this.translator = translator;
			this.translatorHoStatus = translatorHoStatus;
			this.reviewer1 = reviewer1;
			this.reviewer1HoStatus = reviewer1HoStatus;
			this.reviewer2 = reviewer2;
			this.reviewer2HoStatus = reviewer2HoStatus;
			this.lastChanged = lastChanged;
			this.targetLanguage = targetLanguage;
			this.hasTopic = hasTopic;
			this.dataItem = dataItem;
		}

		/// <summary>
		/// Virtual members that return null or an empty string here are for derived records to
		/// override.
		/// </summary>
		public virtual Image Status {
			get {
				return null; // Not supported
			}
		}

		[GridColumn(ColumnType.TextBox, true)]
		public string Name {
			get { return this.name; }
		}

		[GridColumn(ColumnType.TextBox, true)]
		public int SegmentNumber {
			get { return this.segmentNumber; }
		}

		[GridColumn(ColumnType.TextBox, true)]
		public virtual string StatusPercent {
			get {
				// -1 marks a percentage that is not available. If any of the three is -1
				// the whole cell reads n/a.
				if (this.statusConfirmedPercent == -1 || this.rev1ConfirmedPercent == -1 || this.rev2ConfirmedPercent == -1) {
					return "n/a";
				} else {
					// The int casts truncate, so 99.9, 50.5 and 0 read 99% / 50% / 0%, while the
					// cell tooltip keeps two decimals.
					return string.Format("{0}% / {1}% / {2}%", (int)this.statusConfirmedPercent, (int)this.rev1ConfirmedPercent, (int)this.rev2ConfirmedPercent);
				}
			}
		}

		public virtual Image WorkflowStatus {
			get {
				return null; // Not supported
			}
		}

		[GridColumn(ColumnType.Image, true, false)]
		public Image Comments {
			get {
				// Two flags pick one of four images: a topic with every comment deleted gives
				// tbTopic, and neither comments nor topic gives tbEmpty.
				if (this.HasComments && this.HasTopic) {
					return ImageProviderProxy.GetImage(ImageName.tbComment);
				} else if (!this.HasComments && this.HasTopic) {
					return ImageProviderProxy.GetImage(ImageName.tbTopic); ;
				} else if (this.HasComments && !this.HasTopic) {
					return ImageProviderProxy.GetImage(ImageName.tbCommentNoTopic);
				} else {
					return ImageProviderProxy.GetImage(ImageName.tbEmpty);
				}
			}
		}

		[GridColumn(ColumnType.TextBox, true)]
		public string Deadline {
			get {
				// Any other deadline is converted to local time and formatted with the current
				// culture.
				if (this.deadline.IsMinTimeStamp) {
					return RentaZoResourceManager.Instance.GetString("TranslationSettingsDataGrid.SpecialValues.LastChangedIsMinimum");
				} else {
					return this.deadline.AsLocalDateTime().ToString();
				}
			}
		}

		/// <summary>
		/// Returns the raw timestamp, since Deadline only gives display text.
		/// </summary>
		public TimeStamp GetDeadlineTimeStamp() {
			return this.deadline;
		}

		public virtual string Users {
			get { return null; /* Not supported */ }
		}

		public virtual Image TranslatorAssignmentStatus {
			get {
				return null; // Not supported
			}
		}

		[GridColumn(ColumnType.ComboBox, false)]
		public string Translator {
			get { return this.translator; }
			set {
				// String inequality is ordinal, so assigning the same name again raises no events.
				if (this.translator != value) {
					this.translator = value;
					// Assigning null or an empty string clears the translator but leaves the
					// previous handoff status unchanged.
					if (!string.IsNullOrEmpty(this.translator)) {
						this.translatorHoStatus = 1;
					}
					// Both events fire after the fields are updated, PropertyChanged first.
					this.onPropertyChanged("Translator");
					this.onUserAssignmentChanged();
				}
			}
		}

		public virtual string LocalCopyTranslator {
			get {
				return null; // Not supported
			}
		}

		[GridColumn(ColumnType.Image, true, false)]
		public Image TranslatorHoStatus {
			get {
				// Maps 0, 1, 2, 4 and 8 to not started, in progress, done, delivered and returned
				// images; 3, 5, 6, 7 or anything above 8 throws InvalidOperationException.
				if (this.translatorHoStatus == 0) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffNotStarted);
				} else if (this.translatorHoStatus == 1) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffInProgress);
				} else if (this.translatorHoStatus == 2) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffDone);
				} else if (this.translatorHoStatus == 4) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffDelivered);
				} else if (this.translatorHoStatus == 8) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffReturned);
				} else {
					throw new InvalidOperationException("Forgotten handoff/deliver status: " + this.translatorHoStatus);
				}
			}
		}

		/// <summary>
		/// Gives the raw byte, because the TranslatorHoStatus property returns an Image that can't
		/// be compared.
		/// </summary>
		public byte GetTranslatorHoStatusForComparison() {
			return this.translatorHoStatus;
		}

		public virtual Nullable<DateTime> TranslatorDeadline {
			get {
				return null; // Not supported
			}
			// Assigned values are ignored, so the getter keeps returning null.
			set {
				// Not supported.
			}
		}

		public virtual Image Reviewer1AssignmentStatus {
			get {
				return null; // Not supported
			}
		}

		[GridColumn(ColumnType.ComboBox, false)]
		public string Reviewer1 {
			get { return this.reviewer1; }
			// Follows the same rules as the Translator setter: no events for an equal value,
			// status 1 on a non-empty name, then PropertyChanged and UserAssignmentChanged.
			set {
				if (this.reviewer1 != value) {
					this.reviewer1 = value;
					if (!string.IsNullOrEmpty(this.reviewer1)) {
						this.reviewer1HoStatus = 1;
					}
					this.onPropertyChanged("Reviewer1");
					this.onUserAssignmentChanged();
				}
			}
		}

		public virtual string LocalCopyReviewer1 {
			get {
				return null; // Not supported
			}
		}

		[GridColumn(ColumnType.Image, true, false)]
		public Image Reviewer1HoStatus {
			get {
				// Uses the same byte-to-image mapping as TranslatorHoStatus, and throws for the
				// same unlisted values.
				if (this.reviewer1HoStatus == 0) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffNotStarted);
				} else if (this.reviewer1HoStatus == 1) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffInProgress);
				} else if (this.reviewer1HoStatus == 2) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffDone);
				} else if (this.reviewer1HoStatus == 4) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffDelivered);
				} else if (this.reviewer1HoStatus == 8) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffReturned);
				} else {
					throw new InvalidOperationException("Forgotten handoff/deliver status: " + this.reviewer1HoStatus);
				}
			}
		}

		/// <summary>
		/// Raw reviewer 1 byte, comparable where the Image property is not.
		/// </summary>
		public byte GetReviewer1HoStatusForComparison() {
			return this.reviewer1HoStatus;
		}

		public virtual Nullable<DateTime> Reviewer1Deadline {
			get {
				return null; // Not supported
			}
			set {
				// Not supported.
			}
		}

		public virtual Image Reviewer2AssignmentStatus {
			get {
				return null; // Not supported
			}
		}

		[GridColumn(ColumnType.ComboBox, false)]
		public string Reviewer2 {
			get { return this.reviewer2; }
			// Same rules as the Translator and Reviewer1 setters, applied to the second reviewer
			// fields.
			set {
				if (this.reviewer2 != value) {
					this.reviewer2 = value;
					if (!string.IsNullOrEmpty(this.reviewer2)) {
						this.reviewer2HoStatus = 1;
					}
					this.onPropertyChanged("Reviewer2");
					this.onUserAssignmentChanged();
				}
			}
		}

		public virtual string LocalCopyReviewer2 {
			get {
				return null; // Not supported
			}
		}

		[GridColumn(ColumnType.Image, true, false)]
		public Image Reviewer2HoStatus {
			get {
				// Same byte-to-image mapping as the other two status columns.
				if (this.reviewer2HoStatus == 0) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffNotStarted);
				} else if (this.reviewer2HoStatus == 1) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffInProgress);
				} else if (this.reviewer2HoStatus == 2) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffDone);
				} else if (this.reviewer2HoStatus == 4) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffDelivered);
				} else if (this.reviewer2HoStatus == 8) {
					return ImageProviderProxy.GetImage(ImageName.bHandoffReturned);
				} else {
					throw new InvalidOperationException("Forgotten handoff/deliver status: " + this.reviewer2HoStatus);
				}
			}
		}

		/// <summary>
		/// Raw reviewer 2 byte, comparable where the Image property is not.
		/// </summary>
		public byte GetReviewer2HoStatusForComparison() {
			return this.reviewer2HoStatus;
		}

		public virtual Nullable<DateTime> Reviewer2Deadline {
			get {
				return null; // Not supported
			}
			set {
				// Not supported.
			}
		}

		[GridColumn(ColumnType.TextBox, true)]
		public string LastChanged {
			get {
				// Shares Deadline's resource text for the minimum value, but other values go
				// through TimeStamp.ToString without the local time conversion Deadline uses.
				if (this.lastChanged.IsMinTimeStamp) {
					return RentaZoResourceManager.Instance.GetString("TranslationSettingsDataGrid.SpecialValues.LastChangedIsMinimum");
				} else {
					return this.lastChanged.ToString();
				}
			}
		}

		/// <summary>
		/// Returns the raw timestamp, since LastChanged only gives display text.
		/// </summary>
		public TimeStamp GetLastChangedTimeStamp() {
			return this.lastChanged;
		}

		[GridColumn(ColumnType.TextBox, true)]
		public string TargetLanguage {
			get { return this.targetLanguage; }
		}

		public virtual string ImportPath {
			get { return ""; }
		}

		public virtual string ExportPath {
			get { return ""; }
		}

		/// <summary>
		/// dataGridView_Tooltips compares UserRole against localized role names to pick a role
		/// tooltip.
		/// </summary>
		public virtual string UserRole {
			get { return ""; }
		}

		public virtual string Version {
			get { return ""; }
		}

		/// <summary>
		/// These three expose the raw percentages, which the tooltip handler tests for -1 and
		/// passes to GetProgressTooltip.
		/// </summary>
		public double StatusConfirmedPercent {
			get { return this.statusConfirmedPercent; }
		}

		public double StatusRev1ConfirmedPercent {
			get { return this.rev1ConfirmedPercent; }
		}

		public double StatusRev2ConfirmedPercent {
			get { return this.rev2ConfirmedPercent; }
		}

		public bool HasComments {
			get {
				// Only a row backed by exactly one document can report comments; zero or several
				// documents give false. Example: one document whose two comments are both deleted
				// gives false, since only a non-deleted comment counts.
				if (this.TranslationDocInfos.Length == 1) {
					return this.TranslationDocInfos[0].DocumentInfo.DocumentComments.Comments.Any(c => !c.IsDeleted);
				} else {
					return false;
				}
			}
		}

		public bool HasTopic {
			get { return this.hasTopic; }
		}

		public IDocumentInfo[] DataItem {
			get { return this.dataItem; }
		}

		public ProjectTranslationDocumentInfo[] TranslationDocInfos {
			// The as cast yields null unless the array's runtime type is
			// ProjectTranslationDocumentInfo[] or a derived array type, even if every element has
			// that type; HasComments needs a non-null result here.
			get { return this.dataItem as ProjectTranslationDocumentInfo[]; }
		}

		/// <summary>
		/// Maps a bound property name to its localized header text; SegmentNumber gets a literal #,
		/// and the three handoff status columns, Comments and unknown names get an empty header.
		/// </summary>
		public static string GetHeaderName(string propertyName) {
			switch (propertyName) {
				case "Name":
					return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Name");
				case "SegmentNumber":
					return "#";
				case "StatusPercent":
					return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.StatusPercent");
				case "Deadline":
					return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Deadline");
				case "Translator":
					return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Translator");
				case "TranslatorHoStatus":
					return "";
				case "Reviewer1":
					return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer1");
				case "Reviewer1HoStatus":
					return "";
				case "Reviewer2":
					return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer2");
				case "Reviewer2HoStatus":
					return "";
				case "LastChanged":
					return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.LastChanged");
				case "TargetLanguage":
					return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.TargetLangs");
				default:
					return "";
			}
		}

		/// <summary>
		/// Gives the label for a column in the show/hide header menu, or the literal NA when the
		/// current project, the user's edition and the mode give that column no label.
		/// </summary>
		public static string GetContextMenuItemName(string propertyName, LanguageMode mode) {
			bool itIsLocalCopy = false;
			bool userIsPMInOnlineProject = false;
			// Both flags stay false unless the current project document, its control and its
			// document all exist, so with no open project every column is treated as in a project
			// that is not a local copy.
			if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.DocumentControl != null && ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.DocumentControl.Document != null) {
				itIsLocalCopy = ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.DocumentControl.Document.IsLocalCopyProject;
				userIsPMInOnlineProject = ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.DocumentControl.Document.UserIsPMInOnlineProject;
			}

			RentaZo.Activator.Common.Edition strongestEdition = RentaZo.Common.Activation.ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
			// True only when an edition exists for the server product and its type compares above
			// Professional; it gates the three handoff status entries below.
			bool userIsPMOnline = strongestEdition != null && strongestEdition.EditionType > RentaZo.Activator.Common.Edition.EditionTypes.Professional;

			// SelectedLang mode can offer user and handoff columns; the other mode always returns
			// NA for those and offers TargetLanguage instead.
			if (mode == LanguageMode.SelectedLang) {
				switch (propertyName) {
					case "Name":
						return "NA";
					case "SegmentNumber":
						return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.SegmentNumber");
					case "Comments":
						return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Comments");
					case "StatusPercent":
						return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.StatusPercent");
					case "Deadline":
						// Outside a local copy the deadline label needs a Master or OnlineLSP
						// project; in a local copy it is shown unless the user is PM in the online
						// project.
						if (!itIsLocalCopy) {
							if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && 
								(((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Master || 
								((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineLSP)) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Deadline");
							} else {
								return "NA";
							}
						} else {
							if (userIsPMInOnlineProject) {
								return "NA";
							} else {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Deadline");
							}
						}
					case "Translator":
						if (!itIsLocalCopy) {
							// The three user columns need rising minimums of 1000, 2000 and 3000
							// from GetMaxDocumentAssignmentRole, so a value of 2000 labels
							// Translator and Reviewer1 but gives NA for Reviewer2.
							if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.GetMaxDocumentAssignmentRole() >= 1000) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Translator");
							} else {
								return "NA";
							}
						} else {
							// In a local copy the user columns are offered only to a PM of the
							// online project, the opposite of the Deadline rule.
							if (userIsPMInOnlineProject) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Translator");
							} else {
								return "NA";
							}
						}
					case "TranslatorHoStatus":
						// A handoff status column needs a project that is not a local copy, a
						// strong enough edition and the same role minimum as its user column;
						// otherwise it is NA.
						if (!itIsLocalCopy && userIsPMOnline) {
							if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.GetMaxDocumentAssignmentRole() >= 1000) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.TranslatorHoStatus");
							} else {
								return "NA";
							}
						} else {
							return "NA";
						}
					case "Reviewer1":
						if (!itIsLocalCopy) {
							if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.GetMaxDocumentAssignmentRole() >= 2000) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Reviewer1");
							} else {
								return "NA";
							}
						} else {
							if (userIsPMInOnlineProject) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Reviewer1");
							} else {
								return "NA";
							}
						}
					case "Reviewer1HoStatus":
						if (!itIsLocalCopy && userIsPMOnline) {
							if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.GetMaxDocumentAssignmentRole() >= 2000) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Reviewer1HoStatus");
							} else {
								return "NA";
							}
						} else {
							return "NA";
						}
					case "Reviewer2":
						if (!itIsLocalCopy) {
							if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.GetMaxDocumentAssignmentRole() >= 3000) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Reviewer2");
							} else {
								return "NA";
							}
						} else {
							if (userIsPMInOnlineProject) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Reviewer2");
							} else {
								return "NA";
							}
						}
					case "Reviewer2HoStatus":
						if (!itIsLocalCopy && userIsPMOnline) {
							if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.GetMaxDocumentAssignmentRole() >= 3000) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Reviewer2HoStatus");
							} else {
								return "NA";
							}
						} else {
							return "NA";
						}
					case "LastChanged":
						// LastChanged is offered outside local copies without any project type
						// check, and in a local copy only to users who are not PM in the online
						// project.
						if (!itIsLocalCopy) {
							return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.LastChanged");
						} else {
							if (userIsPMInOnlineProject) {
								return "NA";
							} else {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.LastChanged");
							}
						}
					case "TargetLanguage":
						return "NA";
					default:
						return "NA";
				}
			} else {
				switch (propertyName) {
					case "Name":
						return "NA";
					case "SegmentNumber":
						return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.SegmentNumber");
					case "Comments":
						return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Comments");
					case "StatusPercent":
						return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.StatusPercent");
					// Same project type check as SelectedLang mode, but a local copy always gets
					// NA here.
					case "Deadline":
						if (!itIsLocalCopy) {
							if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument != null && 
								(((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Master || 
								((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineLSP)) {
								return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Deadline");
							} else {
								return "NA";
							}
						} else {
							return "NA";
						}
					case "Translator":
						return "NA";
					case "TranslatorHoStatus":
						return "NA";
					case "Reviewer1":
						return "NA";
					case "Reviewer1HoStatus":
						return "NA";
					case "Reviewer2":
						return "NA";
					case "Reviewer2HoStatus":
						return "NA";
					case "LastChanged":
						// In this mode LastChanged is offered only outside local copies.
						if (!itIsLocalCopy) {
							return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.LastChanged");
						} else {
							return "NA";
						}
					case "TargetLanguage":
						return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.TargetLangs");
					default:
						return "NA";
				}
			}
		}

		/// <summary>
		/// Handlers receive null as their EventArgs, so they must not dereference it.
		/// </summary>
		protected void onUserAssignmentChanged() {
			if (this.UserAssignmentChanged != null) {
				this.UserAssignmentChanged(this, null);
			}
		}

		/// <summary>
		/// Raised by the three user setters with the changed property's name.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void onPropertyChanged(string propertyName) {
			if (this.PropertyChanged != null) {
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Header tooltips are set only for the listed DataPropertyName values, and other columns
		/// keep theirs. Call this once per grid, because each call adds another CellFormatting
		/// subscription.
		/// </summary>
		public static void SetTooltips(System.Windows.Forms.DataGridView dgv) {
			//Header tooltips
			foreach (DataGridViewColumn gc in dgv.Columns) {

				if (gc.DataPropertyName == "WorkflowStatus") {
					gc.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Tooltip");
				} else if (gc.DataPropertyName == "Status") {
					gc.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.Tooltip");
				} else if (gc.DataPropertyName == "SegmentNumber") {
					gc.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Tooltip");
				} else if (gc.DataPropertyName == "Comments") {
					gc.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentComments.Tooltip");
				} else if (gc.DataPropertyName == "Version") {
					gc.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Version.Tooltip");
				} else if (gc.DataPropertyName == "TranslatorAssignmentStatus") {
					gc.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("TranslatorAssignmentStatus.Tooltip");
				} else if (gc.DataPropertyName == "Reviewer1AssignmentStatus") {
					gc.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Reviewer1AssignmentStatus.Tooltip");
				} else if (gc.DataPropertyName == "Reviewer2AssignmentStatus") {
					gc.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Reviewer2AssignmentStatus.Tooltip");
				}
			}

			dgv.CellFormatting += new DataGridViewCellFormattingEventHandler(dataGridView_Tooltips);
		}

		/// <summary>
		/// Runs on every cell format and rebuilds that cell's tooltip; rows bound to anything other
		/// than TranslationDocDisplayedRecord keep their tooltips unchanged.
		/// </summary>
		private static void dataGridView_Tooltips(object sender, DataGridViewCellFormattingEventArgs e) {
			// Set the tooltip text for the cell.
			DataGridView currentDataGridView = sender as DataGridView;
			DataGridViewCell currentCell = currentDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
			
			if (currentDataGridView.Rows[e.RowIndex].DataBoundItem is TranslationDocDisplayedRecord) 
			{
				TranslationDocDisplayedRecord currentTranslationDocDisplayedRecord = currentDataGridView.Rows[e.RowIndex].DataBoundItem as TranslationDocDisplayedRecord;
				String filename = currentTranslationDocDisplayedRecord.Name;
				UInt16 workFlowStatus = currentTranslationDocDisplayedRecord.GetWorkflowStatus();
				int segmentNumber = currentTranslationDocDisplayedRecord.SegmentNumber;

				// The first chain handles StatusPercent and UserRole, and the second handles Name,
				// WorkflowStatus, SegmentNumber and Comments. A column matches at most one of
				// these names, so the two chains never overwrite each other.
				if (currentDataGridView.Columns[e.ColumnIndex].DataPropertyName == "StatusPercent") 
				{
					if (currentTranslationDocDisplayedRecord.StatusConfirmedPercent == -1 || currentTranslationDocDisplayedRecord.StatusRev1ConfirmedPercent == -1
						|| currentTranslationDocDisplayedRecord.StatusRev2ConfirmedPercent == -1) {
						currentCell.ToolTipText = "n/a";
					} else {
						currentCell.ToolTipText = GetProgressTooltip(currentTranslationDocDisplayedRecord.StatusConfirmedPercent, currentTranslationDocDisplayedRecord.StatusRev1ConfirmedPercent, currentTranslationDocDisplayedRecord.StatusRev2ConfirmedPercent);
					}
				} else if (currentDataGridView.Columns[e.ColumnIndex].DataPropertyName == "UserRole") {
					// Role names are compared as localized strings; if none matches, the cell
					// keeps its previous tooltip.
					if (currentTranslationDocDisplayedRecord.UserRole == RentaZoResourceManager.Instance.GetTrickyString("Project.LocalCopy.UserRole.Translator")) {
						currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Role.Translator.Tooltip");
					} else if (currentTranslationDocDisplayedRecord.UserRole == RentaZoResourceManager.Instance.GetTrickyString("Project.LocalCopy.UserRole.Reviewer1")) {
						currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Role.Reviewer1.Tooltip");
					} else if (currentTranslationDocDisplayedRecord.UserRole == RentaZoResourceManager.Instance.GetTrickyString("Project.LocalCopy.UserRole.Reviewer2")) {
						currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Role.Reviewer2.Tooltip");
					} else if (currentTranslationDocDisplayedRecord.UserRole == RentaZoResourceManager.Instance.GetTrickyString("Project.LocalCopy.UserRole.ProjectManager")) {
						currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Role.ProjectManager.Tooltip");
					}
				} 

				if (currentDataGridView.Columns[e.ColumnIndex].DataPropertyName == "Name") {
					currentCell.ToolTipText = filename;
				} else if (currentDataGridView.Columns[e.ColumnIndex].DataPropertyName == "WorkflowStatus") {
					// Only 0 and the multiples of 1000 up to 7000 have tooltips; any other value
					// leaves the cell's tooltip as it was.
					switch (workFlowStatus) {
						case 0:
							currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Unknown.Tooltip");
							break;
						case 1000:
							currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.TRNotStarted.Tooltip");
							break;
						case 2000:
							currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.TRInProgress.Tooltip");
							break;
						case 3000:
							currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R1NotStarted.Tooltip");
							break;
						case 4000:
							currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R1InProgress.Tooltip");
							break;
						case 5000:
							currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R2NotStarted.Tooltip");
							break;
						case 6000:
							currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R2InProgress.Tooltip");
							break;
						case 7000:
							currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Completed.Tooltip");
							break;
						default:
							break;
					}
				} else if (currentDataGridView.Columns[e.ColumnIndex].DataPropertyName == "SegmentNumber") {
					// The segment count is passed as a string into the localized format as {0}.
					currentCell.ToolTipText = String.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Value.Tooltip"), segmentNumber.ToString());
				}
				else if (currentDataGridView.Columns[e.ColumnIndex].DataPropertyName == "Comments")
				{
					// Mirrors the four cases of the Comments image, so the tooltip always matches
					// the icon shown.
					if (currentTranslationDocDisplayedRecord.HasComments && currentTranslationDocDisplayedRecord.HasTopic)
					{
						currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentComments.HasCommentsHasTopics.Tooltip");
					}
					else if (!currentTranslationDocDisplayedRecord.HasComments && currentTranslationDocDisplayedRecord.HasTopic)
					{
						currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentComments.NoCommentsHasTopics.Tooltip");
					}
					else if (currentTranslationDocDisplayedRecord.HasComments && !currentTranslationDocDisplayedRecord.HasTopic)
					{
						currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentComments.HasComments.Tooltip");
					}
					else
					{
						currentCell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentComments.NoComments.Tooltip");
					}
				}
			}
		}

		private static string GetProgressTooltip(double confirmedPercent, double rev1ConfirnedPercent, double rev2ConfirnedPercent) {			
			// Rounds each value to two decimals: 66.666 times 100 is 6666.6, Convert.ToInt32 gives
			// 6667, and dividing by 100 gives 66.67. Convert.ToInt32 rounds halves to even, so
			// 0.125 becomes 12.5, then 12, then 0.12.
			confirmedPercent = Convert.ToInt32(confirmedPercent * 100) / 100d;
			rev1ConfirnedPercent = Convert.ToInt32(rev1ConfirnedPercent * 100) / 100d;
			rev2ConfirnedPercent = Convert.ToInt32(rev2ConfirnedPercent * 100) / 100d;

			// The three rounded values fill {0}, {1} and {2} of the localized format, using the
			// current culture.
			return string.Format(RentaZoResourceManager.Instance.GetTrickyString("Progress.Tooltip"), confirmedPercent, rev1ConfirnedPercent, rev2ConfirnedPercent);
		}
	}
}
