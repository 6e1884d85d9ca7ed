/*
 * Sorts the current project's documents into three lists of those with no user assignment, one for
 * each of the assignment keys 1000, 2000 and 3000, which feed the TR, R1 and R2 properties. Only
 * documents in the current target language count, or all of them when no target language is set.
 * The constructor runs RefreshData once, and callers can run it again to rebuild all three lists
 * from the document's current data.
 */
namespace RentaZo.Project {
  using System;
  using System.Collections.ObjectModel;
  using System.Windows.Controls;

  using GalaSoft.MvvmLight.Command;

  using RentaZo.Controls.WPF.Common;
  using RentaZo.Networking.Common.ServerProject;

  /// <summary>
  /// Summary description for AssignemntChecksViewModel.
  /// </summary>
  internal class AssignmentChecksViewModel
      : ViewModelBase {
    /// <summary>
    /// Source of the document list, the current target language and the navigation callback handed
    /// to each error row.
    /// </summary>
    private readonly ServerProjectDocument document;

    public AssignmentChecksViewModel(ServerProjectDocument document) {
      this.document = document;
      this.RefreshData();
    }

    public AssignmentChecksForRoleViewModel UnassignedDocsInTRRole { get; private set; }

    public AssignmentChecksForRoleViewModel UnassignedDocsInR1Role { get; private set; }

    public AssignmentChecksForRoleViewModel UnassignedDocsInR2Role { get; private set; }
    
    public void RefreshData() {
      int itemsCount = 0;
      ObservableCollection<AssignmentCompletenessErrorViewModel> TRunassignedDocs = new ObservableCollection<AssignmentCompletenessErrorViewModel>();
      ObservableCollection<AssignmentCompletenessErrorViewModel> R1unassignedDocs = new ObservableCollection<AssignmentCompletenessErrorViewModel>();
      ObservableCollection<AssignmentCompletenessErrorViewModel> R2unassignedDocs = new ObservableCollection<AssignmentCompletenessErrorViewModel>();

      foreach (ServerProjectTranslationDocInfo2 doc in document.ServerProjectDetailedInfo.Documents) {
        // A null CurrentTargetLangCode means no language filter; otherwise only documents whose
        // TargetLangCode equals it are checked.
        if ((this.document.CurrentTargetLangCode == null) || doc.TargetLangCode.Equals(this.document.CurrentTargetLangCode)) {
          // Counts every filtered document, assigned or not, so all three role models share the
          // same total; e.g. 5 matching documents with 2 unassigned under key 1000 gives the TR
          // model 2 rows out of 5.
          itemsCount++;
          if (doc.WorkflowInfo.Assignments[1000] is NoUserAssignmentInfo) {
            TRunassignedDocs.Add(new AssignmentCompletenessErrorViewModel(doc, document.DocumentControl.GoToDocuments));
          }

          if (doc.WorkflowInfo.Assignments[2000] is NoUserAssignmentInfo) {
            R1unassignedDocs.Add(new AssignmentCompletenessErrorViewModel(doc, document.DocumentControl.GoToDocuments));
          }

          if (doc.WorkflowInfo.Assignments[3000] is NoUserAssignmentInfo) {
            R2unassignedDocs.Add(new AssignmentCompletenessErrorViewModel(doc, document.DocumentControl.GoToDocuments));
          }
        }
      }

      // The role models are replaced, not updated in place, so the change notification below is
      // what makes bindings pick them up.
      this.UnassignedDocsInTRRole = new AssignmentChecksForRoleViewModel(TRunassignedDocs, itemsCount);
      this.UnassignedDocsInR1Role = new AssignmentChecksForRoleViewModel(R1unassignedDocs, itemsCount);
      this.UnassignedDocsInR2Role = new AssignmentChecksForRoleViewModel(R2unassignedDocs, itemsCount);

      // An empty property name tells WPF bindings that every property of this object changed.
      this.RaisePropertyChanged(String.Empty);
    }
  }
}
