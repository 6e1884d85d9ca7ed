// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    public class StreamProviderOptions
    {
        public string DefaultPath { get; set; }

        public string CustomPath { get; set; }

        public System.IO.Stream Stream { get; set; }
    }
}
