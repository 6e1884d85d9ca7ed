/*
 * Pairs a validity flag with a found type name, which may be null.
 */
namespace RentaZo.DocConverters.OpenXML.SchemataCreator {
	public class ValidatorReturnStruct {
		public string Result { get; set; }
		public bool Valid { get; set; }
	}
}
