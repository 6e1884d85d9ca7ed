/*
 * Picks the find-and-replace UI mode and names its search scopes, from documents and views down to
 * the active TM, LiveDocs or the selection; None is 0.
 */
namespace RentaZo.Controls.FindReplace.Model
{
    public enum FindAndReplaceMode
    {
        QuickPane,
        Advanced
    }

    public enum UserFriendlyScopeNames
    {
        None,
        AllDocuments,
        SelectedDocuments,
        OpenedDocuments,
        ActiveDocument,
        ActiveDocumentFromCursor,
        AllViews,
        SelectedViews,
        OpenedViews,
        ActiveView,
        ActiveViewFromCursor,
        ActiveTM,
        ActiveLiveDocs,
        Selection
    }
}
