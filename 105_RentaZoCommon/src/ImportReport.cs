/*
 * Serializable outcome of importing one source file; OptionalField lets streams lacking
 * WrongSourceLanguage deserialize with it false.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Common {
	[Serializable]
	public class ImportReport {
		public string SourceFile;
		public Exception Error;
		[OptionalField]
		public bool WrongSourceLanguage;
	}
}
