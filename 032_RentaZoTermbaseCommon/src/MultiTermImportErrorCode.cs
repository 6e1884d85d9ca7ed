/*
 * Serializable MultiTerm import error codes: unspecified, or a missing XDT or XML file.
 */
using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum MultiTermImportErrorCode
{
	Unspcified,
	XdtFileMissing,
	XmlFileMissing
}
