/*
 * Presents one discussion topic to a WPF view and carries out the user's actions on it against the
 * server discussion manager. Most actions follow one pattern: set IsBusy, run the server update
 * and a re-fetch of the topic on a worker task, then continue on the UI synchronization context to
 * report errors or refresh every bound property. The local topic field is swapped for the server's
 * copy after each change, so the display properties always read the latest fetched state. Note
 * lists are copied newest first into the Notes collection, and the owning list is told about
 * changes through the supplied callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Drawing.Imaging;
using Bridarix.Utils.Application;
using System.Drawing;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Controls.Discussion;
using RentaZo.Common;
using System.Windows.Forms;
using RentaZo.Common.Telemetry.AppInsights;
using System.Windows.Media;
using RentaZo.Controls.Telemetry;
using RentaZo.Security;
using TextBox = System.Windows.Controls.TextBox;
using Button = System.Windows.Controls.Button;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.Forms.MessageBox;
using DocumentReference = RentaZo.Networking.Common.Discussion.DocumentReference;

namespace RentaZo.Controls.WPF.Discussion
{
  public class TopicViewModel : ViewModelBase
  {
    /// <summary>
    /// Supplies the project context used to resolve documents, the current user and the server
    /// licence, plus the relation type that decides whether navigation and editing controls show.
    /// </summary>
    private DiscussionContext discussionContext;
    /// <summary>
    /// Replaced by a fresh server copy after each successful update; every display and visibility
    /// property reads from it.
    /// </summary>
    private TopicEntry topic;
    private IServerDiscussionManager discussionManager;
    /// <summary>
    /// Called with the refreshed topic and the current notes so the owning list can update its own
    /// copy.
    /// </summary>
    private TopicsViewModel.TopicModifiedDelegate onTopicModified;
    private TopicsViewModel.DeleteTopicDelegate deleteTopic;
    private IRentazoTelemetryLogger telemetryLogger;
    /// <summary>
    /// Formatted once in the constructor and only set for Document and Segment topics; for other
    /// topics it stays null.
    /// </summary>
    private string docNameWithLang;
    /// <summary>
    /// Backing text of the note box; sendNoteExecute reads it, and it is cleared after a successful
    /// send.
    /// </summary>
    private string note = string.Empty;

    /// <summary>
    /// Starts true only when the constructor receives a note list, so the discussion panel opens
    /// already filled.
    /// </summary>
    private bool areNotesVisible = false;     
    private List<UserDisplayInfo> users;
    public ObservableCollection<NoteEntry> Notes { get; set; }

    public TopicViewModel(
      TopicEntry topic,
      DiscussionContext discussionContext,
      List<UserDisplayInfo> users,
      IServerDiscussionManager discussionManager,
      TopicsViewModel.TopicModifiedDelegate onTopicModified,
      TopicsViewModel.DeleteTopicDelegate deleteTopic,
      IRentazoTelemetryLogger telemetryLogger,
      List<NoteEntry> notes = null)
    {
      // Constructor fails with an exception if a document-linked topic points to a document the
      // project does not hold, so no view model is built for such a topic.
      this.discussionContext = discussionContext;
      this.topic = topic;
      this.users = users;
      this.discussionManager = discussionManager;
      this.onTopicModified = onTopicModified;
      this.deleteTopic = deleteTopic;
      this.telemetryLogger = telemetryLogger;

      // Only Document and Segment topics carry a document reference to resolve; other relation
      // types skip the lookup.
      if (topic.PrimaryRelationType.Equals(RelationType.Segment) || topic.PrimaryRelationType.Equals(RelationType.Document))
      {
        string docName, docLang;
        if (discussionContext.ProjectContext.TryGetDocument(((DocumentReference)topic.PrimaryRelationReference).DocumentGuid, out docName, out docLang))
        {
          // For example a document named Manual in language de gives "Manual (de)".
          this.docNameWithLang = string.Format("{0} ({1})", docName, docLang);
        }
        else
        {
          throw new ApplicationException("The project does not contain the document, do not show in the topic list.");
        }
      }

      this.Notes = new ObservableCollection<NoteEntry>();
      if (notes != null)
      {
        // Notes are copied newest first, with only these five fields carried over, matching what
        // loadNotes produces later.
        foreach (NoteEntry note in notes.OrderByDescending(n => n.CreatedDateUtc))
        {
          this.Notes.Add(new NoteEntry()
          {
            Guid = note.Guid,
            Content = note.Content,
            CreatedByUserName = note.CreatedByUserName,
            CreatedDateUtc = note.CreatedDateUtc,
            IsBroadcast = note.IsBroadcast,
          });
        }
        this.areNotesVisible = true;
      }

      // Each CanExecute method mirrors one of the visibility properties below, so a command is
      // enabled exactly when its control would be shown.
      this.StickyCommand = new RelayCommand(this.stickyExecute, this.stickyCanExecute);
      this.DeleteTopicCommand = new RelayCommand(this.deleteTopicExecute, this.deleteTopicCanExecute);
      this.FollowTopicCommand = new RelayCommand(this.followTopicExecute, this.followTopicCanExecute);
      this.ViewDiscussionCommand = new RelayCommand(this.viewDiscussionExecute, this.viewDiscussionCanExecute);
      this.AddNoteCommand = new RelayCommand<TextBox>(this.addNoteExecute, this.addNoteCanExecute);
      this.ChangeStatusCommand = new RelayCommand<Button>(this.changeStatusExecute, this.changeStatusCanExecute);
      this.ChangeSuggestionCommand = new RelayCommand(this.changeSuggestionExecute, this.changeSuggestionCanExecute);
      this.AssignCommand = new RelayCommand(this.assignExecute, this.assignCanExecute);
      this.JumpToSegmentCommand = new RelayCommand(this.jumpToSegmentExecute, this.jumpToSegmentCanExecute);
      this.SendNoteCommand = new RelayCommand(this.sendNoteExecute, this.sendNoteCanExecute);
      this.NoteTextBoxKeyDownCommand = new RelayCommand<KeyEventArgs>(this.noteTextBoxKeyDownExecute, this.noteTextBoxKeyDownCanExecute);
    }


    #region Data

    public Guid Guid => topic.Guid;
    public bool IsSticky => topic.IsSticky;
    public string Summary => topic.Summary;
    /// <summary>
    /// Compares the assignee identifier with the current user's identifier; this gates both
    /// reassigning and editing the suggestion.
    /// </summary>
    public bool AssignedToTheActualUser => topic.AssignedToUserSID.Equals(this.discussionContext.ProjectContext.ActualUserGuid);

    public string Problem => topic.Problem;
    public string Answer => topic.Answer;
    /// <summary>
    /// Returns an empty string for topics not tied to a document, which also avoids showing the
    /// unset null name.
    /// </summary>
    public string DocumentName => DocumentNameIsVisible ? docNameWithLang : string.Empty;
    public string Creator => topic.CreatedByUserName;
    public DateTime Created => topic.CreatedDateUtc;
    public string Modifier => topic.LastModifiedByUserName;
    public DateTime Modified => topic.LastModifiedDateUtc;
    public TopicStatus Status => topic.Status;
    public string AssignedTo => topic.AssignedToUserName;
    public string NoteText { get => this.note; set { this.note = value; RaisePropertyChanged(nameof(this.NoteText)); } }
    /// <summary>
    /// Only the Administer permission grants sticky, delete and status changes; view-only and other
    /// levels do not.
    /// </summary>
    public bool UserHasAdminPermission => topic.Permission == DiscussionTopicPCR.Permissions.Administer;
    #endregion

    #region Commands

    public RelayCommand StickyCommand { get; private set; }
    public RelayCommand DeleteTopicCommand { get; private set; }
    public RelayCommand FollowTopicCommand { get; private set; }
    public RelayCommand ViewDiscussionCommand { get; private set; }
    public RelayCommand<TextBox> AddNoteCommand { get; private set; }
    public RelayCommand<Button> ChangeStatusCommand { get; private set; }
    public RelayCommand ChangeSuggestionCommand { get; private set; }
    public RelayCommand AssignCommand { get; private set; }
    public RelayCommand JumpToSegmentCommand { get; private set; }
    public RelayCommand SendNoteCommand { get; private set; }
    public RelayCommand<KeyEventArgs> NoteTextBoxKeyDownCommand { get; private set; }

    /// <summary>
    /// Flips the sticky flag on the server, then re-fetches the topic so IsSticky reflects the
    /// stored value rather than a local guess.
    /// </summary>
    private void stickyExecute()
    {
      this.IsBusy = true;
      // Captured on the calling UI thread before the task starts, so the continuation can safely
      // touch bound properties and IsBusy.
      var taskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
      System.Threading.Tasks.Task.Factory.StartNew(() =>
      {
        this.discussionManager.UpdateTopicSticky(this.topic.Guid, !topic.IsSticky);
        this.topic = this.discussionManager.GetTopicWithPermission(new GetTopicParam(this.topic.Guid, new SelectTopicParam(true)));
        // Runs on the worker thread, so the owner's handler is called off the UI thread here.
        this.onTopicModified.Invoke(this.topic, this.Notes.ToList());
        return;
      }).ContinueWith(t =>
      {
        if (t.IsFaulted)
        {
          // The task's exception is an AggregateException; its inner exception is the one the
          // server call threw.
          ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
        }
        else
        {
          // An empty property name tells WPF bindings that every property may have changed,
          // refreshing all the topic-derived values at once.
          RaisePropertyChanged(string.Empty);
        }
        // Reset in both branches so the view never stays busy after a failure.
        this.IsBusy = false;
        return;
      }, taskScheduler);
    }
    private bool stickyCanExecute()
    {
      return this.UserHasAdminPermission;
    }

    /// <summary>
    /// Asks for confirmation first; declining does nothing and leaves the view untouched.
    /// </summary>
    private void deleteTopicExecute()
    {
      string caption = RentaZoResourceManager.Instance.GetString("Discussion.DeleteTopic.Caption");
      string text = RentaZoResourceManager.Instance.GetString("Discussion.DeleteTopic.Message");

      if (System.Windows.Forms.MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, text, caption,
        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        this.IsBusy = true;
        var taskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
        System.Threading.Tasks.Task.Factory.StartNew(() =>
        {
          this.discussionManager.DeleteTopics(new List<Guid>(){this.topic.Guid});
          return;
        }).ContinueWith(t =>
        {
          if (t.IsFaulted)
          {
            ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
          }
          else
          {
            // Only after the server delete succeeds is the owner asked to remove this view model;
            // on failure it stays listed.
            this.deleteTopic(this);
          }
          this.IsBusy = false;
          return;
        }, taskScheduler);
      }
    }
    private bool deleteTopicCanExecute()
    {
      return this.UserHasAdminPermission;
    }

    private void followTopicExecute()
    {
      this.IsBusy = true;
      var taskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
      System.Threading.Tasks.Task.Factory.StartNew(() =>
      {
        // Always sets monitoring on; there is no path here that turns following off, and the
        // command is disabled once the topic is monitored.
        this.discussionManager.UpdateTopicMonitored(this.topic.Guid, true);
        this.topic = this.discussionManager.GetTopicWithPermission(new GetTopicParam(this.topic.Guid, new SelectTopicParam(true)));
        this.onTopicModified.Invoke(this.topic, this.Notes.ToList());
        return;
      }).ContinueWith(t =>
      {
        if (t.IsFaulted)
        {
          ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
        }
        else
        {
          RaisePropertyChanged(string.Empty);
        }
        this.IsBusy = false;
        return;
      }, taskScheduler);
    }
    private bool followTopicCanExecute()
    {
      return this.FollowTopicIsVisible;
    }
    /// <summary>
    /// Starts an asynchronous reload and shows the panel at once; IsBusy is cleared before the
    /// server reply arrives, and the notes fill in later.
    /// </summary>
    private void viewDiscussionExecute()
    {
      this.IsBusy = true;
      this.loadNotes();
      this.AreNotesVisible = true;
      this.IsBusy = false;
    }
    private bool viewDiscussionCanExecute()
    {
      return this.ViewDiscussionIsVisible;
    }

    /// <summary>
    /// Only opens the notes panel and moves keyboard focus to the supplied text box so the user can
    /// type straight away.
    /// </summary>
    private void addNoteExecute(TextBox textBox)
    {
      this.AreNotesVisible = true;
      textBox.Focus();
    }
    private bool addNoteCanExecute(TextBox textBox)
    {
      return this.AddNoteIsVisible;
    }

    /// <summary>
    /// The dialog is told whether the topic is closed, and confirming it toggles the status.
    /// </summary>
    private void changeStatusExecute(Button button)
    {
      using (ChangeTopicStatusForm form = new ChangeTopicStatusForm(this.topic.Status == TopicStatus.Closed))
      {
        this.setPopupWindowLocation(form);

        if (form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) == DialogResult.OK)
        {
          this.IsBusy = true;
          var taskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
          System.Threading.Tasks.Task.Factory.StartNew(() =>
          {
            this.discussionManager.UpdateTopicsStatus(
              new List<Guid>() { this.topic.Guid }, this.topic.Status == TopicStatus.Open ? TopicStatus.Closed : TopicStatus.Open);
            this.topic = this.discussionManager.GetTopicWithPermission(new GetTopicParam(this.topic.Guid, new SelectTopicParam(true)));
            this.onTopicModified.Invoke(this.topic, this.Notes.ToList());
            return;
          }).ContinueWith(t =>
          {
            if (t.IsFaulted)
            {
              ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
            }
            else
            {
              RaisePropertyChanged(string.Empty);
            }
            this.IsBusy = false;
            return;
          }, taskScheduler);
        }
      }
    }
    private bool changeStatusCanExecute(Button button)
    {
      return this.ChangeStatusIsVisible;
    }

    /// <summary>
    /// The dialog starts from the current answer; only the Answer field is filled in the update, so
    /// other fields are sent unset.
    /// </summary>
    private void changeSuggestionExecute()
    {
      using (ChangeTopicSuggestionForm form = new ChangeTopicSuggestionForm(this.topic.Answer))
      {
        this.setPopupWindowLocation(form);
        if (form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) == DialogResult.OK)
        {
          this.IsBusy = true;
          var updateInfo = new TopicUpdateInfo() { Answer = form.Suggestion };
          var taskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
          System.Threading.Tasks.Task.Factory.StartNew(() =>
          {
            this.discussionManager.UpdateTopic(this.topic.Guid, updateInfo);
            this.topic = this.discussionManager.GetTopicWithPermission(new GetTopicParam(this.topic.Guid, new SelectTopicParam(true)));
            this.onTopicModified.Invoke(this.topic, this.Notes.ToList());
            return;
          }).ContinueWith(t =>
          {
            if (t.IsFaulted)
            {
              ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
            }
            else
            {
              RaisePropertyChanged(string.Empty);
            }
            this.IsBusy = false;
            return;
          }, taskScheduler);
        }
      }
    }
    private bool changeSuggestionCanExecute()
    {
      return this.ChangeSuggestionIsVisible;
    }

    private void assignExecute()
    {
      // The current assignee is left out of the choices, so the dialog can only offer a different
      // user.
      using (AssignTopicForm form = new AssignTopicForm(this.users.Where(u => !u.UserGuid.Equals(this.topic.AssignedToUserSID)).ToList()))
      {
        this.setPopupWindowLocation(form);
        if (form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) == DialogResult.OK)
        {
          this.IsBusy = true;
          var taskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
          System.Threading.Tasks.Task.Factory.StartNew(() =>
          {
            // The chosen user is read from the dialog inside the worker task, after ShowDialog has
            // returned.
            this.discussionManager.UpdateTopicsAssignedTo(new List<Guid> { this.topic.Guid }, form.AssignedToUser.UserGuid);
            this.topic = this.discussionManager.GetTopicWithPermission(new GetTopicParam(this.topic.Guid, new SelectTopicParam(true)));
            this.onTopicModified.Invoke(this.topic, this.Notes.ToList());
            return;
          }).ContinueWith(t =>
          {
            if (t.IsFaulted)
            {
              ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
            }
            else
            {
              RaisePropertyChanged(string.Empty);
            }
            this.IsBusy = false;
            return;
          }, taskScheduler);
        }
      }
    }
    private bool assignCanExecute()
    {
      return this.AssignIsVisible;
    }

    /// <summary>
    /// Works out the document and row to open from the topic's primary reference; only Segment and
    /// LQA references carry a row.
    /// </summary>
    private void jumpToSegmentExecute()
    {
      Guid docGuid;
      Guid sourceGuid;
      if (this.topic.PrimaryRelationType == RelationType.Segment)
      {
        var docRowRef = (DocumentRowReference)this.topic.PrimaryRelationReference;
        docGuid = docRowRef.DocumentGuid;
        sourceGuid = docRowRef.RowGuid;
      }
      else if (this.topic.PrimaryRelationType == RelationType.LQA)
      {
        var lqaRef = (LQAReference)this.topic.PrimaryRelationReference;
        docGuid = lqaRef.DocumentGuid;
        sourceGuid = lqaRef.RowGuid;
      }
      else
      {
        // Other relation types have no row to jump to; the CanExecute check keeps the command
        // disabled for them.
        throw new ApplicationException("Unexpected case");
      }

      // Two distinct messages: one when the document is gone from the project, another when the
      // document opens but the row cannot be found.
      if (discussionContext.ProjectContext.ProjectContainsDocument(docGuid))
      {
        if (!discussionContext.ProjectContext.OpenDocumentAndJumpToRow(docGuid, sourceGuid))
        {
          string cap = RentaZoResourceManager.Instance.GetString("Discussion.RowDoesNotExist.Caption");
          string msg = RentaZoResourceManager.Instance.GetString("Discussion.RowDoesNotExist.Message");
          MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, msg, cap,
            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
      }
      else
      {
        string cap = RentaZoResourceManager.Instance.GetString("Discussion.DocumentDoesNotExist.Caption");
        string msg = RentaZoResourceManager.Instance.GetString("Discussion.DocumentDoesNotExist.Message");
        MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, msg, cap,
          MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }
    private bool jumpToSegmentCanExecute()
    {
      return this.JumpToSegmentIsVisible;
    }

    /// <summary>
    /// Ignores an empty or null note so no blank note is posted.
    /// </summary>
    private void sendNoteExecute()
    {
      if (string.IsNullOrEmpty(this.note))
      {
        return;
      }

      this.IsBusy = true;
      var taskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
      System.Threading.Tasks.Task.Factory.StartNew(() => 
      {
        // The telemetry event is recorded before the note is sent, so it is logged even if the
        // server call then fails.
        this.telemetryLogger.TrackEvent(new DiscussionNoteEvent());
        // The note text is read from the field when the task runs; the returned value is not used
        // afterwards.
        return this.discussionManager.AddTopicNote(new NewTopicNote(this.topic.Guid, this.note, false));
      }).ContinueWith(t =>
      {
        if (t.IsFaulted)
        {
          ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
        }
        else
        {
          // Clearing through the property notifies the text box binding, then a reload brings in
          // the stored note with its server data.
          this.NoteText = string.Empty;
          this.loadNotes();
        }
        this.IsBusy = false;
        return;
      }, taskScheduler);
    }
    private bool sendNoteCanExecute()
    {
      return this.EditingControlsAreVisible;
    }

    private void noteTextBoxKeyDownExecute(KeyEventArgs args)
    {
    }
    private bool noteTextBoxKeyDownCanExecute(KeyEventArgs args)
    {
      return true;
    }

    #endregion

    #region UI

    /// <summary>
    /// Changing the panel state also notifies the two dependent button visibilities, which are
    /// computed from this flag.
    /// </summary>
    public bool AreNotesVisible 
    { 
      get => this.areNotesVisible; 
      set 
      {
        this.areNotesVisible = value;
        RaisePropertyChanged(nameof(this.AreNotesVisible));
        RaisePropertyChanged(nameof(this.ViewDiscussionIsVisible));
        RaisePropertyChanged(nameof(this.AddNoteIsVisible));
      }
    }
    public bool AnswerIsVisible => !string.IsNullOrEmpty(this.topic.Answer);
    /// <summary>
    /// Reads Value directly, so the relation type is expected to be set here; a null would throw.
    /// </summary>
    public bool DocumentNameIsVisible => this.topic.PrimaryRelationType.Value == RelationType.Document || this.topic.PrimaryRelationType.Value == RelationType.Segment;

    /// <summary>
    /// True only when the topic was edited after creation, as the two timestamps differ once a
    /// change is saved.
    /// </summary>
    public bool LastChangeIsVisible =>
      !this.topic.CreatedDateUtc.Equals(this.topic.LastModifiedDateUtc);

    public bool FollowTopicIsVisible =>
      !this.topic.IsMonitored;
    /// <summary>
    /// Once the notes panel is open both buttons hide; otherwise View shows when notes exist and
    /// Add shows when there are none, so at most one appears. HasNote must carry a value.
    /// </summary>
    public bool ViewDiscussionIsVisible =>
      this.AreNotesVisible ? false : this.topic.HasNote.Value;
    public bool AddNoteIsVisible =>
      this.AreNotesVisible ? false : !this.topic.HasNote.Value;
    public bool ChangeStatusIsVisible =>
      this.UserHasAdminPermission;
    /// <summary>
    /// Only the assignee can change the suggestion, and only while the topic is open.
    /// </summary>
    public bool ChangeSuggestionIsVisible =>
      this.topic.Status == TopicStatus.Open && this.AssignedToTheActualUser;
    public bool AssignIsVisible =>
      this.UserHasAdminPermission || this.AssignedToTheActualUser;
    /// <summary>
    /// Navigation is offered only when the list shows all relation types, not when it is scoped to
    /// one.
    /// </summary>
    public bool JumpToSegmentIsVisible =>
      (this.topic.PrimaryRelationType == RelationType.Segment || this.topic.PrimaryRelationType == RelationType.LQA) &&
      this.discussionContext.RelationType == RelationType.All;
    /// <summary>
    /// Editing is allowed in the all-relations view, or elsewhere only when the server holds the
    /// web translation licence.
    /// </summary>
    public bool EditingControlsAreVisible =>
      this.discussionContext.RelationType == RelationType.All || this.discussionContext.ProjectContext.ServerHasWebTransLicence;
    public bool AddNoteControlsAreVisible =>
      this.topic.Permission != DiscussionTopicPCR.Permissions.ViewOnly && this.EditingControlsAreVisible;
    #endregion

    #region Private

    /// <summary>
    /// Replaces Notes with a new empty collection at once and raises the change so bindings attach
    /// to it; the server's notes are added to that collection later on the UI thread.
    /// </summary>
    private void loadNotes()
    {
      this.Notes = new ObservableCollection<NoteEntry>();
      var taskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
      System.Threading.Tasks.Task<List<NoteEntry>>.Factory.StartNew(() =>
      {
        return this.discussionManager.ListTopicNotes(this.topic.Guid);
      }).ContinueWith(t =>
      {
        if (t.IsFaulted)
        {
          ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
        }
        else
        {
          // Sorted newest first, matching the constructor's ordering; each entry is copied with
          // the same five fields.
          foreach (NoteEntry note in t.Result.OrderByDescending(n => n.CreatedDateUtc))
          {
            this.Notes.Add(new NoteEntry()
            {
              Guid = note.Guid,
              Content = note.Content,
              CreatedByUserName = note.CreatedByUserName,
              CreatedDateUtc = note.CreatedDateUtc,
              IsBroadcast = note.IsBroadcast,
            });
          }
          // The owner is told about the topic with the full freshly loaded note list, here on the
          // UI thread.
          this.onTopicModified.Invoke(this.topic, this.Notes.ToList());
        }
        return;
      }, taskScheduler);
      this.RaisePropertyChanged(nameof(this.Notes));
    }

    /// <summary>
    /// Places the dialog just below and right of the cursor, pulled back so it does not extend past
    /// the parent form's right or bottom edge.
    /// </summary>
    private void setPopupWindowLocation(System.Windows.Forms.Form form)
    {
      form.StartPosition = FormStartPosition.Manual;
      System.Drawing.Point location = new System.Drawing.Point();
      // Example: cursor X 900, form width 300 and parent right edge 1100 give 900 + 10 + 300 =
      // 1210, beyond 1100, so X becomes 1100 - 300 = 800.
      if (System.Windows.Forms.Cursor.Position.X + 10 + form.Width > ThreadParentFormHelper.CurrentThreadsParentForm.Right)
      {
        location.X = ThreadParentFormHelper.CurrentThreadsParentForm.Right - form.Width;
      }
      else
      {
        location.X = System.Windows.Forms.Cursor.Position.X + 10;
      }
      // Same rule vertically: the form sits 10 pixels below the cursor unless that would cross the
      // parent's bottom edge, in which case it is aligned to that edge.
      if (System.Windows.Forms.Cursor.Position.Y + 10 + form.Height > ThreadParentFormHelper.CurrentThreadsParentForm.Bottom)
      {
        location.Y = ThreadParentFormHelper.CurrentThreadsParentForm.Bottom - form.Height;
      }
      else
      {
        location.Y = System.Windows.Forms.Cursor.Position.Y + 10;
      }
      form.Location = location;
    }

    #endregion

  }
}
