/*
 * Data for one row, passed to each cell builder. RowIdx starts at 1 in every table.
 */
namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal record TranslationRowContext(
    int RowIdx,
    string SourceLangCode,
    string TargetLangCode);
