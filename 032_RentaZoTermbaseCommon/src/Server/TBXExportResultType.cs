using System;

namespace RentaZo.Termbase.Common.Server;

/// <summary>
/// The result code of the TBX export process, if either the export was a success, or not.
/// </summary>
[Serializable]
public enum TBXExportResultType
{
	/// <summary>Success</summary>
	Success,
	/// <summary>Success, but warnings appeared</summary>
	SuccessWithWarning,
	/// <summary>The export itself gone wrong, please see the HighRes log.</summary>
	Error
}
