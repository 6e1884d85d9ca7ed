/*
 * Record holding a column's header, optional width and cell builder.
 */
namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal record ColumnDefinition(string Header, double? Width, ITranslationRowCell CellBuilder);
