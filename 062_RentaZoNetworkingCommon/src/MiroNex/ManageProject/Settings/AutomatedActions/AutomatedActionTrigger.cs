using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	/// <summary>
	/// Events that can trigger automated actions in rentaZo.
	/// </summary>
	[ DataContract ]
	public enum AutomatedActionTrigger
	{
		/// <summary>
		/// This attribute indicates an error and will cause the request to fail if received.
		///
		/// Automated actions with unknown trigger types are considered internal and don't get
		/// enumerated.
		/// </summary>
		[ EnumMember ]
		Unknown,


		/// <summary>
		/// Invoked when the project is created. 
		///	
		///		Origin of document order for RPA auto-assignment starts with imported
		///		order (BeginImportDocuments).
		///
		///	Parameters: none.
		/// </summary>
		[ EnumMember ]
		ProjectCreation,
		

		/// <summary>
		///	If the managed project doesn't exist yet, invoked before documents are imported to
		///	a new project. In this case this trigger fires before <see cref="ProjectCreation" />.
		///
		/// If the managed project already exists, this event fires before document 
		///	reimport is executed. Automated actions may modify the import options, either to 
		///	indicate lack of reimport or to filter the documents that should be imported.
		///	
		///	Parameters: ask_for_reimport_to_exchange (true or false): see Description.
		/// </summary>
		[ EnumMember ]
		BeforeDocumentImport,
		

		/// <summary>
		///	Invoked before documents are reimported into an existing project.
		///	Automated actions may modify the import options, either to indicate
		///	lack of reimport or to filter the documents that should be imported.
		///
		///	Parameters: ask_for_reimport_to_exchange (true or false): see Description.
		/// </summary>
		[ EnumMember ]
		BeforeDocumentReimport,

		/// <summary>
		///		Invoked when all documents are imported for a project,
		///		after documents are sent to LWs.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		AfterDocumentImport,
		

		/// <summary>
		///		Invoked when all documents are imported into a project after reimport,
		///		after documents are sent to LWs.
		///
		///	Parameters: none		
		/// </summary>
		[ EnumMember ]
		AfterDocumentReimport,


		/// <summary>
		///		Invoked when a project is wrapped up.
		///	
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		ProjectWrapUp,
		

		/// <summary>
		///		Invoked when a job is successfully assigned to somebody as a result of
		///		RPA first accept assignment.
		///
		///	Parameters: JobGuidMacroValue
		/// </summary>
		[ EnumMember ]
		FirstAcceptSucceeded,
		

		/// <summary>
		///		Invoked when there was no PM review step, there were at least two
		///		potential translator candidates and nobody accepted the job
		///		for a given configured time.
		///
		///	Parameters: JobGuidMacroValue
		/// </summary>
		[ EnumMember ]
		FirstAcceptFailed,
		

		/// <summary>
		///		Invoked only after <see cref="ProjectCreation" />
		///	event when the project is launched, so people are invited to their jobs.
		/// </summary>
		[ EnumMember ]
		ProjectLaunched,
		

		/// <summary>
		///		Invoked when in a document the statistics of the document change
		///		from all zero (no words started).
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		WorkStartedOnDocument,
		

		/// <summary>
		///		Invoked when a job is successfully assigned to somebody as a result of
		///		group based assignment.
		///
		///	Parameters: JobGuidMacroValue
		/// </summary>
		[ EnumMember ]
		AOTranslationReceived,


		/// <summary>
		///		Invoked when group based assignment has failed.
		///
		///	Parameters: JobGuidMacroValue
		/// </summary>
		[ EnumMember ]
		AOTranslationFailed,
		

		/// <summary>
		///		Invoked when a T step in a document is marked done for all languages.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		DocumentTRDelivered,
		

		/// <summary>
		///		Invoked when an R1 step in a document is marked done for all languages.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		DocumentR1Delivered,
		

		/// <summary>
		///		Invoked when an R2 step in a document is marked done for all languages.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		DocumentR2Delivered,
		

		/// <summary>
		///		Invoked when all steps of a document are completed in all languages.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		DocumentCompleted,
		

		/// <summary>
		///		Invoked when a document is removed from a project.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		DocumentRemoved,		


		/// <summary>
		///		Invoked when all T steps in a project are marked done for all languages.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		AllDocumentsTRDelivered,


		/// <summary>
		///		Invoked when all R1 steps in a project are marked done for all languages.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		AllDocumentsR1Delivered, 
		

		/// <summary>
		///		Invoked when all R2 steps in a project are marked done for all languages.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		AllDocumentsR2Delivered,
		
		
		/// <summary>
		///		Invoked when all steps in a project are marked done for all languages.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		AllDocumentsCompleted,
		

		/// <summary>
		///		Invoked when all steps in a project are marked done for the current language.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		AllDocumentsForLanguageCompleted,
		

		/// <summary>
		///		Invoked when the user marks all remaining steps of their jobs in a project as done.
		///
		///	Parameters: none		
		/// </summary>
		[ EnumMember ]
		UserDeliveredAllDocuments,


		/// <summary>
		///		Invoked when a completed document is removed from a project.
		///
		///	Parameters: none		
		/// </summary>
		[ EnumMember ]
		CompletedDocumentRemoved,


		/// <summary>
		///		Invoked when all steps of a document are completed for a language.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		DocumentCompletedInAllLangs,


		/// <summary>
		///		As opposed to <see cref="UserDeliveredAllDocuments"/>, invoked
		///		when the user marks all remaining T (A) steps of their own as done.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		UserDeliveredAllDocumentsAsTranslator,


		/// <summary>
		///		Invoked when the user marks all remaining T (A) steps of their own
		///		as done in the project's currently selected language.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		UserDeliveredAllDocumentsAsTranslatorForLanguage,


		/// <summary>
		///		Invoked when the translation of a bilingual document is updated.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		AfterBilingualUpdate,


		/// <summary>
		///		Invoked when selected language in multi-language project cannot be fully delivered.
		///
		///	Parameters: none
		/// </summary>
		[ EnumMember ]
		CPProjectDelivered,
	}
}
