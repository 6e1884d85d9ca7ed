namespace RentaZo.Common.Interfaces
	{
	/// <summary>
	/// A mail box interface.
	/// </summary>
	public interface IMailBox
		{
		/// <summary>
		/// Adds a new messages into the mail box.
		/// </summary>
		/// <param name="text">The text.</param>
		void AddNewMessage ( string text );
		}
	}
