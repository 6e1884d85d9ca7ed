using System;

namespace RentaZo.Termbase.Common;

/// <summary>
/// The code of the TBX import process result, if either the import was a success, or not.
/// </summary>
[Serializable]
public enum TBXImportResultType
{
	/// <summary>Success</summary>
	Success,
	/// <summary>Success, but warnings appeared</summary>
	SuccessWithWarning, 
	/// <summary>Missing TBX XML from the imported zip package</summary>
	MissingTBX,
	/// <summary>Missing XCS XML from the imported zip package</summary>
	MissingXCS,
	/// <summary>Invalid zip file, unopened - unzipped, can't import</summary>
	InvalidZIP,
	/// <summary>Invalid 'xcs file' reference in the XCS file</summary>
	InvalidXCSReference,
	/// <summary>Non valid TBX XML, and non optional DTD error occured</summary>
	TBXDTDError,
	/// <summary>Non valid XCS XML, and non optional DTD error occured</summary>
	XCSDTDError,
	/// <summary>tb with same name already exists (no import was done)</summary>
	TBAlreadyExists,
	/// <summary>The export itself gone wrong, please see the HighRes log.</summary>
	OtherError,
	// The older server's results (237's ServerTermbaseManager reads them from its TBX import job's error message): the file
	// is missing or no TBX, its languages do not match the termbase's or are too few, the import was cancelled, the TBX did
	// not parse or validate; appended, so the values above keep their numbers. Its other names for two of the above:
	FileNotFound,
	InvalidFile,
	LanguageMismatch,
	Cancelled,
	ParseError,
	ValidationError,
	NotEnoughLanguages,
	SuccessWithWarnings = SuccessWithWarning,
	UnknownError = OtherError
}
