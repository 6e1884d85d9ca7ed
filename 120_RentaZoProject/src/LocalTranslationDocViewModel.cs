/*
 * Presents one translation document, or one row-range division of a document, as a row in a
 * hierarchical list, with the document info held as the base model and read back through DocInfo.
 * Most properties are computed on each read from DocInfo and the owning ProjectDocument. The
 * Bind*Column flags depend on project type, on whether the user is PM in an online project, and on
 * whether the document has assigned divisions. For online projects, the constructors and Refresh
 * build cached assignment strings and a role list for the project creator; the Translator,
 * Reviewer and Users getters return those caches. The assignee setters write the workflow fields,
 * register the user, persist the workflow info and raise change notifications. Size, progress and
 * sort values add this document's own statistics to those of its children, skipping division rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.TranslationEnvironment;
using RentaZo.Common;
using Bridarix.Utils.Serialization;
using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils;

namespace RentaZo.Project
{
	/// <summary>
	/// Implements ITranslatableItem through the document GUID and the package name resolved at
	/// construction. DocInfo reads the base model with an as-cast, so it yields null whenever the
	/// model is not a ProjectTranslationDocumentInfo.
	/// </summary>
	internal class LocalTranslationDocViewModel: LocalTranslationItemViewModelBase, ITranslatableItem
	{
		protected readonly ProjectDocument projectDocument;
		protected readonly ILocalTranslationDocCommandHandler commandHandler;
		/// <summary>
		/// The localCopy fields cache the assignment display values for online projects.
		/// initializeLocalCopyFields fills them from the constructors and from Refresh; for other
		/// project types they keep their default values.
		/// </summary>
		protected string localCopyTranslator;
		protected string localCopyReviewer1;
		protected string localCopyReviewer2;
		protected string localCopyUsers;
		/// <summary>
		/// Role of the project creator on this document. Each GetLocalCopyUserAssignmentString call
		/// overwrites it as a side effect; it stays at its default value outside online projects.
		/// </summary>
		protected UInt16 localCopyActualUserRole;
		/// <summary>
		/// Roles the creator holds on this document, in the order Translator, Reviewer1, Reviewer2,
		/// with ProjectManager as the fallback. InitializeAssignedRoles builds it.
		/// </summary>
		protected List<UInt16> localCopyUserRoles;
		/// <summary>
		/// Memo flag for ParentFolderIdentifier; nothing in this class resets it, so the parent
		/// walk runs at most once per instance.
		/// </summary>
		protected Boolean parentFolderIdentifierIsCalculated;
		protected HierarchicalListViewFolderIdentifier parentFolderIdentifier;

		/// <summary>
		/// Document-row constructor: keeps the display and qualified names unchanged, chooses the
		/// Image or Document node type from IsImage, and takes the extension from the source file
		/// path.
		/// </summary>
		public LocalTranslationDocViewModel(ProjectTranslationDocumentInfo docInfo, Boolean showFullPath, ProjectDocument projectDocument, ILocalTranslationDocCommandHandler commandHandler):
					base(docInfo.DisplayName, docInfo.QualifiedName, showFullPath, docInfo.IsImage ? NodeTypeEnum.Image : NodeTypeEnum.Document, docInfo, TranslationsTabViewModelHelper.GetExtension(docInfo.SourceFilePath))
		{
			this.projectDocument = projectDocument;
			this.commandHandler = commandHandler;
			// Only online projects have bidding and multi-user assignments, so the colored
			// background and the assignment caches are set up only for them.
			if (projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject)
			{
				IsColoredBackground = docInfo.WorkflowInfo.UserCanBid();
				this.initializeLocalCopyFields();
			}
			this.InitPackageName();
		}
		
		/// <summary>
		/// Division-row constructor: appends the division's row range to both names, shifting the
		/// zero-based indices to one-based. For example, FirstRowIndex 0 and LastRowIndex 49 give
		/// "Name 1 - 50". The division info becomes the model and the extension is empty.
		/// </summary>
		public LocalTranslationDocViewModel(ProjectTranslationDocumentInfo docInfo, Boolean showFullPath, DocDivisionInfo divisionInfo, ProjectDocument projectDocument, ILocalTranslationDocCommandHandler commandHandler):
					base(String.Format("{0} {1} - {2}", docInfo.DisplayName, divisionInfo.FirstRowIndex + 1, divisionInfo.LastRowIndex + 1), 
					String.Format("{0} {1} - {2}", docInfo.QualifiedName, divisionInfo.FirstRowIndex + 1, divisionInfo.LastRowIndex + 1), 
					showFullPath, 
					NodeTypeEnum.DocumentDivision, 
					divisionInfo, "")
		{
			this.projectDocument = projectDocument;
			this.commandHandler = commandHandler;
			// Unlike the document constructor, this one sets no colored background, but it still
			// fills the online assignment caches.
			if (projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject)
			{
				this.initializeLocalCopyFields();
			}
			this.InitPackageName();
		}

		/// <summary>
		/// Sets PackageName from the first package whose id matches DocInfo.PackageId. A missing
		/// DocInfo or PackageId leaves PackageName untouched; an id with no matching package sets
		/// it to null.
		/// </summary>
		private void InitPackageName()
		{
			if (this.DocInfo?.PackageId != null)
			{
				PackageName = projectDocument.PackageDetails.FirstOrDefault(package => package.PackageId == this.DocInfo.PackageId)?.PackageName;
			}
		}

		#region ITranslatableItem members
		/// <summary>
		/// The identifier exposed through ITranslatableItem is the document GUID.
		/// </summary>
		public virtual Guid TranslatableItemId
		{
			get { return this.DocInfo.DocumentGuid; }
		}
		#endregion

		#region Properties
		public virtual ProjectTranslationDocumentInfo DocInfo
		{
			get { return model as ProjectTranslationDocumentInfo; }
		}

		public virtual Boolean IsDocumentDivision
		{
			get { return false; }
		}
		/// <summary>
		/// The path is derived from the document's original file, not from the source file path
		/// used for the extension.
		/// </summary>
		public override String FullPath
		{
			get { return TranslationsTabViewModelHelper.GetFullPath(this.DocInfo.DocumentInfo.StaticInfo.OriginalFile); }
		}
		/// <summary>
		/// Finds the identifier of the nearest enclosing folder by walking up the parent chain, and
		/// caches the result, null included.
		/// </summary>
		public HierarchicalListViewFolderIdentifier ParentFolderIdentifier
		{
			get
			{
				if (this.parentFolderIdentifierIsCalculated)
					return this.parentFolderIdentifier;

				// Reset before the walk so that a chain ending without a folder yields null.
				this.parentFolderIdentifier = null;
				LocalTranslationItemViewModelBase p = this.parent as LocalTranslationItemViewModelBase;
				while (p != null)
				{
					if (p.NodeType == NodeTypeEnum.Folder)
					{
						this.parentFolderIdentifier = (p as LocalTranslationFolderViewModel).FolderIdentifier;
						break;
					}
					// An unknown node or the invisible root ends the search with no folder found.
					if (p.NodeType == NodeTypeEnum.UnknownType || p.NodeType == NodeTypeEnum.InvisibleRootFolder)
						break;
					// A non-folder parent is treated as a document, so an embedded document
					// resolves to the folder that encloses its parent document.
					p = (p as LocalTranslationDocViewModel).parent as LocalTranslationItemViewModelBase;
				}

				this.parentFolderIdentifierIsCalculated = true;
				return this.parentFolderIdentifier;
			}
		}

		/// <summary>
		/// The column flags tell the grid which cells to bind. Null and empty AssignedDivisions
		/// arrays are treated the same throughout: any assigned division hides the per-user columns
		/// of the document row.
		/// </summary>
		public override Boolean BindDocumentStatusColumn { get { return true; } }
		public override Boolean BindWorkflowStatusColumn { get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject; } }
		public override Boolean BindCommentsColumn { get { return true; } }
		/// <summary>
		/// Version is shown for every non-online project, and in online projects only to the PM.
		/// </summary>
		public override Boolean BindVersionColumn { get { return this.projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject || this.projectDocument.UserIsPMInOnlineProject; } }
		public override Boolean BindDocumentSizeColumn { get { return true; } }
		public override Boolean BindDocumentLanguageColumn { get { return true; } }
		public override Boolean BindProgressColumn { get { return true;} }
		public override Boolean BindUserRoleColumn { get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0); } }
		/// <summary>
		/// Requires a deadline to apply and a non-PM user in an online project, on a document row
		/// without assigned divisions.
		/// </summary>
		public override Boolean BindDeadlineColumn { get { return this.DocInfo.IsDeadlineApplicable && this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && !this.projectDocument.UserIsPMInOnlineProject && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0); } }
		/// <summary>
		/// Handoff columns exist only for WordCount and Split projects.
		/// </summary>
		public override Boolean BindHandoffRoleColumn { get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.WordCount || this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Split;} }
		public override Boolean BindDeliveryDeadlineColumn { get { return this.DocInfo.IsDeadlineApplicable && (this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.WordCount || this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Split); } }
		public override Boolean BindTranslatorColumn 
		{ 
			get { return this.projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject 
						  || (this.projectDocument.UserIsPMInOnlineProject && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0)); } 
		}
		public override Boolean BindTranslatorDeadlineColumn 
		{ 
			// Shown to the PM only when a translator deadline other than TimeStamp.MinValue is
			// stored; the Setter clears the deadline to MinValue when the translator is removed.
			get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && this.projectDocument.UserIsPMInOnlineProject && this.DocInfo.TranslatorDeadline != TimeStamp.MinValue && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0); }
		}
		public override Boolean BindTranslatorHandoffStatusColumn { get { return this.projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject; } }
		/// <summary>
		/// Reviewer1 is shown for Split projects, for a PM in an online project on a row without
		/// divisions, and for any other non-online project whose highest assignment role goes
		/// beyond Translator.
		/// </summary>
		public override Boolean BindReviewer1Column
		{
			get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Split ||
						  (this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && this.projectDocument.UserIsPMInOnlineProject && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0)) ||
						  (this.projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject && this.projectDocument.GetMaxDocumentAssignmentRole() != DocumentUserRoles.Translator); }
		}
		public override Boolean BindReviewer1DeadlineColumn
		{ 
			get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && this.projectDocument.UserIsPMInOnlineProject && this.DocInfo.Reviewer1Deadline != TimeStamp.MinValue && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0); }
		}
		public override Boolean BindReviewer1HandoffStatusColumn
		{
			get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Split || 
						 (this.projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject && this.projectDocument.GetMaxDocumentAssignmentRole() != DocumentUserRoles.Translator); }
		}
		/// <summary>
		/// Same as Reviewer1, except that in non-online projects the highest assignment role must
		/// also go beyond Reviewer1.
		/// </summary>
		public override Boolean BindReviewer2Column
		{
			get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Split ||
						  (this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && this.projectDocument.UserIsPMInOnlineProject && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0)) ||
						  (this.projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject && this.projectDocument.GetMaxDocumentAssignmentRole() != DocumentUserRoles.Reviewer1 && this.projectDocument.GetMaxDocumentAssignmentRole() != DocumentUserRoles.Translator); }
		}
		public override Boolean BindReviewer2DeadlineColumn
		{ 
			get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && this.projectDocument.UserIsPMInOnlineProject && this.DocInfo.Reviewer2Deadline != TimeStamp.MinValue && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0); }
		}
		public override Boolean BindReviewer2HandoffStatusColumn
		{
			get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Split || 
						 (this.projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject && 
										this.projectDocument.GetMaxDocumentAssignmentRole() != DocumentUserRoles.Reviewer1 && this.projectDocument.GetMaxDocumentAssignmentRole() != DocumentUserRoles.Translator); }
		}
		/// <summary>
		/// Users is the non-PM counterpart of the three assignee columns in online projects.
		/// </summary>
		public override Boolean BindUsersColumn { get { return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && !this.projectDocument.UserIsPMInOnlineProject && (this.DocInfo.AssignedDivisions==null || this.DocInfo.AssignedDivisions.Length == 0); } }
		public override Boolean BindLastChangedColumn { get { return this.projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject; } }

		public String DocumentLanguage
		{
			get { return this.DocInfo.TargetLangCode; }
		}

		/// <summary>
		/// Biddable documents show the first-accept status instead of their segment-based
		/// translation status. The helper's image table is loaded before it is indexed.
		/// </summary>
		public virtual BitmapImage DocumentStatusImage
		{
			get 
			{
				TranslationsTabViewModelHelper.LoadDocumentStatusImagesAndTooltips();
				if (this.DocInfo.WorkflowInfo.UserCanBid())
					return TranslationsTabViewModelHelper.DocumentStatusImages[TranslationsTabViewModelHelper.TranslationStatus_FirstAcceptInProgress];
				return TranslationsTabViewModelHelper.DocumentStatusImages[this.DocInfo.DocumentInfo.SegmentStatistics.TranslationStatus]; 
			}
		}

		public virtual BitmapImage WorkflowStatusImage
		{
			get { TranslationsTabViewModelHelper.LoadWorkflowStatusImagesAndTooltips(); return TranslationsTabViewModelHelper.WorkflowStatusImages[this.DocInfo.WorkflowStatus]; }
		}

		/// <summary>
		/// Picks one of four images from two flags: whether any non-deleted comment exists, and
		/// whether the project lists this GUID among its documents with discussion topics.
		/// </summary>
		public BitmapImage CommentsImage
		{
			get 
			{ 
				TranslationsTabViewModelHelper.LoadCommentImagesAndToolitps();

				Boolean hasComments = this.DocInfo.DocumentInfo.DocumentComments.Comments.Any(c => !c.IsDeleted);
				Boolean hasDiscussionTopics = this.projectDocument.ProjectInfo.DocumentsWithDiscussionTopics.Contains(this.DocInfo.DocumentGuid);
				if (hasComments && hasDiscussionTopics)
					return TranslationsTabViewModelHelper.CommentImages["HasCommentsHasTopics"];
				if (!hasComments && hasDiscussionTopics)
					return TranslationsTabViewModelHelper.CommentImages["NoCommentsHasTopics"];
				if (hasComments && !hasDiscussionTopics)
					return TranslationsTabViewModelHelper.CommentImages["HasCommentsNoTopics"];
				else
					return TranslationsTabViewModelHelper.CommentImages["NoCommentsNoTopics"];
			}
		}

		/// <summary>
		/// A major version of -1 means no version and shows a localized text. Otherwise the result
		/// is "major.minor", for example 2 and 3 give "2.3".
		/// </summary>
		public String Version
		{
			get 
			{
				if (this.DocInfo.MajorVersion == -1)
					return RentaZoResourceManager.Instance.GetTrickyString("DocumentVersion.NoVersion", null);
				return String.Format("{0}.{1}", this.DocInfo.MajorVersion, this.DocInfo.MinorVersion); 
			}
		}

		/// <summary>
		/// Returns "own + children" when the row holds more children than its assigned divisions,
		/// and only the own count otherwise. The unit is segments, words or characters from the
		/// user setting, weighted or plain.
		/// </summary>
		public override String DocumentSize
		{
			get
			{
				if (this.HasItems)
				{
					// Children count as extra content when no divisions array exists, or when
					// items outnumber divisions. For example, 3 divisions plus 1 embedded document
					// give 4 items > 3, so the combined form is used.
					if (this.DocInfo.AssignedDivisions==null || this.Items.Count > this.DocInfo.AssignedDivisions.Length)
					{
                        if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
						{
							// The child sum skips division rows. For example, 120 own segments and
							// embedded documents of 30 and 10 give "120 + 40".
							return String.Format("{0} + {1}", this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll, 
																this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Sum(i => (i as LocalTranslationItemViewModelBase).SegmentNumber));
						}
                        if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
						{
                            if (UserApplicationData.Instance.UseWeightedCounts)
							{
								// Weighted sums show "?" when the document's analyzed counts are
								// unavailable, or when any child reports a missing value.
								WeightedCountsAccumulator origChildCounts = this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Select(i => i as LocalTranslationItemViewModelBase).SumWeightedCounts();
								return String.Format("{0} + {1}", this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words.ToString("0") : "?",
																origChildCounts.HasMissingValue ? "?" : origChildCounts.WeightedWords.ToString("0"));
							}
							return String.Format("{0} + {1}", this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll, 
																this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Sum(i => (i as LocalTranslationItemViewModelBase).WordNumber));
						}
                        // Any mode other than Segment and Word falls through to character counts.
                        if (UserApplicationData.Instance.UseWeightedCounts)
						{
							WeightedCountsAccumulator origChildCounts = this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Select(i => i as LocalTranslationItemViewModelBase).SumWeightedCounts();
							return String.Format("{0} + {1}", this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars.ToString("0") : "?",
															origChildCounts.HasMissingValue ? "?" : origChildCounts.WeightedChars.ToString("0"));
						}
						return String.Format("{0} + {1}", this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll, 
															this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Sum(i => (i as LocalTranslationItemViewModelBase).CharacterNumber));
					}
				}
				
				// Reached with no children, or with only division children: the own count is shown
				// alone.
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
				{
					return this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll.ToString();
				}
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
				{
                    if (UserApplicationData.Instance.UseWeightedCounts)
					{
						return this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words.ToString("0") : "?";
					}
					return this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll.ToString();
				}
				
                if (UserApplicationData.Instance.UseWeightedCounts)
				{
					return this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars.ToString("0") : "?";
				}
				return this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll.ToString();
			}
		}

		/// <summary>
		/// Builds the role display from the cached role list. A single role is shown plainly.
		/// Several roles are joined with "+", and the creator's actual role is shown bold. The list
		/// is filled only for online projects.
		/// </summary>
		public InlineCollection UserRole
		{
			get
			{
				Paragraph p = new System.Windows.Documents.Paragraph();
				if (this.localCopyUserRoles.Count == 1)
				{
					p.Inlines.Add(new Run(DocumentUserRoles.RoleToStringShort(this.localCopyUserRoles[0])));
				}
				else
				{
					foreach (UInt16 r in this.localCopyUserRoles)
					{
						// Adds the separator before every role except the first.
						if (p.Inlines.Count > 0)
							p.Inlines.Add(new Run("+"));
						if (r == this.localCopyActualUserRole)
						{
							p.Inlines.Add(new Bold(new Run(DocumentUserRoles.RoleToStringShort(r))));
							continue;
						}
						p.Inlines.Add(new Run(DocumentUserRoles.RoleToStringShort(r)));
					}
				}
				// Returns the inline collection of a new paragraph on each read.
				return p.Inlines;
			}
		}

		/// <summary>
		/// Deadline and DeliveryDeadline both convert the same stored deadline to UTC.
		/// </summary>
		public virtual DateTime Deadline
		{
			get { return this.DocInfo.Deadline.AsUtcDateTime(); }
		}

		public String HandoffRole
		{
			get { return DocumentUserRoles.RoleToStringShort(this.DocInfo.WorkflowInfo.Role); }
		}

		public DateTime DeliveryDeadline
		{
			get { return this.DocInfo.Deadline.AsUtcDateTime(); }
		}


		/// <summary>
		/// Online projects return the cached string. It is null for an unassigned role, empty when
		/// the creator has no role, and otherwise a name or a comma list; the setter does not
		/// update it, so it changes only after Refresh. Other projects return the stored name, or
		/// an empty string in place of null.
		/// </summary>
		public String Translator
		{
			get 
			{
				if (this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject)
				{
					return this.localCopyTranslator;
				}
				return this.DocInfo.TranslatorName ?? String.Empty;
			}
			set
			{
				// Acts only when the name changes, so setting the same value neither saves nor
				// raises anything.
				if (this.DocInfo.TranslatorName != value)
				{
					this.DocInfo.TranslatorName = value;
					if (!String.IsNullOrEmpty(this.DocInfo.TranslatorName))
					{
						// Assigning someone marks the handoff as needed and stamps the deadline
						// with the current UTC time. Clearing the name marks it not applicable and
						// sets the deadline back to MinValue, which hides the deadline column.
						this.DocInfo.TranslatorHandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
						this.DocInfo.TranslatorDeadline = TimeStamp.UtcNow;
						this.addOrUpdateProjectUser(this.DocInfo.TranslatorName, DocumentUserRoles.Translator);
					}
					else
					{
						this.DocInfo.TranslatorHandoffStatus = (byte)DocHandoffStatus.NotApplicable;
						this.DocInfo.TranslatorDeadline = TimeStamp.MinValue;
					}
					// The workflow info is saved before the handoff info is told about the change.
					// The image and tooltip notifications follow because both depend on the
					// handoff status just written.
					this.projectDocument.StorageService.SaveDocumentWorkflowInfo(this.DocInfo.DocumentInfo, this.DocInfo.WorkflowInfo);
					this.projectDocument.HandoffInfo.OnProjectChanged();
					this.RaisePropertyChanged("Translator");
					this.RaisePropertyChanged("TranslatorHandoffStatusImage");
					this.RaisePropertyChanged("TranslatorHandoffStatusTooltip");
				}
			}
		}

		/// <summary>
		/// Returns null only when no stamp object is stored; a MinValue stamp still converts to a
		/// DateTime.
		/// </summary>
		public virtual DateTime? TranslatorDeadline
		{
			get { return (this.DocInfo.TranslatorDeadline!=null) ? this.DocInfo.TranslatorDeadline.AsUtcDateTime() : (DateTime?)null; }
		}

		public LowCostComboboxModesEnum TranslatorAssignmentMode
		{
			get 
			{
				// Online projects get an editable combobox, all others a read-only text block.
				return	this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject ? LowCostComboboxModesEnum.EditableComboboxMode : LowCostComboboxModesEnum.TextBlockMode;
			}
		}
		
		public BitmapImage TranslatorHandoffStatusImage
		{
			get 
			{ 
				return getDocumentHandoffStatusImage(DocumentUserRoles.Translator);
			}
		}

		/// <summary>
		/// Same caching and persistence rules as Translator, applied to the Reviewer1 fields and
		/// role.
		/// </summary>
		public String Reviewer1
		{
			get 
			{
				if (this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject)
				{
					return this.localCopyReviewer1;
				}
				return this.DocInfo.Reviewer1Name ?? String.Empty;
			}
			set
			{
				if (this.DocInfo.Reviewer1Name != value)
				{
					this.DocInfo.Reviewer1Name = value;
					if (!String.IsNullOrEmpty(this.DocInfo.Reviewer1Name))
					{
						this.DocInfo.Reviewer1HandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
						this.DocInfo.Reviewer1Deadline = TimeStamp.UtcNow;
						this.addOrUpdateProjectUser(this.DocInfo.Reviewer1Name, DocumentUserRoles.Reviewer1);
					}
					else
					{
						this.DocInfo.Reviewer1HandoffStatus = (byte)DocHandoffStatus.NotApplicable;
						this.DocInfo.Reviewer1Deadline = TimeStamp.MinValue;
					}
					this.projectDocument.StorageService.SaveDocumentWorkflowInfo(this.DocInfo.DocumentInfo, this.DocInfo.WorkflowInfo);
					this.projectDocument.HandoffInfo.OnProjectChanged();
					this.RaisePropertyChanged("Reviewer1");
					this.RaisePropertyChanged("Reviewer1HandoffStatusImage");
					this.RaisePropertyChanged("Reviewer1HandoffStatusTooltip");
				}
			}
		}

		public virtual DateTime? Reviewer1Deadline
		{
			get { return (this.DocInfo.Reviewer1Deadline!=null) ? this.DocInfo.Reviewer1Deadline.AsUtcDateTime() : (DateTime?)null; }
		}

		public LowCostComboboxModesEnum Reviewer1AssignmentMode
		{
			get 
			{
				return	this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject ? LowCostComboboxModesEnum.EditableComboboxMode : LowCostComboboxModesEnum.TextBlockMode;
			}
		}

		public BitmapImage Reviewer1HandoffStatusImage
		{
			get 
			{ 
				return getDocumentHandoffStatusImage(DocumentUserRoles.Reviewer1);
			}
		}


		/// <summary>
		/// Same caching and persistence rules as Translator, applied to the Reviewer2 fields and
		/// role.
		/// </summary>
		public String Reviewer2
		{
			get 
			{
				if (this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject)
				{
					return this.localCopyReviewer2;
				}
				return this.DocInfo.Reviewer2Name ?? String.Empty;
			}
			set
			{
				if (this.DocInfo.Reviewer2Name != value)
				{
					this.DocInfo.Reviewer2Name = value;
					if (!String.IsNullOrEmpty(this.DocInfo.Reviewer2Name))
					{
						this.DocInfo.Reviewer2HandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
						this.DocInfo.Reviewer2Deadline = TimeStamp.UtcNow;
						this.addOrUpdateProjectUser(this.DocInfo.Reviewer2Name, DocumentUserRoles.Reviewer2);
					}
					else
					{
						this.DocInfo.Reviewer2HandoffStatus = (byte)DocHandoffStatus.NotApplicable;
						this.DocInfo.Reviewer2Deadline = TimeStamp.MinValue;
					}
					this.projectDocument.StorageService.SaveDocumentWorkflowInfo(this.DocInfo.DocumentInfo, this.DocInfo.WorkflowInfo);
					this.projectDocument.HandoffInfo.OnProjectChanged();
					this.RaisePropertyChanged("Reviewer2");
					this.RaisePropertyChanged("Reviewer2HandoffStatusImage");
					this.RaisePropertyChanged("Reviewer2HandoffStatusTooltip");
				}
			}
		}

		public virtual DateTime? Reviewer2Deadline
		{
			get { return (this.DocInfo.Reviewer2Deadline!=null) ? this.DocInfo.Reviewer2Deadline.AsUtcDateTime() : (DateTime?)null; }
		}

		public LowCostComboboxModesEnum Reviewer2AssignmentMode
		{
			get 
			{
				return	this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject ? LowCostComboboxModesEnum.EditableComboboxMode : LowCostComboboxModesEnum.TextBlockMode;
			}
		}

		public BitmapImage Reviewer2HandoffStatusImage
		{
			get 
			{ 
				return getDocumentHandoffStatusImage(DocumentUserRoles.Reviewer2);
			}
		}

		/// <summary>
		/// Set only when the user is not PM in an online project; in every other case it keeps its
		/// default value.
		/// </summary>
		public String Users
		{
			get { return this.localCopyUsers; }
		}

		public virtual String LastChanged
		{
			// Converts to local time and formats with the current culture's short date and short
			// time patterns joined by a space.
			get { return this.DocInfo.LastChanged.AsLocalDateTime().ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern); }
		}

		public virtual DeadlineStatePack DeadlineState 
		{
			get
			{
				// A MinValue deadline is passed as null. The creator's actual role and the
				// workflow status decide the state.
				return TranslationsTabViewModelHelper.GetDeadlineState(this.DocInfo.Deadline.IsMinTimeStamp ? (DateTime?)null : this.DocInfo.Deadline.AsUtcDateTime(), this.localCopyActualUserRole, this.DocInfo.WorkflowStatus);
			}
		}

		public DeadlineStatePack DeliveryDeadlineState
		{
			get { return TranslationsTabViewModelHelper.GetDeliveryDeadlineState(DocInfo.Deadline); }
		}

		/// <summary>
		/// The per-role deadline states pass their role explicitly, rather than the creator's role.
		/// </summary>
		public virtual DeadlineStatePack TranslatorDeadlineState 
		{
			get 
			{
				return TranslationsTabViewModelHelper.GetDeadlineState(this.DocInfo.TranslatorDeadline==null ? (DateTime?)null : this.DocInfo.TranslatorDeadline.AsUtcDateTime(),
																		DocumentUserRoles.Translator, this.DocInfo.WorkflowStatus);
			}
		}

		public virtual DeadlineStatePack Reviewer1DeadlineState 
		{
			get 
			{
				return TranslationsTabViewModelHelper.GetDeadlineState(this.DocInfo.Reviewer1Deadline==null ? (DateTime?)null : this.DocInfo.Reviewer1Deadline.AsUtcDateTime(),
																		DocumentUserRoles.Reviewer1, this.DocInfo.WorkflowStatus);
			}
		}

		public virtual DeadlineStatePack Reviewer2DeadlineState 
		{
			get 
			{ return 
					TranslationsTabViewModelHelper.GetDeadlineState(this.DocInfo.Reviewer2Deadline==null ? (DateTime?)null : this.DocInfo.Reviewer2Deadline.AsUtcDateTime(), 
																	DocumentUserRoles.Reviewer2, this.DocInfo.WorkflowStatus); 
			}
		}

		/// <summary>
		/// Builds a new list on each read: an empty entry first, which lets the combobox clear an
		/// assignment, then the project user names in sorted order, duplicates included.
		/// </summary>
		public IEnumerable<string> ProjectUsers
		{
			get
			{
				List<string> result = new List<string>();
				result.Add(string.Empty);
				result.AddRange(this.projectDocument.ProjectInfo.ProjectUsers.Select(u => u.UserName).OrderBy(u => u));
				return result;
			}
		}

		public String DocumentLanguageTooltip
		{
			get {return new Languages.Language(this.DocInfo.TargetLangCode).DisplayName;}
		}

		/// <summary>
		/// Uses the same four keys and conditions as CommentsImage, so the tooltip always matches
		/// the icon.
		/// </summary>
		public String CommentsTooltip
		{
			get 
			{ 
				TranslationsTabViewModelHelper.LoadCommentImagesAndToolitps();

				Boolean hasComments = this.DocInfo.DocumentInfo.DocumentComments.Comments.Any(c => !c.IsDeleted);
				Boolean hasDiscussionTopics = this.projectDocument.ProjectInfo.DocumentsWithDiscussionTopics.Contains(this.DocInfo.DocumentGuid);
				if (hasComments && hasDiscussionTopics)
					return TranslationsTabViewModelHelper.CommentTooltips["HasCommentsHasTopics"];
				if (!hasComments && hasDiscussionTopics)
					return TranslationsTabViewModelHelper.CommentTooltips["NoCommentsHasTopics"];
				if (hasComments && !hasDiscussionTopics)
					return TranslationsTabViewModelHelper.CommentTooltips["HasCommentsNoTopics"];
				else
					return TranslationsTabViewModelHelper.CommentTooltips["NoCommentsNoTopics"];
			}
		}

		public virtual String DocumentStatusTooltip
		{
			get 
			{
				TranslationsTabViewModelHelper.LoadDocumentStatusImagesAndTooltips();
				if (this.DocInfo.WorkflowInfo.UserCanBid())
					return TranslationsTabViewModelHelper.DocumentStatusTooltips[TranslationsTabViewModelHelper.TranslationStatus_FirstAcceptInProgress];
				return TranslationsTabViewModelHelper.DocumentStatusTooltips[this.DocInfo.DocumentInfo.SegmentStatistics.TranslationStatus]; 
			}
		}

		public virtual String WorkflowStatusTooltip
		{
			get 
			{ 
				TranslationsTabViewModelHelper.LoadWorkflowStatusImagesAndTooltips();
				return TranslationsTabViewModelHelper.WorkflowStatusTooltips[this.DocInfo.WorkflowStatus];
			}
		}

		/// <summary>
		/// Views show only their own count, using the view strings. Other documents use the
		/// "embedded document" strings when children beyond the assigned divisions exist.
		/// </summary>
		public override String DocumentSizeTooltip
		{
			get
			{
				if (this.DocInfo.IsView)
				{
                    if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
					{
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.View.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll);
					}
                    if (UserApplicationData.Instance.ProgressCalculationMode== ProgressCalculationMode.Word)
					{
                        if (UserApplicationData.Instance.UseWeightedCounts)
						{
							return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.View.Tooltip", null), this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words.ToString("0") : "?");
						}
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.View.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll);
					}
                    if (UserApplicationData.Instance.UseWeightedCounts)
					{
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.View.Tooltip", null), this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars.ToString("0") : "?");
					}
					return String.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.View.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll);
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
				{
					// This condition is the negation of the one DocumentSize uses before showing a
					// child sum, so the tooltip and the cell agree.
					if (!this.HasItems || (this.DocInfo.AssignedDivisions!=null && this.Items.Count <= this.DocInfo.AssignedDivisions.Length))
					{
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Document.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll);
					}
					return String.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.DocumentWithEmbeddedDocument.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll, 
																															this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Sum(i => (i as LocalTranslationItemViewModelBase).SegmentNumber));
				}
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
				{
                    if (UserApplicationData.Instance.UseWeightedCounts)
					{
						// The weighted branches check only HasItems, not the division count,
						// before choosing the embedded-document string.
						if (this.HasItems)
						{
							WeightedCountsAccumulator origChildCounts = this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Select(i => i as LocalTranslationItemViewModelBase).SumWeightedCounts();
							return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.DocumentWithEmbeddedDocument.Tooltip", null), this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words.ToString("0") : "?", 
																																				origChildCounts.HasMissingValue ? "?" : origChildCounts.WeightedWords.ToString("0"));
						}
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.Document.Tooltip", null), 
												this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words.ToString("0") : "?");
					}
					if (!this.HasItems || (this.DocInfo.AssignedDivisions!=null && this.Items.Count <= this.DocInfo.AssignedDivisions.Length))
					{
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Document.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll);
					}
					return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.DocumentWithEmbeddedDocument.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll, 
																													this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Sum(i => (i as LocalTranslationItemViewModelBase).WordNumber));
				}
                if (UserApplicationData.Instance.UseWeightedCounts)
				{
					if (this.HasItems)
					{
						WeightedCountsAccumulator origChildCounts = this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Select(i => i as LocalTranslationItemViewModelBase).SumWeightedCounts();
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.DocumentWithEmbeddedDocument.Tooltip", null), 
																this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars.ToString("0") : "?", 
																origChildCounts.HasMissingValue ? "?" : origChildCounts.WeightedChars.ToString("0"));
					}
					return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.Document.Tooltip", null), 
																this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars.ToString("0") : "?");
				}
				if (!this.HasItems || (this.DocInfo.AssignedDivisions!=null && this.Items.Count <= this.DocInfo.AssignedDivisions.Length))
				{
					return String.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Document.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll);
				}
				return String.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.DocumentWithEmbeddedDocument.Tooltip", null), this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll, 
																													this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Sum(i => (i as LocalTranslationItemViewModelBase).CharacterNumber));
			}
		}

		public string UserRoleTooltip
		{
			get 
			{
				TranslationsTabViewModelHelper.LoadUserRoleTooltips();
				// Looked up by the cached actual role, so it reflects the state at the last cache
				// build.
				return TranslationsTabViewModelHelper.UserRoleTooltips[this.localCopyActualUserRole];
			}
		}

		public string TranslatorHandoffStatusTooltip
		{
			get { return getDocumentHandoffStatusTooltip(DocumentUserRoles.Translator); }
		}

		public string Reviewer1HandoffStatusTooltip
		{
			get { return getDocumentHandoffStatusTooltip(DocumentUserRoles.Reviewer1); }
		}

		public string Reviewer2HandoffStatusTooltip
		{
			get { return getDocumentHandoffStatusTooltip(DocumentUserRoles.Reviewer2); }
		}

		public string HandoffRoleTooltip
		{
			get 
			{
				TranslationsTabViewModelHelper.LoadHandoffRoleTooltips();
				// Returns an empty string for roles that have no tooltip entry instead of failing
				// the lookup.
				if (TranslationsTabViewModelHelper.HandoffRoleTooltips.ContainsKey(this.DocInfo.WorkflowInfo.Role))
				{
					return TranslationsTabViewModelHelper.HandoffRoleTooltips[this.DocInfo.WorkflowInfo.Role];
				}
				return string.Empty;
			}
		}
		#endregion

		#region TranslationDocViewModelBase members
		/// <summary>
		/// Computes the total recursively: own segments, plus the totals of child document rows
		/// other than divisions, plus the SegmentNumber of child folders. For example, 100 own
		/// segments, an embedded document of 20 and a folder of 5 give 125. Children of other types
		/// are ignored.
		/// </summary>
		protected override Int32 GetSegmentNumber()
		{
			return this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll + this.Items.OfType<LocalTranslationDocViewModel>().Sum(i => (i is LocalTranslationDocDivisionViewModel) ? 0 : i.GetSegmentNumber()) + 
						this.Items.OfType<LocalTranslationFolderViewModel>().Sum(i => i.SegmentNumber);
		}

		/// <summary>
		/// Recurses in the same way as GetSegmentNumber, over word counts.
		/// </summary>
		protected override Int32 GetWordNumber()
		{
			return this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll + this.Items.OfType<LocalTranslationDocViewModel>().Sum(i => (i is LocalTranslationDocDivisionViewModel) ? 0 : i.GetWordNumber()) + 
						this.Items.OfType<LocalTranslationFolderViewModel>().Sum(i => i.WordNumber);
		}

		/// <summary>
		/// Recurses in the same way as GetSegmentNumber, over character counts.
		/// </summary>
		protected override Int32 GetCharacterNumber()
		{
			return this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll + this.Items.OfType<LocalTranslationDocViewModel>().Sum(i => (i is LocalTranslationDocDivisionViewModel) ? 0 : i.GetCharacterNumber()) +
						this.Items.OfType<LocalTranslationFolderViewModel>().Sum(i => i.CharacterNumber);
		}
		#endregion

		#region ILocalTranslationItem members
		/// <summary>
		/// Starts from the document's analyzed size and adds the summed weighted counts of all
		/// non-division children.
		/// </summary>
		public override WeightedCountsAccumulator GetWeightedCounts()
		{

			WeightedCountsAccumulator retval = new WeightedCountsAccumulator();
			retval += this.DocInfo.DocumentInfo.AnalyzedSize;
			
			retval += this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)).Select(i => i as LocalTranslationItemViewModelBase).SumWeightedCounts();
			return retval;
		}
		#endregion
		
		#region IProgressAndString members
		public override void GetProgressValues(out Int32 trCompletedItems, 
											out Int32 trTotalItems,
											out Int32 r1CompletedItems, 
											out Int32 r1TotalItems,
											out Int32 r2CompletedItems, 
											out Int32 r2TotalItems, 
											out Boolean hasTrAssigned, 
											out Boolean hasR1Assigned, 
											out Boolean hasR2Assigned)
		{
			// A role counts as assigned when the document itself has it, or when any assigned
			// division does; a null divisions array counts as none.
			hasTrAssigned = this.DocInfo.IsTranslatorAssigned || (this.DocInfo.AssignedDivisions==null ? false : this.DocInfo.AssignedDivisions.Any(div => div.BasicWorkflowInfo.IsTranslatorAssigned));
			hasR1Assigned = this.DocInfo.IsReviewer1Assigned || (this.DocInfo.AssignedDivisions==null ? false : this.DocInfo.AssignedDivisions.Any(div => div.BasicWorkflowInfo.IsReviewer1Assigned));
			hasR2Assigned = this.DocInfo.IsReviewer2Assigned || (this.DocInfo.AssignedDivisions==null ? false : this.DocInfo.AssignedDivisions.Any(div => div.BasicWorkflowInfo.IsReviewer2Assigned));
			// Computes the base counts from the document's own segment statistics alone.
			TranslationsTabViewModelHelper.GetProgressValuesCore(this.DocInfo.DocumentInfo.SegmentStatistics,
																 out trCompletedItems, 
																 out trTotalItems, 
																 out r1CompletedItems, 
																 out r1TotalItems, 
																 out r2CompletedItems, 
																 out r2TotalItems);
			// Only the counts of each non-division child are added to the totals; the children's
			// assignment flags do not change this item's flags.
			foreach (LocalTranslationItemViewModelBase child in this.Items.Where(i => !(i is LocalTranslationDocDivisionViewModel)))
			{
				Int32 trOkChildren;
				Int32 trAllChildren;
				Int32 r1OkChildren;
				Int32 r1AllChildren;
				Int32 r2OkChildren;
				Int32 r2AllChildren;
				Boolean hasChildTrAssigned; 
				Boolean hasChildR1Assigned; 
				Boolean hasChildR2Assigned;
                child.GetProgressValues(out trOkChildren, out trAllChildren, out r1OkChildren, out r1AllChildren, out r2OkChildren, out r2AllChildren, out hasChildTrAssigned, out hasChildR1Assigned,out hasChildR2Assigned);
				trCompletedItems += trOkChildren;
				trTotalItems += trAllChildren;
				r1CompletedItems += r1OkChildren;
				r1TotalItems += r1AllChildren;
				r2CompletedItems += r2OkChildren;
				r2TotalItems += r2AllChildren;
			}
		}
		#endregion

		#region protected methods
		/// <summary>
		/// Returns the assignment text for one role. It is an empty string when the creator has no
		/// role on the document, null when nobody holds the role, and otherwise the assignee's
		/// name. An open multi-user assignment replaces the name with the sorted, comma-separated
		/// assigned names. Any other role value throws.
		/// </summary>
		protected virtual String GetLocalCopyUserAssignmentString(UInt16 role)
		{
			// A side effect kept by every call: the creator's actual role is refreshed before
			// anything else is decided.
			this.localCopyActualUserRole = this.DocInfo.GetUserRole(this.projectDocument.CreatedBy);
			if (this.localCopyActualUserRole != DocumentAssignmentRoles.NotDefined)
			{
				String retval;
				switch (role)
				{
					case DocumentUserRoles.Translator:
						retval = this.DocInfo.TranslatorName;
						break;
					case DocumentUserRoles.Reviewer1:
						retval = this.DocInfo.Reviewer1Name;
						break;
					case DocumentUserRoles.Reviewer2:
						retval = this.DocInfo.Reviewer2Name;
						break;
					default: throw new ApplicationException("Unexpected case.");
				}
				// Null marks an unassigned role; initializeLocalCopyFields turns it into "--" in
				// the Users string.
				if (String.IsNullOrEmpty(retval))
					return null;
				if (this.DocInfo.WorkflowInfo.MultiUserAssignmentInfo != null)
				{
					// SingleOrDefault throws if more than one multi-user entry matches the role.
					MultiUserAssignmentInfo assignment = this.DocInfo.WorkflowInfo.MultiUserAssignmentInfo.SingleOrDefault(ai => ai.Role.Equals(role));
					// Once the document is taken, the single assigned name is shown. While it is
					// still open, all bidders are listed, and the creator's own name is wrapped in
					// the localized marker when the role is theirs.
					if (assignment != null && assignment.BiddingStatus != BiddingStatus.DocTaken)
						retval = string.Join(", ", assignment.AssignedUserNames.OrderBy(n => n).Select(n => 
												this.localCopyActualUserRole == role && n.Equals(this.projectDocument.CreatedBy, StringComparison.InvariantCultureIgnoreCase) ? 
												String.Format(RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationDocGrid.ActualUser.Text", null), n) : n).ToArray());
				}
				return retval;
			}
			return string.Empty;
		}

		/// <summary>
		/// Adds each role the creator holds, compared case-insensitively, in the order Translator,
		/// Reviewer1, Reviewer2. A role counts when the creator is its named assignee, or when the
		/// role is not yet taken and the creator is among its assigned users.
		/// </summary>
		protected virtual void InitializeAssignedRoles()
		{
			this.localCopyUserRoles = new List<ushort>();
			String userName = this.projectDocument.CreatedBy;
			if (userName.Equals(this.DocInfo.TranslatorName, StringComparison.InvariantCultureIgnoreCase) ||
				(this.DocInfo.WorkflowInfo.GetBiddingStatus(DocumentUserRoles.Translator) != BiddingStatus.DocTaken &&
				this.DocInfo.WorkflowInfo.GetAssignedUsers(DocumentUserRoles.Translator).Any(u => u.Equals(userName, StringComparison.InvariantCultureIgnoreCase))))
				this.localCopyUserRoles.Add(DocumentUserRoles.Translator);
			if (userName.Equals(this.DocInfo.Reviewer1Name, StringComparison.InvariantCultureIgnoreCase) ||
				(this.DocInfo.WorkflowInfo.GetBiddingStatus(DocumentUserRoles.Reviewer1) != BiddingStatus.DocTaken &&
				this.DocInfo.WorkflowInfo.GetAssignedUsers(DocumentUserRoles.Reviewer1).Any(u => u.Equals(userName, StringComparison.InvariantCultureIgnoreCase))))
				this.localCopyUserRoles.Add(DocumentUserRoles.Reviewer1);
			if (userName.Equals(this.DocInfo.Reviewer2Name, StringComparison.InvariantCultureIgnoreCase) ||
				(this.DocInfo.WorkflowInfo.GetBiddingStatus(DocumentUserRoles.Reviewer2) != BiddingStatus.DocTaken &&
				this.DocInfo.WorkflowInfo.GetAssignedUsers(DocumentUserRoles.Reviewer2).Any(u => u.Equals(userName, StringComparison.InvariantCultureIgnoreCase))))
				this.localCopyUserRoles.Add(DocumentUserRoles.Reviewer2);
			// pm can be generally added
			if (this.localCopyUserRoles.Count == 0)
			{
				this.localCopyUserRoles.Add(DocumentAssignmentRoles.ProjectManager);
			}
		}
		#endregion

		#region private methods
		/// <summary>
		/// Builds all cached values. The assignee strings come first, because each call also sets
		/// the actual role. Users is built only for non-PM users, for example "userA / -- / --"
		/// when only a translator is assigned. The role list is built last.
		/// </summary>
		private void initializeLocalCopyFields()
		{
			this.localCopyTranslator = GetLocalCopyUserAssignmentString(DocumentUserRoles.Translator);
			this.localCopyReviewer1 = GetLocalCopyUserAssignmentString(DocumentUserRoles.Reviewer1);
			this.localCopyReviewer2 = GetLocalCopyUserAssignmentString(DocumentUserRoles.Reviewer2);
			if (!this.projectDocument.UserIsPMInOnlineProject)
			{
				this.localCopyUsers = String.Format("{0} / {1} / {2}", GetLocalCopyUserAssignmentString(DocumentUserRoles.Translator) ?? "--",
																		GetLocalCopyUserAssignmentString(DocumentUserRoles.Reviewer1) ?? "--",
																		GetLocalCopyUserAssignmentString(DocumentUserRoles.Reviewer2) ?? "--");
			}
			this.InitializeAssignedRoles();
		}

		/// <summary>
		/// Indexes the helper's handoff image table by the stored status byte of the given role.
		/// Any role other than the three assignee roles throws.
		/// </summary>
		private BitmapImage getDocumentHandoffStatusImage(UInt16 role)
		{
			TranslationsTabViewModelHelper.LoadHandoffStatusImagesAndTooltips();
			switch (role)
			{
				case DocumentUserRoles.Translator:
					return TranslationsTabViewModelHelper.HandoffStatusImages[this.DocInfo.TranslatorHandoffStatus];
				case DocumentUserRoles.Reviewer1:
					return TranslationsTabViewModelHelper.HandoffStatusImages[this.DocInfo.Reviewer1HandoffStatus];
				case DocumentUserRoles.Reviewer2:
					return TranslationsTabViewModelHelper.HandoffStatusImages[this.DocInfo.Reviewer2HandoffStatus];
			}
			throw new ApplicationException("Unexpected case");
		}

		/// <summary>
		/// Same lookup as getDocumentHandoffStatusImage, against the tooltip table.
		/// </summary>
		private String getDocumentHandoffStatusTooltip(UInt16 role)
		{
			TranslationsTabViewModelHelper.LoadHandoffStatusImagesAndTooltips();
			switch (role)
			{
				case DocumentUserRoles.Translator:
					return TranslationsTabViewModelHelper.HandoffStatusTooltips[this.DocInfo.TranslatorHandoffStatus];
				case DocumentUserRoles.Reviewer1:
					return TranslationsTabViewModelHelper.HandoffStatusTooltips[this.DocInfo.Reviewer1HandoffStatus];
				case DocumentUserRoles.Reviewer2:
					return TranslationsTabViewModelHelper.HandoffStatusTooltips[this.DocInfo.Reviewer2HandoffStatus];
			}
			throw new ApplicationException("Unexpected case");
		}

		/// <summary>
		/// Makes sure the user appears in the project users with this document's target language
		/// and the given role. The name match is case-insensitive and SingleOrDefault throws on
		/// several matches. The language code comparison is exact.
		/// </summary>
		private void addOrUpdateProjectUser(String userName, UInt16 role)
		{
			LocalProjectUserInfo userInfo = this.projectDocument.ProjectInfo.ProjectUsers.SingleOrDefault(u => u.UserName.Equals(userName, StringComparison.InvariantCultureIgnoreCase));
			if (userInfo != null)
			{
				// An existing user gains a language-and-role pair only when missing. The user list
				// itself is unchanged, so ProjectUsers is not raised in this branch.
				if (!userInfo.LanguagesAndRoles.Any(lr => lr.LanguageCode.Equals(this.DocInfo.TargetLangCode) && lr.RoleId.Equals(role)))
				{
					userInfo.LanguagesAndRoles.Add(new LocalProjectUserLanguageAndRole(this.DocInfo.TargetLangCode, role));
					this.projectDocument.DocumentControl.OnProjectUsersChanged(raiseDomainEvent: false);
				}
			}
			else 
			{
				// A new user is created with a single pair and appended. The combobox source then
				// changes, so ProjectUsers is raised as well.
				userInfo = new LocalProjectUserInfo(userName);
				userInfo.LanguagesAndRoles.Add(new LocalProjectUserLanguageAndRole(this.DocInfo.TargetLangCode, role));
				this.projectDocument.ProjectInfo.ProjectUsers.Add(userInfo);
				this.projectDocument.DocumentControl.OnProjectUsersChanged(raiseDomainEvent: false);
				this.RaisePropertyChanged("ProjectUsers");
			}
		}
		#endregion

		#region ILocalTranslationItem methods
		/// <summary>
		/// Rebuilds the online caches before the base refresh runs, so the refreshed bindings read
		/// current values.
		/// </summary>
		public override void Refresh()
		{
			if (this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject)
			{
				this.initializeLocalCopyFields();
			}
			base.Refresh();
		}

		/// <summary>
		/// Raises notifications for every assignee-related property, but does not rebuild the
		/// online caches.
		/// </summary>
		public override void OnProjectUsersChanged()
		{
			this.RaisePropertyChanged("ProjectUsers");
			this.RaisePropertyChanged("Translator");
			this.RaisePropertyChanged("TranslatorHandoffStatusImage");
			this.RaisePropertyChanged("TranslatorHandoffStatusTooltip");
			this.RaisePropertyChanged("Reviewer1");
			this.RaisePropertyChanged("Reviewer1HandoffStatusImage");
			this.RaisePropertyChanged("Reviewer1HandoffStatusTooltip");
			this.RaisePropertyChanged("Reviewer2");
			this.RaisePropertyChanged("Reviewer2HandoffStatusImage");
			this.RaisePropertyChanged("Reviewer2HandoffStatusTooltip");
		}
		#endregion

		#region Sort properties
		/// <summary>
		/// Mirrors the selection of DocumentStatusImage, so sorting groups biddable documents under
		/// the first-accept status.
		/// </summary>
		public virtual UInt16 SortableDocumentStatus { get { return this.DocInfo.WorkflowInfo.UserCanBid() ? TranslationsTabViewModelHelper.TranslationStatus_FirstAcceptInProgress : this.DocInfo.DocumentInfo.SegmentStatistics.TranslationStatus; } }
		public virtual UInt16 SortableWorkflowStatus { get { return this.DocInfo.WorkflowStatus; } }
		public virtual Boolean SortableHasComments { get { return this.DocInfo.DocumentInfo.DocumentComments.Comments.Any(c => !c.IsDeleted) || this.projectDocument.ProjectInfo.DocumentsWithDiscussionTopics.Contains(this.DocInfo.DocumentGuid); } }
		/// <summary>
		/// Combines the version into one number, major + minor / 1000; for example 2.15 becomes
		/// 2.015. The ordering holds while minor stays below 1000, and "no version" (-1) sorts
		/// first.
		/// </summary>
		public virtual Double SortableVersion { get { return this.DocInfo.MajorVersion + this.DocInfo.MinorVersion / 1000.0; } }
		/// <summary>
		/// Sorts by recursive totals in the current unit, unlike SizeInCurrentUnit. Weighted totals
		/// round half away from zero, for example 12.5 to 13, and become -1 when any value is
		/// missing.
		/// </summary>
		public Int32 SortableDocumentSize
		{
			get 
			{
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
				{
					return this.GetSegmentNumber();
				}
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
				{
                    if (UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator counts = this.GetWeightedCounts();
						return (Int32)Math.Round(counts.HasMissingValue ? -1.0f : counts.WeightedWords, MidpointRounding.AwayFromZero);
					}
					return this.GetWordNumber();
				}
                if (UserApplicationData.Instance.UseWeightedCounts)
				{
					WeightedCountsAccumulator counts = this.GetWeightedCounts();
					return (Int32)Math.Round(counts.HasMissingValue ? -1.0f : counts.WeightedChars, MidpointRounding.AwayFromZero);
				}
				return this.GetCharacterNumber();
			}
		}
		public Int32 SortableSegmentNumber { get { return this.GetSegmentNumber(); } }
		public Int32 SortableWordNumber { get { return this.GetWordNumber(); } }
		public Int32 SortableCharacterNumber { get { return this.GetCharacterNumber(); } }
		/// <summary>
		/// Builds one composite key: Reviewer2 progress decides first, then Reviewer1, then the
		/// translator. For example, 50, 80 and 100 give 50.0801; each term stays separate while the
		/// values stay below 1000.
		/// </summary>
		public Double SortableProgress { get { this.EnsureProgressIsSet(); return progress.Reviewer2ProgressValue + progress.Reviewer1ProgressValue / 1000.0 + progress.TranslatorProgressValue / 1000000.0; } }
		/// <summary>
		/// EnsureProgressIsSet runs before each read of the progress field.
		/// </summary>
		public Double SortableTRProgress { get { this.EnsureProgressIsSet(); return progress.TranslatorProgressValue; } }
		public Double SortableR1Progress { get { this.EnsureProgressIsSet(); return progress.Reviewer1ProgressValue; } }
		public Double SortableR2Progress { get { this.EnsureProgressIsSet(); return progress.Reviewer2ProgressValue; } }
		/// <summary>
		/// Uses the cached actual role, which is the type default outside online projects.
		/// </summary>
		public UInt16 SortableUserRole { get { return this.localCopyActualUserRole; } }
		public virtual UInt16 SortableHandoffRole { get { return this.DocInfo.WorkflowInfo.Role; } }
		public virtual Byte SortableTranslatorHandoffStatus { get { return this.DocInfo.TranslatorHandoffStatus; } }
		public virtual Byte SortableReviewer1HandoffStatus { get { return this.DocInfo.Reviewer1HandoffStatus; } }
		public virtual Byte SortableReviewer2HandoffStatus { get { return this.DocInfo.Reviewer2HandoffStatus; } }
		/// <summary>
		/// True when at least one child is not a division row.
		/// </summary>
		public virtual Boolean SortableHasEmbeddedObjects { get { return this.Items.Any(i => !(i is LocalTranslationDocDivisionViewModel)); } }
		public virtual DateTime SortableLastChanged { get { return this.DocInfo.LastChanged.AsUtcDateTime(); } }
        #endregion

		#region Document size properties
		/// <summary>
		/// Picks the document's own size in the unit chosen by the user settings. Children are
		/// never included, and unavailable weighted counts give -1.
		/// </summary>
		public virtual Int32 SizeInCurrentUnit
		{
			get
			{
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
				{
					return this.SizeInSegments;
				}
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
				{
                    if (UserApplicationData.Instance.UseWeightedCounts)
						return this.SizeInWeightedWords;
					return this.SizeInWords;
				}
                if (UserApplicationData.Instance.UseWeightedCounts)
					return this.SizeInWeightedCharacters;
				return this.SizeInCharacters;
			}
		}

		public virtual Int32 SizeInSegments { get { return this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll; } }

		
		public virtual Int32 SizeInWords { get { return this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll; } }

		/// <summary>
		/// Rounds half away from zero; -1 marks unavailable weighted counts.
		/// </summary>
		public virtual Int32 SizeInWeightedWords { get { return this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? (Int32)Math.Round((Double)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words, MidpointRounding.AwayFromZero) : -1; } }

		public virtual Int32 SizeInCharacters { get { return this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll; } }

		public virtual Int32 SizeInWeightedCharacters { get { return this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable ? (Int32)Math.Round((Double)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars, MidpointRounding.AwayFromZero) : -1; } }
		#endregion

		#region ITranslatableItem implementation
		/// <summary>
		/// Forwards to the PackageName resolved by InitPackageName.
		/// </summary>
		string ITranslatableItem.PackageName => this.PackageName;
		#endregion
	}
}
