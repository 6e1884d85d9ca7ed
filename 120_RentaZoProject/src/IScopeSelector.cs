using System;

namespace RentaZo.Project
{
    /// <summary>
    /// A scope choice control (ScopeSelectionControl): which documents an operation covers.
    /// </summary>
    public interface IScopeSelector
    {
        void SetActiveDocumentAvailableOptions(ScopeSelectionControl.ActiveDocAvailableOptions opt);

        void DisableSelectedDocumentsIfNecesarry(Guid[] selectedDocOrDivisionGuids);
    }
}
