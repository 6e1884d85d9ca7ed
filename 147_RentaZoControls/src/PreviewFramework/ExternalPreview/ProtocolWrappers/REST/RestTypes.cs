/*
 * Declares the REST protocol's own complexity levels and a parameter validation contract that
 * reports an error message.
 */
namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    public enum ContentComplexityLevel
    {
        Minimal,
        PlainWithInterpretedFormatting
    }

    internal interface IInputParameter
    {
        bool IsValid(out string validationError);
    }
}
