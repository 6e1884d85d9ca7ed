/*
 * Wraps one translation document as a row in the assignment-check lists. It exposes the document's
 * name and target language, and a command that passes the document's GUID to a navigation callback
 * supplied by the creator.
 */
namespace RentaZo.Project {
  using System;
  using System.Collections.Generic;

  using GalaSoft.MvvmLight.Command;

  using RentaZo.Controls.WPF.Common;
  using RentaZo.Networking.Common.ServerProject;

  /// <summary>
  /// Summary description for AssignmentComplitenessErrorViewModel.
  /// </summary>
  internal class AssignmentCompletenessErrorViewModel
      : ViewModelBase {

    private readonly ServerProjectTranslationDocInfo2 translationDoc;
    /// <summary>
    /// Callback taken from the caller; AssignmentChecksViewModel passes the project's
    /// DocumentControl.GoToDocuments.
    /// </summary>
    private readonly ServerProjectControl.GoToDocumentsDelegate goToDocuments;

    public AssignmentCompletenessErrorViewModel(
        ServerProjectTranslationDocInfo2 translationDoc,
        ServerProjectControl.GoToDocumentsDelegate goToDocuments) {

      this.translationDoc = translationDoc;
      this.goToDocuments = goToDocuments;

      // The command can always run.
      this.GoToDocumentCommand = new RelayCommand(this.executeGoToDocument, () => true);
    }

    public RelayCommand GoToDocumentCommand { get; private set; }

    public string DocumentName {
      get { return this.translationDoc.Name; }
    }

    public string Language {
      get { return this.translationDoc.TargetLangCode; }
    }

    /// <summary>
    /// Navigates by handing the callback a list that holds just this document's GUID.
    /// </summary>
    private void executeGoToDocument() {
      this.goToDocuments(
          new List<Guid> { this.translationDoc.DocumentGuid });
    }
  }
}
