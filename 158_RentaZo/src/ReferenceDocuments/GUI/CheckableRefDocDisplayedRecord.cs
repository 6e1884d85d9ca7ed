/*
 * Wraps one reference document as a grid row with a check box flag. The other properties forward
 * to the base class, so editing Description or KeyWords is written back to the corpus, while
 * IsChecked lives only in this row object.
 */
using System.Drawing;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// This class is dedicated to the mass removal operation. A convenient DataGridView will be composed from these.
	/// </summary>
	public class CheckableRefDocDisplayedRecord : RefDocDisplayedRecordBase
	{
		/// <summary>
		/// Indices 0 and 1 come before the base class indices 2 to 6, matching the order of the
		/// properties declared below.
		/// </summary>
		public const int IsCheckedColumnIdx = 0;
		public const int DocTypeColumnIdx = 1;

		/// <summary>
		/// The setter changes only this field and never calls the corpus update.
		/// </summary>
		private bool isChecked;

		public CheckableRefDocDisplayedRecord(RefDocInfo docInfo, bool isChecked)
			: base(docInfo)
		{
			this.isChecked = isChecked;
		}

		public bool IsChecked
		{
			get { return isChecked; }
			set { isChecked = value; }
		}

		public Image DocType
		{
			get { return GetDocType(); }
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
