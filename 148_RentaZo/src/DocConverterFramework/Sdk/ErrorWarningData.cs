namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Contains all data related to the row error or warning.
	/// </summary>
	public class ErrorWarningData
	{
		/// <summary>
		/// Constructor for derived classes.
		/// </summary>
		public ErrorWarningData() { }
	}

	/// <summary>
	/// Stores the type Id and the ErrorWarningData of the row error or warning.
	/// </summary>
	public class ErrorWarningDescription
	{

		/// <summary>
		/// Together the type id and the data object describe a single row error or warning.
		/// </summary>
		public int TypeId { get; private set; }

		public ErrorWarningData ErrorWarningData { get; private set; }

		public ErrorWarningDescription(int typeId, ErrorWarningData errorWarningData)
		{
			TypeId = typeId;
			ErrorWarningData = errorWarningData;
		}
	}
}
