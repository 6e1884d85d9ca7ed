namespace RentaZo.Networking.Common
{
	public static class SqlHelper
	{
		/// <summary>
		/// Throws RecordDeletedException; recordName (localized, e.g. "translation document") names what was deleted.
		/// </summary>
		public static void ThrowRecordDeletedException(string recordName = null)
		{
			throw new RecordDeletedException(string.IsNullOrEmpty(recordName)
				? "The record has been deleted."
				: string.Format("The {0} has been deleted.", recordName));
		}

		/// <summary>
		/// Throws RentaZo.Common's RecordChangedException: someone else changed the record (written from 238's
		/// ServerProjectDAL.ThrowProjectChangedException).
		/// </summary>
		public static void ThrowRecordChangedException()
		{
			throw new RentaZo.Common.RecordChangedException();
		}
	}
}
