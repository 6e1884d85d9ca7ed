/*
 * Shows the comments and context ID of one translation row in a WPF pane hosted in a WinForms
 * ElementHost. SetDisplayedData stores the row and rebuilds the view: it cleans up the old comment
 * view models, copies the row's context ID, and builds one CommentViewModel per non-deleted
 * comment, with its range text looked up among the valid and invalid source or target ranges.
 * Delete and edit requests from each comment come back through commentDeleted and editComment,
 * which pass them to the handler given to the constructor. The user name and delete right are read
 * only during a rebuild, so SetUserInformationForDocument must run before SetDisplayedData for
 * them to take effect. Mouse enter and leave events from the hosted pane are raised again as this
 * control's own events.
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
using RentaZo.CoreStructures.DocElements;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Comments;
using Bridarix.Utils;

namespace RentaZo.Translation;

public class ActiveCommentsControl : UserControl
{
    public enum CommentAction
    {
        Delete, Edit
    }

    /// <summary>
    /// Receives the comment's GUID and the action the user asked for; this control never performs
    /// the delete or edit itself.
    /// </summary>
    public delegate void CommentActionHandler(Guid commentGuid, CommentAction action);

    private CommentActionHandler handleCommentAction;
    private TranslationRowControl activeRow;
    private CommentsAndContextIdPane commentsView;
    private CommentsAndContextIdViewModel viewModel;
    /// <summary>
    /// Compared with each comment's CreatorUser to set isOwner; a change only shows after the next
    /// rebuild.
    /// </summary>
    private string currentUserName;
    private bool userCanDeleteAnyComment;
    private IContainer components;
    private ElementHost ehComments;

    public ActiveCommentsControl(CommentActionHandler handleCommentAction)
    {
        InitializeComponent();
        Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

        // In designer mode the handler, the pane and the view model are never set, so viewModel
        // stays null.
        if (DesignHelper.IsDesigning()) return;

        this.handleCommentAction = handleCommentAction;

        commentsView = new CommentsAndContextIdPane();
        commentsView.MouseEnter += onMouseEnter;
        commentsView.MouseLeave += onMouseLeave;
        viewModel = new CommentsAndContextIdViewModel();
        commentsView.DataContext = viewModel;
        ehComments.Child = commentsView;
        ehComments.Visible = true;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
    }

    private void onMouseEnter(object sender, EventArgs e)
    {
        // The control's own MouseEnter is also wired to this handler in InitializeComponent, so
        // without this check OnMouseEnter would raise MouseEnter and call back in here without
        // end.
        if (sender == this) return;
        OnMouseEnter(null);
    }
    private void onMouseLeave(object sender, EventArgs e)
    {
        if (Parent == null) return;
        if (sender == this) return;

        // Location is relative to the parent, so the parent converts it to screen coordinates. A
        // leave from the pane onto a point still inside this control's bounds is not reported.
        var topLeft = Parent.PointToScreen(Location);
        var rect = new Rectangle(topLeft, new Size(Bounds.Width, Bounds.Height));
        if (rect.Contains(Cursor.Position)) return;
        OnMouseLeave(null);
    }

    /// <summary>
    /// Clears only the comment selection and leaves the context ID selection as it is, unlike
    /// ClearSelection.
    /// </summary>
    public void ClearCommentSelection()
    {
        var selectedItem = viewModel.Comments?.SelectedItem;
        if (selectedItem is null) return;

        viewModel.Comments.SelectedItem = null;
        selectedItem.SelectionLength = 0;
        selectedItem.SelectionStart = 0;
        selectedItem.IsSelected = false;
    }

    public void ClearDisplayedData()
    {
        // Each old comment view model gets Cleanup before the list is dropped.
        if (viewModel.HasComments)
        {
            foreach (var vm in viewModel.Comments.CommentViewModels)
            {
                vm.Cleanup();
            }
        }

        viewModel.Comments = null;
        viewModel.ContextId = String.Empty;
    }

    public void SetDisplayedData(TranslationRowControl activeRow)
    {
        this.activeRow = activeRow;
        doUpdateView();
    }

    public void SelectComment(Guid commentId, int start, int length)
    {
        // Any earlier selection is cleared first. If no shown comment has this ID (deleted
        // comments are never shown), nothing stays selected.
        ClearSelection();

        var toSelect = viewModel?.Comments?.CommentViewModels?.FirstOrDefault(c => c.CommentId == commentId);
        if (toSelect is null) return;

        viewModel.Comments.SelectedItem = toSelect;
        toSelect.SelectionStart = start;
        toSelect.SelectionLength = length;
        toSelect.IsSelected = true;
        commentsView.ScrollToSelectedComment();
    }
    public void SelectContextId(int start, int length)
    {
        ClearSelection();

        // Without a context ID the selection stays at start 0 and length 0, as set by
        // ClearSelection.
        if (viewModel.HasContextID)
        {
            viewModel.ContextIdSelectionStart = start;
            viewModel.ContextIdSelectionLength = length;
        }
    }
    public void ClearSelection()
    {
        viewModel.ContextIdSelectionLength = 0;
        viewModel.ContextIdSelectionStart = 0;

        var selectedItem = viewModel?.Comments?.SelectedItem;
        if (selectedItem is null) return;

        viewModel.Comments.SelectedItem = null;
        selectedItem.SelectionLength = 0;
        selectedItem.SelectionStart = 0;
        selectedItem.IsSelected = false;
    }

    private void doUpdateView()
    {
        ClearDisplayedData();

        var cmtViewModels = new List<CommentViewModel>();
        // With no active row the context ID becomes null and an empty comment list is shown.
        var ctxId = activeRow?.Data.Meta.ContextId;
        viewModel.ContextIdSelectionStart = 0;
        viewModel.ContextIdSelectionLength = 0;
        viewModel.ContextId = ctxId;

        if (activeRow != null)
        {
            var data = activeRow.Data.EditableData;

            // Putting valid and invalid ranges together
            var sourceRanges = new List<RentaZo.CoreStructures.RowDecorations.SegmentRange>(data.SourceRanges);
            sourceRanges.AddRange(data.InvalidSourceRanges);
            var targetRanges = new List<RentaZo.CoreStructures.RowDecorations.SegmentRange>(data.TargetRanges);
            targetRanges.AddRange(data.InvalidTargetRanges);

            var comments = new List<Comment>(data.Comments);
            var srcRanges = new List<RentaZo.CoreStructures.RowDecorations.SegmentRange>(sourceRanges);
            var tgtRanges = new List<RentaZo.CoreStructures.RowDecorations.SegmentRange>(targetRanges);
            // These hash codes go to CommentSegmentRangeHelper with the matching range list, which
            // reports whether the comment's range is orphaned and what text to show.
            var sourceHC = activeRow.Data.Source.GetHashCode();
            var targetHC = data.Target.GetHashCode();

            var commentsToShow = new List<Comment>();
            foreach (var cmt in comments)
            {
                if(!cmt.IsDeleted) // Important not to display deleted comments
                    commentsToShow.Add(cmt);
            }

            foreach (var cmt in commentsToShow)
            {
                var isRangeOrphaned = false;
                // A comment that applies to neither source nor target keeps these defaults, so it
                // shows empty range text and its range counts as existing.
                var rangeText = Segment.Empty;

                if (cmt.AppliesTo == CommentAppliesTo.Target && tgtRanges != null)
                {
                    CommentSegmentRangeHelper.GetRangeDisplayText(cmt.CommentID, tgtRanges, targetHC, out isRangeOrphaned, out rangeText);
                }
                else if (cmt.AppliesTo == CommentAppliesTo.Source && srcRanges != null)
                {
                    CommentSegmentRangeHelper.GetRangeDisplayText(cmt.CommentID, srcRanges, sourceHC, out isRangeOrphaned, out rangeText);
                }

                // The descriptor carries commentDeleted and editComment as callbacks, so the
                // comment view sends its delete and edit requests back through this control.
                var cmtViewCtx = new CommentContextDescriptor(rangeText,
                    !isRangeOrphaned, // = CommentRangeExists
                    "eng", // locale
                    commentDeleted, editComment, false,
                    isOwner: cmt.CreatorUser == currentUserName,
                    userCanDeleteAnyComment: userCanDeleteAnyComment,
                    userIndices: activeRow.Data.UserIndices);

                cmtViewModels.Add(new CommentViewModel(cmt, cmtViewCtx));
            }
        }

        // A new collection is assigned even when it is empty, replacing the null set by
        // ClearDisplayedData.
        viewModel.Comments = new CommentsViewModel(cmtViewModels);
    }

    private void commentDeleted(Guid cmtGuid)
    {
        // Passing through the event without handling it.
        InvokeHelper.SyncInvoke(this, () => { handleCommentAction(cmtGuid, CommentAction.Delete); });
    }

    private void editComment(Guid cmtGuid)
    {
        // Passing through the event without handling it.
        InvokeHelper.SyncInvoke(this, () => { handleCommentAction(cmtGuid, CommentAction.Edit); });
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The pane's mouse handlers are detached before UnInit disposes the element host that
            // holds the pane.
            handleCommentAction = null;
            viewModel = null;
            if (commentsView != null)
            {
                commentsView.MouseEnter -= onMouseEnter;
                commentsView.MouseLeave -= onMouseLeave;
                commentsView = null;
            }
            UnInit();
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Public and also called from Dispose; after it, ehComments is null.
    /// </summary>
    public void UnInit()
    {
        ElementHostHelper.DisposeElementHost(ehComments);
        ehComments = null;
    }

    public void SetUserInformationForDocument(string currentUserName, bool userCanDeleteAnyComment)
    {
        this.currentUserName = currentUserName;
        this.userCanDeleteAnyComment = userCanDeleteAnyComment;
    }

    private void InitializeComponent()
    {
        ehComments = new ElementHost();
        SuspendLayout();

        ehComments.Dock = DockStyle.Fill;
        ehComments.Location = new Point(0, 0);
        ehComments.Name = "ehComments";
        ehComments.Size = new Size(715, 442);
        ehComments.TabIndex = 1;
        ehComments.Text = "ehComments";
        ehComments.Child = null;

        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Window;
        Controls.Add(ehComments);
        Name = "ActiveCommentsControl";
        Size = new Size(715, 442);
        MouseEnter += onMouseEnter;
        MouseLeave += onMouseLeave;
        ResumeLayout(false);
    }
}
