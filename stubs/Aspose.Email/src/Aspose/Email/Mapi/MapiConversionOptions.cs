// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Email.Mapi
{
    public class MapiConversionOptions
    {
        private MapiConversionOptions()
        {
        }

        /// <summary>The .msg form with Unicode strings, the only one written.</summary>
        public static MapiConversionOptions UnicodeFormat { get; } = new MapiConversionOptions();
    }
}
