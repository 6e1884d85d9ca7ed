/*
 * Turns tags into strings; an inline tag also receives its index.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.ImportExport.TableDocx.Builder.Tags;

public interface ITagFormatter
{
    string EmitStructuralTag();

    string EmitInlineTag(InlineTag tag, int tagIdx);
}
