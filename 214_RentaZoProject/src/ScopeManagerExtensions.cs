/*
 * Turns each Scope value into its display label, which it looks up in the shared resource manager
 * by a fixed key. SelectedDocuments and SpecifiedDocuments share one label. Any value without a
 * case gives an empty string.
 */
using RentaZo.Common;

namespace RentaZo.Project {
	public static class ScopeManagerExtensions {
		public static string ScopeToString(this Scope scope) {
			switch (scope) {
				case Scope.Project:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.Project");
				case Scope.ProjectForSelectedLanguages:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.ProjectLanguage");
				case Scope.OpennedDocuments:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.OpennedDocuments");
				case Scope.SelectedDocuments:
				// Both scopes fall through to the same resource key, so the UI cannot tell them
				// apart.
				case Scope.SpecifiedDocuments:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.SelectedDocuments");
				case Scope.ActiveDocument:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.ActiveDocument");
				case Scope.Selection:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.Selection");
				case Scope.FromCursor:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.FromCursor");
				case Scope.OpennedViews:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.OpennedViews");
				case Scope.ProjectViews:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.ProjectViews");
				case Scope.SelectedNamedViews:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.SelectedNamedViews");
				case Scope.AllDocuments:
					return (string)RentaZoResourceManager.Instance.GetString("Project.Scopes.AllDocuments");
				// Scope values without a case return an empty string rather than throwing, so a
				// newly added scope shows a blank label until a case is added here.
				default:
					return string.Empty;
			}
		}
	}
}
