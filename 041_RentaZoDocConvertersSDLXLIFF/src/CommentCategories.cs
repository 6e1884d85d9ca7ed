using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// The comment categories (CommentEntry.Category) that the filter tells apart. Medium is the warning category of the
    /// core's CommentCategory; ApprovedByOwner and ConversionInfo are categories that no comment of this build carries
    /// (the core has no such category), so the comments that the filter would skip for them are all kept.
    /// </summary>
    internal static class CommentCategories
    {
        public const byte Medium = (byte)CommentCategory.Warning;
        public const byte ApprovedByOwner = 254;
        public const byte ConversionInfo = 255;
    }
}
