/*
 * Shows the notes of a document or row, lets the user add one new note with a severity and a
 * scope, and lets them edit or delete existing notes in place, with an optional discussion tab
 * beside them. A caller constructs the form with a context, calls SetCommentList, then shows it.
 * The list items call back into commentDeleted and editComment, which switch the bottom editor
 * between new-note mode and edit mode; handleEndEditing leaves edit mode and can swap the edited
 * note for a new Comment. After the dialog closes, the caller reads NewCommentDetails,
 * EditedComments and DeletedCmtGuids. Form bounds, the last severity and the splitter position go
 * to user settings on close and are restored on load and show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.Discussion;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Comments;
using RentaZo.Controls.WPF.Discussion;
using RentaZo.Utils.Gui.CommonControls;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures.DocElements;
using RentaZo.CoreStructures.DocElements.ChangeTracking;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Controls.Application.UserSettings;
using UserAppData = RentaZo.Controls.Application.UserSettings.UserApplicationData;
using DesignHelper = RentaZo.Common.DesignHelper;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation.MiscTools
{
    /// <summary>
    /// Modal notes dialog whose result is split across three outputs: the text of one new note,
    /// replacement objects for edited notes, and the ids of deleted notes.
    /// </summary>
    public class CommentsEditForm : Form
    {
        /// <summary>
        /// True only when a discussion context was passed in. When no notes exist, SetCommentList
        /// shrinks the form only if this is false.
        /// </summary>
        private bool discussionIsVisible;
        /// <summary>
        /// Level the dialog was opened from. It chooses the scope options and which pair of saved
        /// size and location settings is used, and the scope combo is refilled from it whenever an
        /// edit ends.
        /// </summary>
        private readonly CommentsEditFormInitSettings callSource;
        private readonly string userName;
        private bool readOnly;
        /// <summary>
        /// Working copy of every comment passed in, deleted ones included. Edits replace entries
        /// here, so the caller's sequence is left as it was; deletions stay in the list and are
        /// filtered out through deletedCmtGuids.
        /// </summary>
        private List<Comment> commentList;
        /// <summary>
        /// Range lists and the two hashes are handed to CommentSegmentRangeHelper, which builds the
        /// display text for range-scoped comments.
        /// </summary>
        private List<SegmentRange> sourceRanges;
        private List<SegmentRange> targetRanges;
        private int sourceSegHash;
        private int targetSegHash;
        /// <summary>
        /// Non-null exactly while the editor is in edit mode; every path that leaves edit mode goes
        /// through handleEndEditing, which resets it.
        /// </summary>
        private Comment editedComment;
        private readonly UsersOrderByEditTime userIndicies;

        /// <summary>
        /// Ids deleted from the list during this session; the set ignores a repeated deletion of
        /// the same id.
        /// </summary>
        public IEnumerable<Guid> DeletedCmtGuids => deletedCmtGuids;

        /// <summary>
        /// Replacement comments built by handleEndEditing. It holds at most one per id, because an
        /// older replacement with the same id is removed before the new one is added, and deleting
        /// a note removes its replacement.
        /// </summary>
        public IEnumerable<Comment> EditedComments => editedComments;

        /// <summary>
        /// The initializer is overwritten by the base constructor, which every constructor reaches.
        /// </summary>
        private bool userCanDeleteAnyComment = true;

        /// <summary>
        /// Document-level constructor. It chains to the base constructor, which passes true for
        /// delete rights when the context is null, then either hosts the document discussion view
        /// or removes the tabs.
        /// </summary>
        public CommentsEditForm(CommentsEditFormInitSettings callSource,
            DocumentDiscussionContext discussionContext, string userName, bool readOnly = false)
            :
            this(callSource, userName, discussionContext?.ProjectContext.UserCanDeleteAnyComment() ?? true, readOnly)
        {
            if (DesignHelper.IsDesigning())
                return;

            if (discussionContext != null)
            {
                hostedTopicsViewControl.Initialize(new DocumentTopicsViewModel(discussionContext));
                discussionIsVisible = true;
            }
            else
            {
                // With no discussion, the tab control is hidden and the split container moves from
                // the Notes page onto the form in the tab control's place, with all four anchors,
                // so only the notes area is shown.
                tabControl.Visible = false;
                tpNotes.Controls.Remove(splitContainer);
                splitContainer.Location = tabControl.Location;
                splitContainer.Size = tabControl.Size;
                splitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                Controls.Add(splitContainer);
                discussionIsVisible = false;
            }
            // Makes the whole current link text clickable, since the localization in the base
            // constructor may have replaced the designer text that the fixed link area was set
            // for.
            lnkApply.LinkArea = new LinkArea(0, lnkApply.Text.Length);
        }

        private readonly HashSet<Guid> deletedCmtGuids = new HashSet<Guid>();

        private readonly HashSet<Comment> editedComments = new HashSet<Comment>();

        /// <summary>
        /// Row-level constructor with the same layout switch, hosting a row discussion view and
        /// passing the optional user ordering on to the comment descriptors.
        /// </summary>
        public CommentsEditForm(CommentsEditFormInitSettings callSource,
            DocumentRowDiscussionContext discussionContext, string userName, bool readOnly = false, UsersOrderByEditTime userIndicies = null)
            :
            this(callSource, userName, discussionContext?.ProjectContext.UserCanDeleteAnyComment() ?? true, readOnly, userIndicies)
        {
            if (DesignHelper.IsDesigning())
                return;

            if (discussionContext != null)
            {
                hostedTopicsViewControl.Initialize(new DocumentRowTopicsViewModel(discussionContext));
                discussionIsVisible = true;
            }
            else
            {
                tabControl.Visible = false;
                tpNotes.Controls.Remove(splitContainer);
                splitContainer.Location = tabControl.Location;
                splitContainer.Size = tabControl.Size;
                splitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                Controls.Add(splitContainer);
                discussionIsVisible = false;
            }
        }


        /// <summary>
        /// Base constructor. InitializeComponent must run first because every later step touches
        /// controls; in the designer it stops before localization and the resource lookups that
        /// fill the two combos.
        /// </summary>
        public CommentsEditForm(CommentsEditFormInitSettings callSource, string userName, bool userCanDeleteAnyComment, bool readOnly = false, UsersOrderByEditTime userIndicies = null)
        {
            InitializeComponent();

            this.callSource = callSource;
            this.userName = userName;
            this.userCanDeleteAnyComment = userCanDeleteAnyComment;
            this.readOnly = readOnly;
            this.userIndicies = userIndicies;

            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            fillSeverityLevelComboBox();
            fillAppliesToComboBox(callSource);
        }

        /// <summary>
        /// Focus goes to the note text box once the form is visible. A negative saved splitter
        /// distance leaves the designer value of 258.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            tbNewComment.Focus();

            var panelDist = MQLayoutSettings.Instance.SplitContainerDistance;
            if (panelDist >= 0)
                splitContainer.SplitterDistance = panelDist;
        }

        /// <summary>
        /// Must run before the form loads, because CommentsEditForm_Load checks Panel1Collapsed,
        /// which this method sets. commentList must not be null. A non-null commentGuid must match
        /// exactly one comment in the list, or editComment's Single call throws; that match can be
        /// a deleted comment, since the lookup searches the full list. Null range lists become
        /// empty lists.
        /// </summary>
        public void SetCommentList(IEnumerable<Comment> commentList, IEnumerable<SegmentRange> sourceRanges, IEnumerable<SegmentRange> targetRanges, int sourceSegHash, int targetSegHash, Guid? commentGuid)
        {
            this.commentList = new List<Comment>(commentList);
            this.sourceRanges = sourceRanges == null ? new List<SegmentRange>() : new List<SegmentRange>(sourceRanges);
            this.targetRanges = targetRanges == null ? new List<SegmentRange>() : new List<SegmentRange>(targetRanges); ;
            this.sourceSegHash = sourceSegHash;
            this.targetSegHash = targetSegHash;

            var nondeletedComments = new List<Comment>();

            foreach (var comment in commentList)
            {
                if (!comment.IsDeleted)
                    nondeletedComments.Add(comment);
            }

            // Only when at least one comment is not deleted does the list get built and edit mode
            // get entered for commentGuid.
            if (nondeletedComments.Any())
            {
                resetCommentsView(nondeletedComments);

                if (commentGuid.HasValue)
                    editComment(commentGuid.Value);
            }
            else // There are no comments to show, so fold the uppper panel
            {
                // The collapsed state also stops Load from raising the saved height to its
                // minimum. The form gets shorter by 200 only when no discussion tab takes up the
                // space.
                splitContainer.Panel1Collapsed = true;
                if(!discussionIsVisible)
                    Height -= 200;
            }
        }

        /// <summary>
        /// Builds a new view model for each comment and replaces the hosted WPF child each time, so
        /// every change to the list calls this again with a freshly filtered list.
        /// </summary>
        void resetCommentsView(IEnumerable<Comment> nonDeletedComments)
        {
            var items = new List<CommentViewModel>();

            foreach (var comment in nonDeletedComments)
            {
                bool fullyCovered = false;
                var rangeRepresentation = Segment.Empty;

                // Only range-scoped comments get range text. Other comments keep Segment.Empty and
                // fullyCovered false, so the descriptor below receives true for its negated
                // argument.
                if (comment.AppliesTo == CommentAppliesTo.TargetRange && targetRanges != null)
                    CommentSegmentRangeHelper.GetRangeDisplayText(comment.CommentID, targetRanges, targetSegHash, out fullyCovered, out rangeRepresentation);
                else if (comment.AppliesTo == CommentAppliesTo.SourceRange && sourceRanges != null)
                    CommentSegmentRangeHelper.GetRangeDisplayText(comment.CommentID, sourceRanges, sourceSegHash, out fullyCovered, out rangeRepresentation);

                // The descriptor carries commentDeleted and editComment as callbacks, plus
                // readOnly, whether the current user wrote the comment (exact name match), and
                // whether this user may delete any comment.
                var dscr = new CommentContextDescriptor(
                    rangeRepresentation,
                    !fullyCovered,
                    "eng",
                    commentDeleted, editComment, readOnly,
                    comment.CreatorUser == userName,
                    userCanDeleteAnyComment,
                    userIndicies);

                items.Add(new CommentViewModel(comment, dscr));
            }

            var commentView = new CommentsView(items);
            ehComments.Child = commentView;
        }



        /// <summary>
        /// Callback from the list when a note is deleted. If the deleted note is the one being
        /// edited, its edits are dropped; if another note is being edited, the user chooses whether
        /// to apply those edits first. Only after that is the id recorded, any replacement for it
        /// is removed, and the list is rebuilt without it.
        /// </summary>
        void commentDeleted(Guid cmtGuid)
        {
            if (editedComment != null)
            {
                // The dialog and any edit handling run through SyncInvoke, and so does the rebuild
                // below.
                this.SyncInvoke(() =>
                                {
                                    if (cmtGuid.Equals(editedComment.CommentID))
                                        handleEndEditing(false);
                                    else
                                    {
                                        var capApply = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentsEditForm.ApplyChanges.Caption");
                                        var txtApply = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentsEditForm.ApplyChanges.Text");
                                        var res = MessageBox.Show(this, txtApply, capApply, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                                        if (res == DialogResult.Yes)
                                            handleEndEditing(true);
                                        else
                                            handleEndEditing(false);
                                    }
                                });
            }

            // The comment stays in commentList; only this set hides it from later rebuilds and
            // reports it to the caller.
            deletedCmtGuids.Add(cmtGuid);
            editedComments.RemoveWhere(c => c.CommentID == cmtGuid);

            var nondeletedComments = new List<Comment>();

            foreach (var comment in commentList)
            {
                if (!comment.IsDeleted && !deletedCmtGuids.Contains(comment.CommentID))
                    nondeletedComments.Add(comment);
            }

            this.SyncInvoke(() => resetCommentsView(nondeletedComments));
        }

        /// <summary>
        /// Callback from the list to edit a note. Choosing the same note again does nothing.
        /// Choosing another note while editing asks whether to apply the pending edits: Yes saves
        /// them through handleEndEditing, and No leaves them unsaved as the editor fields are
        /// loaded with the new note.
        /// </summary>
        void editComment(Guid cmtGuid)
        {
            if (editedComment != null)
            {
                if (!cmtGuid.Equals(editedComment.CommentID))
                {
                    var capApply = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentsEditForm.ApplyChanges.Caption");
                    var txtApply = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentsEditForm.ApplyChanges.Text");
                    var res = MessageBox.Show(this, txtApply, capApply, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (res == DialogResult.Yes)
                        handleEndEditing(true);
                }
                else
                    return;
            }

            // Single throws if no comment or more than one comment has this id. After an applied
            // edit the list holds the replacement object, which has the same id.
            editedComment = commentList.Single((c) => c.CommentID.Equals(cmtGuid));

            lnkApply.Visible = lnkCancelEdit.Visible = true;
            
            selectedSeverityLevel = (CommentCategory)editedComment.Category;

            // Refills the scope combo for the comment's own scope so its value is in the items.
            // For example, a TargetRange comment gets the TargetSubsegmentLevel list of Row,
            // Source, Target and the selected target text.
            switch (editedComment.AppliesTo)
            {
                case CommentAppliesTo.Document:
                    fillAppliesToComboBox(CommentsEditFormInitSettings.DocumentLevel);
                    break;
                case CommentAppliesTo.Row:
                    fillAppliesToComboBox(CommentsEditFormInitSettings.RowLevel);
                    break;
                case CommentAppliesTo.Source:
                    fillAppliesToComboBox(CommentsEditFormInitSettings.SourceLevel);
                    break;
                case CommentAppliesTo.Target:
                    fillAppliesToComboBox(CommentsEditFormInitSettings.TargetLevel);
                    break;
                case CommentAppliesTo.SourceRange:
                    fillAppliesToComboBox(CommentsEditFormInitSettings.SourceSubsegmentLevel);
                    break;
                case CommentAppliesTo.TargetRange:
                    fillAppliesToComboBox(CommentsEditFormInitSettings.TargetSubsegmentLevel);
                    break;
            }

            // The setter refills from callSource when the list has fewer than 4 items. For
            // example, with the dialog opened at TargetSubsegmentLevel, a Row comment's 3-item
            // list is replaced by the 4-item callSource list, and Row is then selected.
            selectedAppliesTo = editedComment.AppliesTo;
            cmbAppliesTo.Enabled = false;

            tbNewComment.Text = editedComment.Text;

            // The tint on the text box and severity combo is the visual sign of edit mode;
            // handleEndEditing restores the window color.
            tbNewComment.BackColor = cmbSeverity.BackColor = Color.FromArgb(0xC0, 0xFF, 0xC0);
        }

        /// <summary>
        /// Returns null for empty text. After OK while editing, FormClosing applies the edit and
        /// clears the text box, so this returns null and the edited text goes to EditedComments
        /// instead.
        /// </summary>
        public FreshCommentDetails NewCommentDetails
        {
            get
            {
                if (tbNewComment.Text.Length == 0)
                    return null;

                var freshCmtDtls = new FreshCommentDetails { NewCommentText = tbNewComment.Text };

                // The category is set only when the combo has items, and the NewCommentCategory
                // setter throws for values outside 0 to 3.
                if (cmbSeverity.Items.Count > 0 &&
                    cmbSeverity.Items.Count > cmbSeverity.SelectedIndex)
                    freshCmtDtls.NewCommentCategory = (int)selectedSeverityLevel;

                if (cmbAppliesTo.Items.Count > 0 &&
                    cmbAppliesTo.Items.Count > cmbAppliesTo.SelectedIndex)
                    freshCmtDtls.NewCommentAppliesTo = selectedAppliesTo;

                freshCmtDtls.NewCommentOrigin = CommentOrigin.User;

                return freshCmtDtls;
            }
        }

        /// <summary>
        /// Enter in the note box clicks OK instead of adding a new line. Combinations such as
        /// Shift+Enter carry modifier bits, so they don't equal Keys.Return and go to the default
        /// handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Return && tbNewComment.Focused)
            {
                bOK.PerformClick();

                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
       
        /// <summary>
        /// Binds four severity entries through DataSource, with Value holding the category as an
        /// int, which selectedSeverityLevel casts back.
        /// </summary>
        private void fillSeverityLevelComboBox()
        {
            List<SeverityComboBoxItem> items = new List<SeverityComboBoxItem>();

            items.Add(new SeverityComboBoxItem()
            {
                DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Information"),
                Value = (int)CommentCategory.Information
            });

            items.Add(new SeverityComboBoxItem()
            {
                DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Warning"),
                Value = (int)CommentCategory.Warning,
            });

            items.Add(new SeverityComboBoxItem()
            {
                DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Error"),
                Value = (int)CommentCategory.Error
            });

            items.Add(new SeverityComboBoxItem()
            {
                DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Other"),
                Value = (int)CommentCategory.Other
            });


            cmbSeverity.DataSource = items;
            cmbSeverity.DisplayMember = "DisplayName";
            cmbSeverity.ValueMember = "Value";
        }

        /// <summary>
        /// The getter casts the bound int back to the category; the setter rebinds the four entries
        /// first if the combo was emptied or has fewer than four.
        /// </summary>
        private CommentCategory selectedSeverityLevel
        {
            get
            {
                return (CommentCategory)cmbSeverity.SelectedValue;
            }
            set
            {
                if (cmbSeverity.DataSource == null ||
                    cmbSeverity.Items.Count < 4)
                    fillSeverityLevelComboBox();

                cmbSeverity.SelectedValue = (int)value;
            }
        }

        /// <summary>
        /// The getter unboxes the bound scope value. The setter rebinds from callSource, not from
        /// the edited comment, when there is no data source or fewer than 4 items; Document-level
        /// and row-level lists have 1 and 3 items, so they are replaced whenever this setter runs.
        /// </summary>
        private CommentAppliesTo selectedAppliesTo
        {
            get
            {
                return (CommentAppliesTo)cmbAppliesTo.SelectedValue;
            }
            set
            {
                if (cmbAppliesTo.DataSource == null ||
                    cmbAppliesTo.Items.Count < 4)
                    fillAppliesToComboBox(callSource);

                cmbAppliesTo.SelectedValue = value;
            }
        }

        /// <summary>
        /// ToString returns DisplayName, so the combo shows the text even when DisplayMember is not
        /// applied.
        /// </summary>
        public class AppliesToComboBoxItem
        {
            public string DisplayName { get; set; }
            public CommentAppliesTo Value { get; set; }

            public override string ToString()
            {
                return DisplayName;
            }
        }

        public class SeverityComboBoxItem
        {
            public string DisplayName { get; set; }
            public int Value { get; set; }

            public override string ToString()
            {
                return DisplayName;
            }
        }

        /// <summary>
        /// Data handed back to the caller for the new note. Scope is left at the enum default when
        /// the scope combo has no items.
        /// </summary>
        public class FreshCommentDetails
        {
            public string NewCommentText { get; set; }
            private int newCommentCategory;
            public int NewCommentCategory
            {
                // Reads as 0 for a stored value outside 0 to 3, while the setter below throws for
                // such values; the unset default is 0.
                get { return (newCommentCategory >3 || newCommentCategory < 0) ? 0 : newCommentCategory; }
                set
                {
                    if (value > 3 || value < 0)
                        throw new Exception("Invalid comment category value. The valid values are between 0 and 3");

                    newCommentCategory = value;
                }
            } 
            public CommentAppliesTo NewCommentAppliesTo { get; set; }
            public CommentOrigin NewCommentOrigin = CommentOrigin.User;
        }

        /// <summary>
        /// Builds the scope options for a level. Document gives one locked entry; Row, Source and
        /// Target give three entries; every other level gives those three plus a selected-text
        /// entry, which is source text only for SourceSubsegmentLevel.
        /// </summary>
        private void fillAppliesToComboBox(CommentsEditFormInitSettings callSource)
        {
            List<AppliesToComboBoxItem> items = new List<AppliesToComboBoxItem>();

            if (callSource == CommentsEditFormInitSettings.DocumentLevel)
            {
                items.Add(new AppliesToComboBoxItem()
                {
                    DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.Document"),
                    Value = CommentAppliesTo.Document
                });
                cmbAppliesTo.Enabled = false;
            }
            else if (callSource == CommentsEditFormInitSettings.SourceLevel ||
                     callSource == CommentsEditFormInitSettings.TargetLevel ||
                     callSource == CommentsEditFormInitSettings.RowLevel)
            {
                items.Add(new AppliesToComboBoxItem()
                {
                    DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.EntireRow"),
                    Value = CommentAppliesTo.Row
                });

                items.Add(new AppliesToComboBoxItem()
                {
                    DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.Source"),
                    Value = CommentAppliesTo.Source
                });

                items.Add(new AppliesToComboBoxItem()
                {
                    DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.Target"),
                    Value = CommentAppliesTo.Target
                });
                cmbAppliesTo.Enabled = true;
            }
            else
            {
                items.Add(new AppliesToComboBoxItem()
                {
                    DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.EntireRow"),
                    Value = CommentAppliesTo.Row
                });

                items.Add(new AppliesToComboBoxItem()
                {
                    DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.Source"),
                    Value = CommentAppliesTo.Source
                });

                items.Add(new AppliesToComboBoxItem()
                {
                    DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.Target"),
                    Value = CommentAppliesTo.Target
                });

                // The else branch covers TargetSubsegmentLevel and any level not tested above.
                if (callSource == CommentsEditFormInitSettings.SourceSubsegmentLevel)
                    items.Add(new AppliesToComboBoxItem()
                    {
                        DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.SelectedSourceText"),
                        Value = CommentAppliesTo.SourceRange
                    });
                else
                    items.Add(new AppliesToComboBoxItem()
                    {
                        DisplayName = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentAppliesTo.SelectedTargetText"),
                        Value = CommentAppliesTo.TargetRange
                    });
                cmbAppliesTo.Enabled = true;
            }

            cmbAppliesTo.DataSource = items;
            cmbAppliesTo.DisplayMember = "DisplayName";
            cmbAppliesTo.ValueMember = "Value";
            // Picks the default scope for the level: SourceSubsegmentLevel gives SourceRange,
            // TargetLevel gives Target, SourceLevel gives Source, RowLevel gives Row and
            // DocumentLevel gives Document; any other level, TargetSubsegmentLevel included, gives
            // TargetRange.
            cmbAppliesTo.SelectedValue = callSource == CommentsEditFormInitSettings.SourceSubsegmentLevel ?
                CommentAppliesTo.SourceRange :
                (callSource == CommentsEditFormInitSettings.TargetLevel ?
                CommentAppliesTo.Target :
                (callSource == CommentsEditFormInitSettings.SourceLevel ?
                CommentAppliesTo.Source :
                (callSource == CommentsEditFormInitSettings.RowLevel ?
                CommentAppliesTo.Row :
                (callSource == CommentsEditFormInitSettings.DocumentLevel ? CommentAppliesTo.Document :
                CommentAppliesTo.TargetRange))));
        }

        /// <summary>
        /// Load restores layout. The editor panel's minimum height is the group height plus its
        /// vertical margin, for example 158 + 8 = 166, before the group is docked to fill it.
        /// </summary>
        private void CommentsEditForm_Load(object sender, EventArgs e)
        {
            tbNewComment.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            splitContainer.Panel2MinSize = gbNewComment.Height + gbNewComment.Margin.Vertical;
            gbNewComment.Dock = DockStyle.Fill;


            var appData = UserApplicationData.Instance;

            Size size;
            Point loc;

            // Document-level and grid-level dialogs keep separate saved bounds. When the notes
            // list is shown, a saved height below 402 is raised to 402 and written back to
            // settings.
            if (callSource == CommentsEditFormInitSettings.DocumentLevel)
            {
                if (!splitContainer.Panel1Collapsed)
                {
                    if (appData.DocumentListCommentEditFormSize.Height < 402)
                    {
                        appData.DocumentListCommentEditFormSize = new Size(appData.DocumentListCommentEditFormSize.Width, 402);
                    }
                }

                size = appData.DocumentListCommentEditFormSize;
                loc = appData.DocumentListCommentEditFormLocation;
            }
            else
            {
                if (!splitContainer.Panel1Collapsed)
                {
                    if (appData.TransGridCommentEditFormSize.Height < 402)
                    {
                        appData.TransGridCommentEditFormSize = new Size(appData.TransGridCommentEditFormSize.Width, 402);
                    }
                }

                size = appData.TransGridCommentEditFormSize;
                loc = appData.TransGridCommentEditFormLocation;
            }

            // A saved width or height of -1 skips restoring.
            if (size.Width != -1 &&
                size.Height != -1)
            {
                Size tmpsize = this.Size;
                Point tmploc = this.Location;
                this.Size = size;
                this.Location = loc;

                // Saved bounds are kept only when the whole window fits inside a single screen; a
                // window spanning two monitors also goes back to its default bounds.
                if (!isContainedByAnyScreen(this.DesktopBounds))
                {
                    this.Size = tmpsize;
                    this.Location = tmploc;

                }
            }

            // When SetCommentList has already opened an edit, the edited note's severity is kept
            // instead of the last-used one.
            if (editedComment == null)
            {
                selectedSeverityLevel = appData.LastUsedCommentCategory;
            }
        }

        /// <summary>
        /// Closing with OK while editing applies the edit first, so it reaches EditedComments and
        /// the note text is cleared. The severity is saved only on OK, while location and size are
        /// saved on every close.
        /// </summary>
        private void CommentsEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK &&
                editedComment != null)
                handleEndEditing(true);

            UserAppData appData = UserAppData.Instance;

            if (this.DialogResult == DialogResult.OK)
            {
                appData.LastUsedCommentCategory = selectedSeverityLevel;
            }

            if (callSource == CommentsEditFormInitSettings.DocumentLevel)
            {
                appData.DocumentListCommentEditFormLocation = this.Location;
                appData.DocumentListCommentEditFormSize = this.Size;
            }
            else
            {
                appData.TransGridCommentEditFormLocation = this.Location;
                appData.TransGridCommentEditFormSize = this.Size;
            }
        }

        /// <summary>
        /// True if any single screen's bounds contain the whole rectangle.
        /// </summary>
        private bool isContainedByAnyScreen(Rectangle rect)
        {
            foreach (Screen screen in Screen.AllScreens)
                if (screen.Bounds.Contains(rect))
                    return true;

            return false;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Notes-and-discussions.html");
        }

        private void lnkApply_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            handleEndEditing(true);
        }

        private void lnkCancelEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            handleEndEditing(false);
        }

        /// <summary>
        /// Leaving the Notes tab during an edit asks whether to apply it. Either answer ends edit
        /// mode, so the Notes tab is back in new-note mode when the user returns to it.
        /// </summary>
        private void tabControl_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            if (editedComment != null && e.TabPage == tpNotes)
            {
                string capApply = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentsEditForm.ApplyChanges.Caption");
                string txtApply = RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentsEditForm.ApplyChanges.Text");

                var res = MessageBox.Show(this, txtApply, capApply, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (res == DialogResult.Yes)
                    handleEndEditing(true);
                else
                    handleEndEditing(false);
            }
        }

        /// <summary>
        /// Ends edit mode. With applyChanges, editedComment must be set, since its id is reused for
        /// a new Comment built from the current text box content (even if empty), the current user
        /// as author, the current UTC time, severity and scope, user origin, and not deleted. Both
        /// combos then go back to the callSource defaults and the editor is cleared.
        /// </summary>
        private void handleEndEditing(bool applyChanges)
        {
            if (applyChanges)
            {
                // The old object is removed and the replacement is appended, which moves that id
                // to the end of commentList.
                commentList.Remove(editedComment);

                // Removal is by id, so a second edit of the same note replaces its earlier
                // replacement in the output set.
                if (editedComments.Any(c => c.CommentID.Equals(editedComment.CommentID)))
                    editedComments.RemoveWhere(c => c.CommentID.Equals(editedComment.CommentID));

                var cmt = new Comment(editedComment.CommentID, tbNewComment.Text, userName, TimeStamp.UtcNow,
                    (byte)selectedSeverityLevel, selectedAppliesTo, CommentOrigin.User, false);
                
                commentList.Add(cmt);
                editedComments.Add(cmt);
                
                var nondeletedComments = new List<Comment>();

                foreach (var comment in commentList)
                {
                    if (!comment.IsDeleted && !deletedCmtGuids.Contains(comment.CommentID))
                        nondeletedComments.Add(comment);
                }

                resetCommentsView(nondeletedComments);
            }

            // Unbinding first drops the edit-time item lists, so the refills below start fresh
            // from callSource.
            cmbAppliesTo.DataSource = null;
            cmbSeverity.DataSource = null;

            fillAppliesToComboBox(callSource);
            fillSeverityLevelComboBox();
            editedComment = null;
            cmbSeverity.BackColor = tbNewComment.BackColor = SystemColors.Window;
            lnkApply.Visible = lnkCancelEdit.Visible = false;
            tbNewComment.Text = string.Empty;
        }

        /// <summary>
        /// Repaints the flat combo after a resize.
        /// </summary>
        private void cmb_SizeChanged(object sender, EventArgs e)
        {
            (sender as ComboBox).Invalidate();  
        }

        /// <summary>
        /// Runs cleanup once the form has closed.
        /// </summary>
        private void CommentsEditForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            UnInit();
        }

        /// <summary>
        /// Releases the discussion view and the WPF host, then saves the splitter distance that
        /// OnShown restores next time. ehComments is null afterwards.
        /// </summary>
        public void UnInit()
        {
            hostedTopicsViewControl.UnInit();
            ElementHostHelper.DisposeElementHost(ehComments);
            ehComments = null;
            MQLayoutSettings.Instance.SplitContainerDistance = splitContainer.SplitterDistance;
        }

        private IContainer components = null;

        /// <summary>
        /// Disposes the designer component container together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. OK and Cancel close the modal dialog with their DialogResult, which
        /// FormClosing reads, and CancelButton maps Escape to Cancel. The split container starts
        /// inside the Notes tab page until a constructor without a discussion context moves it onto
        /// the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.bOK = new Button();
            this.bCancel = new Button();
            this.tbNewComment = new TextBox();
            this.splitContainer = new SplitContainer();
            this.gbCommentsList = new GroupBox();
            this.ehComments = new ElementHost();
            this.gbNewComment = new GroupBox();
            this.label3 = new Label();
            this.cmbAppliesTo = new FlatStyleComboBox();
            this.label2 = new Label();
            this.cmbSeverity = new FlatStyleComboBox();
            this.label1 = new Label();
            this.tabControl = new TabControl();
            this.tpNotes = new TabPage();
            this.tpDiscussion = new TabPage();
            this.hostedTopicsViewControl = new HostedTopicsViewControl();
            this.btnHelp = new Button();
            this.lnkApply = new LinkLabelEx();
            this.lnkCancelEdit = new LinkLabelEx();
            this.lIsUserComment = new Label();
            ((ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.gbCommentsList.SuspendLayout();
            this.gbNewComment.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpNotes.SuspendLayout();
            this.tpDiscussion.SuspendLayout();
            this.SuspendLayout();
            // 
            // bOK
            // 
            this.bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bOK.DialogResult = DialogResult.OK;
            this.bOK.Location = new Point(412, 479);
            this.bOK.Margin = new Padding(4);
            this.bOK.Name = "bOK";
            this.bOK.Size = new Size(112, 28);
            this.bOK.TabIndex = 3;
            this.bOK.Text = "&OK";
            this.bOK.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            this.bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Location = new Point(533, 479);
            this.bCancel.Margin = new Padding(4);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(112, 28);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // tbNewComment
            // 
            this.tbNewComment.Location = new Point(12, 98);
            this.tbNewComment.Margin = new Padding(4);
            this.tbNewComment.Multiline = true;
            this.tbNewComment.Name = "tbNewComment";
            this.tbNewComment.Size = new Size(715, 50);
            this.tbNewComment.TabIndex = 5;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.IsSplitterFixed = false;
            this.splitContainer.Location = new Point(4, 4);
            this.splitContainer.Margin = new Padding(4);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.gbCommentsList);
            this.splitContainer.Panel2.Controls.Add(this.gbNewComment);
            this.splitContainer.Size = new Size(739, 421);
            this.splitContainer.SplitterDistance = 258;
            this.splitContainer.SplitterWidth = 5;
            this.splitContainer.TabIndex = 10;
            // 
            // gbCommentsList
            // 
            this.gbCommentsList.Controls.Add(this.ehComments);
            this.gbCommentsList.Dock = DockStyle.Fill;
            this.gbCommentsList.Location = new Point(0, 0);
            this.gbCommentsList.Margin = new Padding(4);
            this.gbCommentsList.Name = "gbCommentsList";
            this.gbCommentsList.Padding = new Padding(11, 5, 11, 10);
            this.gbCommentsList.Size = new Size(739, 258);
            this.gbCommentsList.TabIndex = 0;
            this.gbCommentsList.TabStop = false;
            this.gbCommentsList.Text = "View notes";
            // 
            // ehComments
            // 
            this.ehComments.Dock = DockStyle.Fill;
            this.ehComments.Location = new Point(11, 20);
            this.ehComments.Margin = new Padding(4);
            this.ehComments.Name = "ehComments";
            this.ehComments.Size = new Size(717, 228);
            this.ehComments.TabIndex = 0;
            this.ehComments.Text = "elementHost1";
            this.ehComments.Child = null;
            // 
            // gbNewComment
            // 
            this.gbNewComment.Controls.Add(this.label3);
            this.gbNewComment.Controls.Add(this.cmbAppliesTo);
            this.gbNewComment.Controls.Add(this.label2);
            this.gbNewComment.Controls.Add(this.cmbSeverity);
            this.gbNewComment.Controls.Add(this.label1);
            this.gbNewComment.Controls.Add(this.tbNewComment);
            this.gbNewComment.Location = new Point(0, 0);
            this.gbNewComment.Margin = new Padding(4);
            this.gbNewComment.Name = "gbNewComment";
            this.gbNewComment.Padding = new Padding(4);
            this.gbNewComment.Size = new Size(739, 158);
            this.gbNewComment.TabIndex = 0;
            this.gbNewComment.TabStop = false;
            this.gbNewComment.Text = "Add note";
            // 
            // label3
            // 
            this.label3.Location = new Point(11, 74);
            this.label3.Margin = new Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(171, 22);
            this.label3.TabIndex = 4;
            this.label3.Text = "Comment text:";
            // 
            // cmbAppliesTo
            // 
            this.cmbAppliesTo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbAppliesTo.BorderColor = Color.DarkGray;
            this.cmbAppliesTo.BorderStyle = ButtonBorderStyle.Solid;
            this.cmbAppliesTo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAppliesTo.FlatStyle = FlatStyle.Popup;
            this.cmbAppliesTo.FormattingEnabled = true;
            this.cmbAppliesTo.Location = new Point(181, 49);
            this.cmbAppliesTo.Margin = new Padding(4);
            this.cmbAppliesTo.Name = "cmbAppliesTo";
            this.cmbAppliesTo.Size = new Size(546, 24);
            this.cmbAppliesTo.TabIndex = 3;
            this.cmbAppliesTo.SizeChanged += new EventHandler(this.cmb_SizeChanged);
            // 
            // label2
            // 
            this.label2.Location = new Point(11, 49);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(171, 25);
            this.label2.TabIndex = 2;
            this.label2.Text = "Applies to";
            // 
            // cmbSeverity
            // 
            this.cmbSeverity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbSeverity.BorderColor = Color.DarkGray;
            this.cmbSeverity.BorderStyle = ButtonBorderStyle.Solid;
            this.cmbSeverity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSeverity.FlatStyle = FlatStyle.Popup;
            this.cmbSeverity.FormattingEnabled = true;
            this.cmbSeverity.Location = new Point(181, 20);
            this.cmbSeverity.Margin = new Padding(4);
            this.cmbSeverity.Name = "cmbSeverity";
            this.cmbSeverity.Size = new Size(546, 24);
            this.cmbSeverity.TabIndex = 1;
            this.cmbSeverity.SizeChanged += new EventHandler(this.cmb_SizeChanged);
            // 
            // label1
            // 
            this.label1.Location = new Point(11, 25);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(171, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "Severity level";
            // 
            // tabControl
            // 
            this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl.Controls.Add(this.tpNotes);
            this.tabControl.Controls.Add(this.tpDiscussion);
            this.tabControl.Location = new Point(11, 10);
            this.tabControl.Margin = new Padding(4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(755, 458);
            this.tabControl.TabIndex = 0;
            this.tabControl.Deselecting += new TabControlCancelEventHandler(this.tabControl_Deselecting);
            // 
            // tpNotes
            // 
            this.tpNotes.Controls.Add(this.splitContainer);
            this.tpNotes.Location = new Point(4, 25);
            this.tpNotes.Margin = new Padding(4);
            this.tpNotes.Name = "tpNotes";
            this.tpNotes.Padding = new Padding(4);
            this.tpNotes.Size = new Size(747, 429);
            this.tpNotes.TabIndex = 0;
            this.tpNotes.Text = "Notes";
            this.tpNotes.UseVisualStyleBackColor = true;
            // 
            // tpDiscussion
            // 
            this.tpDiscussion.Controls.Add(this.hostedTopicsViewControl);
            this.tpDiscussion.Location = new Point(4, 25);
            this.tpDiscussion.Margin = new Padding(4);
            this.tpDiscussion.Name = "tpDiscussion";
            this.tpDiscussion.Padding = new Padding(4);
            this.tpDiscussion.Size = new Size(747, 429);
            this.tpDiscussion.TabIndex = 1;
            this.tpDiscussion.Text = "Discussion";
            this.tpDiscussion.UseVisualStyleBackColor = true;
            // 
            // hostedTopicsViewControl
            // 
            this.hostedTopicsViewControl.Dock = DockStyle.Fill;
            this.hostedTopicsViewControl.Location = new Point(4, 4);
            this.hostedTopicsViewControl.Margin = new Padding(5);
            this.hostedTopicsViewControl.Name = "hostedTopicsViewControl";
            this.hostedTopicsViewControl.Size = new Size(739, 421);
            this.hostedTopicsViewControl.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnHelp.Location = new Point(653, 479);
            this.btnHelp.Margin = new Padding(4);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(112, 28);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // lnkApply
            // 
            this.lnkApply.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            this.lnkApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lnkApply.Font = new Font("Verdana", 8.25F);
            this.lnkApply.ForeColor = Color.FromArgb(0, 0, 192);
            this.lnkApply.LinkArea = new LinkArea(0, 7);
            this.lnkApply.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lnkApply.LinkColor = Color.FromArgb(0, 0, 192);
            this.lnkApply.Location = new Point(185, 480);
            this.lnkApply.Margin = new Padding(4, 0, 4, 0);
            this.lnkApply.Name = "lnkApply";
            this.lnkApply.Size = new Size(105, 25);
            this.lnkApply.TabIndex = 1;
            this.lnkApply.TabStop = true;
            this.lnkApply.Text = "&Apply";
            this.lnkApply.TextAlign = ContentAlignment.MiddleRight;
            this.lnkApply.UseCompatibleTextRendering = true;
            this.lnkApply.Visible = false;
            this.lnkApply.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            this.lnkApply.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkApply_LinkClicked);
            // 
            // lnkCancelEdit
            // 
            this.lnkCancelEdit.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            this.lnkCancelEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lnkCancelEdit.Font = new Font("Verdana", 8.25F);
            this.lnkCancelEdit.ForeColor = Color.FromArgb(0, 0, 192);
            this.lnkCancelEdit.LinkArea = new LinkArea(0, 13);
            this.lnkCancelEdit.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lnkCancelEdit.LinkColor = Color.FromArgb(0, 0, 192);
            this.lnkCancelEdit.Location = new Point(299, 480);
            this.lnkCancelEdit.Margin = new Padding(4, 0, 4, 0);
            this.lnkCancelEdit.Name = "lnkCancelEdit";
            this.lnkCancelEdit.Size = new Size(105, 25);
            this.lnkCancelEdit.TabIndex = 2;
            this.lnkCancelEdit.TabStop = true;
            this.lnkCancelEdit.Text = "Ca&ncel edit";
            this.lnkCancelEdit.TextAlign = ContentAlignment.MiddleRight;
            this.lnkCancelEdit.UseCompatibleTextRendering = true;
            this.lnkCancelEdit.Visible = false;
            this.lnkCancelEdit.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            this.lnkCancelEdit.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkCancelEdit_LinkClicked);
            // 
            // lIsUserComment
            // 
            this.lIsUserComment.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lIsUserComment.AutoSize = true;
            this.lIsUserComment.Location = new Point(8, 485);
            this.lIsUserComment.Name = "lIsUserComment";
            this.lIsUserComment.Size = new Size(217, 17);
            this.lIsUserComment.TabIndex = 6;
            this.lIsUserComment.Text = "This comment is created by a user.";
            // 
            // CommentsEditForm
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new Size(772, 522);
            this.Controls.Add(this.lIsUserComment);
            this.Controls.Add(this.lnkCancelEdit);
            this.Controls.Add(this.lnkApply);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(727, 469);
            this.Name = "CommentsEditForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Notes";
            this.FormClosing += new FormClosingEventHandler(this.CommentsEditForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.CommentsEditForm_FormClosed);
            this.Load += new EventHandler(this.CommentsEditForm_Load);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.gbCommentsList.ResumeLayout(false);
            this.gbNewComment.ResumeLayout(false);
            this.gbNewComment.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tpNotes.ResumeLayout(false);
            this.tpDiscussion.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Designer-created controls. ehComments is set to null by UnInit, and
        /// hostedTopicsViewControl is initialized only by a constructor that receives a discussion
        /// context.
        /// </summary>
        private Button bOK;
        private Button bCancel;
        private TextBox tbNewComment;
        private SplitContainer splitContainer;
        private TabControl tabControl;
        private TabPage tpNotes;
        private TabPage tpDiscussion;
        private HostedTopicsViewControl hostedTopicsViewControl;
        private GroupBox gbNewComment;
        private Label label3;
        private FlatStyleComboBox cmbAppliesTo;
        private Label label2;
        private FlatStyleComboBox cmbSeverity;
        private Label label1;
        private GroupBox gbCommentsList;
        private ElementHost ehComments;
        private Button btnHelp;
        private LinkLabelEx lnkApply;
        private LinkLabelEx lnkCancelEdit;
        private Label lIsUserComment;
    }
}
