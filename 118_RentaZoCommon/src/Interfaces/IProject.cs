namespace RentaZo.Common.Interfaces
	{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// An IProject interface.
	/// </summary>
	public interface IProject
		{
		/// <summary>
		/// <c>true</c> when it contains any documents, otherwise <c>false</c>.
		/// </summary>
		bool HasAnyDocument { get; }

		/// <summary>
		/// Returns <c>true</c> when it is local copy, otherwise <c>false</c>.
		/// </summary>
		bool IsLocalCopyProject { get; }

		/// <summary>
		/// Returns an URL of the server from which copy was downloaded.
		/// </summary>
		string ServerURLForServerProject { get; }

		/// <summary>
		/// Returns the creator of the project.
		/// </summary>
		string CreatedBy { get; }

		/// <summary>
		/// Returns the creator of the local copy.
		/// </summary>
		/// <returns>The local copy creator.</returns>
		object GetLocalCopyCreator ( );

		/// <summary>
		/// Returns a project GUID.
		/// </summary>
		Guid ProjectGuid { get; }

		/// <summary>
		/// Returns a source language code.
		/// </summary>
		string SourceLangCode { get; }

		/// <summary>
		/// Returns a collections of target language codes.
		/// </summary>
		List<string> TargetLangCodes { get; }

		/// <summary>
		/// Returns a server project GUID.
		/// </summary>
		Guid? ServerProjectGuid { get; }

		/// <summary>
		/// Returns a project discussion context.
		/// </summary>
		IProjectDiscussionContext ProjectDiscussionContext { get; }

	    /// <summary>
	    /// Initializes the web search for this project instance.
	    /// </summary>
	    void InitializeWebSearch ( );


        /// <summary>
        /// Returns project ID.
        /// </summary>
        string ProjectID { get; }
        /// <summary>
        /// Returns client ID.
        /// </summary>
        string ClientID { get; }
        /// <summary>
        /// Returns a subject name.
        /// </summary>
        string Subject { get; }
        /// <summary>
        /// Returns a domain name.
        /// </summary>
        string Domain { get; }


		/// <summary>
		/// For pretranslation - if true, only pretranslate with TMs that have the same language (with subcode)
		/// </summary>
		bool StrictSubLangMatchingTM { get; }
		}
	}
