using System.Runtime.CompilerServices;

// 160's NewServerProjectForm is built in 120 (RentaZo.Project) by path (it needs 120's SPTranslationDocImportController): it
// re-initialises this part's project tabs by their internal ReInit(bool) after an apply.
[assembly: InternalsVisibleTo("RentaZo.Project")]
