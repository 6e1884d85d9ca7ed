using System.Drawing;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// A reference document as a row of the document grid outside import mode (held by no part; written from its
	/// callers, DocumentManipulatorControlBindingSource and AddAlignmentPairForm, beside CheckableRefDocDisplayedRecord):
	/// the two columns the base leaves free show the document type and its lock.
	/// </summary>
	public class RefDocDisplayedRecord : RefDocDisplayedRecordBase
	{
		public const int DocTypeColumnIdx = 0;
		public const int ReadOnlyColumnIdx = 1;

		public RefDocDisplayedRecord(RefDocInfo docInfo)
			: base(docInfo)
		{
		}

		/// <summary>
		/// Column order follows the order these properties are declared, which has to match the
		/// index constants.
		/// </summary>
		public Image DocType
		{
			get { return GetDocType(); }
		}

		public Image ReadOnly
		{
			get { return GetReadOnly(); }
		}

		public string Name
		{
			get { return GetName(); }
		}

		public string SourceLang
		{
			get { return GetSourceLang(); }
		}

		public string TargetLang
		{
			get { return GetTargetLang(); }
		}

		public string Description
		{
			get { return GetDescription(); }
			set { SetDescription(value); }
		}

		public string KeyWords
		{
			get { return GetKeyWords(); }
			set { SetKeyWords(value); }
		}
	}
}
