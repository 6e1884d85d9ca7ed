using RentaZo.DocConverterFramework;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The corpus that AddAlignmentPairForm hands to 064's ConverterConfigForm as the IProjectNameProvider of the files
	/// it imports (held by no part; written from that call: 196's CorpusInfo cannot take 082's interface, as 082 stands
	/// below 196 through 074).
	/// </summary>
	public class CorpusProjectNameProvider : IProjectNameProvider
	{
		public readonly CorpusInfo Corpus;

		public CorpusProjectNameProvider(CorpusInfo corpus)
		{
			Corpus = corpus;
		}
	}
}
