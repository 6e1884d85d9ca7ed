using System;

namespace RentaZo.Termbase
{
	/// <summary>
	/// A TBX import that cannot go on (in no part; written from its caller, TBXImporter): its message
	/// is the name of the TBXImportResultType that tells why.
	/// </summary>
	public class TBXImportFailedException : Exception
	{
		public TBXImportFailedException(string message)
			: base(message)
		{
		}
	}
}
