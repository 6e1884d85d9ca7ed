// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Saving
{
    /// <summary>Options for saving as DOCX.</summary>
    public class OoxmlSaveOptions : SaveOptions
    {
        internal override SaveFormat Format => SaveFormat.Docx;

        /// <summary>Only Ecma376_2006 (transitional) can be written; Strict output is refused.</summary>
        public OoxmlCompliance Compliance { get; set; }
    }
}
