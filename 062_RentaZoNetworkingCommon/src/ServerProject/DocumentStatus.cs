namespace RentaZo.Common
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, 238's ServerProjectDAL, which reads it from the status byte of a
	/// server document row.) The status of a document in the older server document model; a row without a status byte is Clean.
	/// Only the value its callers name.
	/// </summary>
	public enum DocumentStatus : byte
	{
		Clean = 0
	}
}
