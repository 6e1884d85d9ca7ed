/*
 * Declares the named-pipe protocol's own complexity levels, a validation contract that reports an
 * error message, and the V1 version constant.
 */
namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
    /// <summary>
    /// This is a distinct type from the ExternalPreview enum of the same name; the members match in
    /// order and value, but converting between them needs a cast or a mapping.
    /// </summary>
    public enum ContentComplexityLevel
    {
        Minimal,
        PlainWithInterpretedFormatting
    }

    internal interface IInputParameter
    {
        bool IsValid(out string validationError);
    }

    public static class ProtocolVersions
    {
        public const string V1 = "V1";
    }
}
