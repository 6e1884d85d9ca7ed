using System;

namespace RentaZo.Common.Application
{
	public enum ErrorDisplayType: int
	{
		/// <summary>
		/// Error message will not be displayed. Exceptions are shown even if the exception is one of the following:
		/// (1. ExclusionException, 2. UserException, 3. DataAlreadyExistsException, 4. SecurityException, 5. InvalidSessionException, 6. NotAuthenticatedSecurityException)
		/// It should be noted that it's the caller's task to insert any exceptions which need to be suppressed.
		/// Worf will just handle it once het gets it.
		/// </summary>
		NoDisplay = 0,
		/// <summary>
		/// Modal error message will be displayed.
		/// </summary>
		MessageBox,	
		/// <summary>
		/// The message window is quitable. At closing it will save the suppressed date into a file.
		/// Error message will be displayed with a checkbox giving an options to suppress the same
		/// messages made in the future from being displayed.
		/// </summary>
		Suppressable,
		/// <summary>
		/// If showing the network error a dialog will be shown with options for detailed error message if any exception is unhandled in the program used.
		/// This is the ONLY option which handles all occuring Exception, otherwise they may cause a critical error.
		/// </summary>
		WithDetails,
		/// <summary>
		/// Used when the server could not be reached by host, set by GetErrorDisplayType for
		/// connect and name resolution failures.
		/// </summary>
		ServerIsNotaccessbleForm
	}
}

namespace RentaZo.Common
{
	/// <summary>
	/// Identifies a type of a conflict during document processing or saving
	/// </summary>
	public enum ConflictSubject 
	{
		Entry,
		Data

	}
}
