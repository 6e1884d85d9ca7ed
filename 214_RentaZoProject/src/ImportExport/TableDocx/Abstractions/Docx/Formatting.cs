/*
 * Immutable set of on/off text styles passed to and from the Font adapter; None has every flag
 * false and serves as the plain default.
 */
namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
    public record Formatting
    {
        public static Formatting None { get; } = new Formatting();

        public bool Bold { get; init; }
        public bool Italic { get; init; }
        public bool Underline { get; init; }
        public bool SuperScript { get; init; }
        public bool SubScript { get; init; }
    }
}
