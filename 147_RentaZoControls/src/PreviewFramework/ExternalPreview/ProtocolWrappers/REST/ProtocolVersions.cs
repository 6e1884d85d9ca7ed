/*
 * Holds the REST protocol version names as string constants, of which V1 is the only one.
 */
namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    public static class ProtocolVersions
    {
        public const string V1 = "V1";
    }
}
