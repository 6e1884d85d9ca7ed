/*
 * Defines the six property names exchanged with external preview tools as string constants, each
 * equal to its own name, and gathers all six in SupportedProperties.
 */
namespace RentaZo.Controls.PreviewFramework.ExternalPreview.Entities
{
  internal static class PropertyNames
  {
    public const string WebPreviewBaseUrl = "WebPreviewBaseUrl";

    public const string Wpm = "Wpm";

    public const string Cps = "Cps";

    public const string LineLengthLimit = "LineLengthLimit";

    public const string WordCount = "WordCount";

    public const string CharCount = "CharCount";

    public static readonly string[] SupportedProperties = new[] { WebPreviewBaseUrl, Wpm, Cps, LineLengthLimit, WordCount, CharCount };
  }
}
