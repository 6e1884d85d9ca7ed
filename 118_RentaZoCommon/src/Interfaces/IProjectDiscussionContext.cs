namespace RentaZo.Common.Interfaces
	{
	using System;

	/// <summary>
	/// An IProjectDiscussionContext interface.
	/// </summary>
	public interface IProjectDiscussionContext
		{
		/// <summary>
		/// <c>true</c> when the server has a web translation licence, otherwise <c>false</c>.
		/// </summary>
		bool ServerHasWebTransLicence { get; }

		/// <summary>
		/// Returns the server's URL.
		/// </summary>
		string ServerUrl { get; }

		/// <summary>
		/// Returns the server project's GUID.
		/// </summary>
		Guid ServerProjectGuid { get; }

		/// <summary>
		/// Returns the actual user GUID.
		/// </summary>
		Guid ActualUserGuid { get; }

		/// <summary>
		/// <c>true</c> when document's GUID was found in that project, otherwise <c>false</c>.
		/// </summary>
		bool ProjectContainsDocument ( Guid documentGuid );

		/// <summary>
		/// If it contains the document, it returns <c>true</c> with its name and target language. Otherwise <c>false</c>.
		/// </summary>
		bool TryGetDocument ( Guid documentGuid, out string documentName, out string targetLang ); // may return false in a non-discussion-supporting case (server is too old?)

        /// <summary>
        /// <para>It moves to the desired document and row.</para>
        /// <para>If it is possible, otherwise it gives an warning message.</para>
        /// </summary>
        /// <param name="documentGuid">Document's GUID.</param>
        /// <param name="rowGuid">Row's GUID.</param>
        /// <returns><c>true</c> when it is possible, otherwise <c>false</c>.</returns>
        bool OpenDocumentAndJumpToRow ( Guid documentGuid, Guid rowGuid );

        /// <summary>
        /// <c>true</c> when project and document discussions are disabled, otherwise <c>false</c>.
        /// </summary>
        bool ProjectAndDocDiscussionsAreDisabled ( );

        /// <summary>
        /// <c>true</c> when terms' discussions are disabled, otherwise <c>false</c>.
        /// </summary>
		bool QTermDiscussionsAreDisabled ( string serverUrl );

		/// <summary>
		/// Returns <c>true</c> when the user can delete any comment, otherwise <c>false</c>.
		/// </summary>
		bool UserCanDeleteAnyComment ( );
		}
	}
