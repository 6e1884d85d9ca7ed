using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Confirm and update parameters
	/// <seealso cref="ConfirmAndUpdateOptions"/>
	/// </summary>
	[System.Runtime.InteropServices.Guid("F04A778D-C3D2-47C0-9BF7-1516E8B48CAA")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ConfirmAndUpdateOptions
	{
		/// <summary>
		/// Determine how many segments are to be stored in memory in one batch
		/// </summary>
		public int SegmentsToStoreInMemory;

		/// <summary>
		/// Determine how the user name is stored in the TM
		/// </summary>
		public int UserNameBehavior;

		/// <summary>
		/// Set the segment status to Proofread instead of Confirmed
		/// </summary>
		public bool SetProofread;

		/// <summary>
		/// System user name
		/// </summary>
		public string UserName;

		/// <summary>
		/// Custom meta values <seealso cref="TMMetaValue"/>
		/// </summary>
		public TMMetaValue[] CustomMetaValues;

		/// <summary>
		/// Client meta value to use for all segments
		/// <see cref="TMMetaNames"/>
        /// </summary>
		public String Client;

		/// <summary>
		/// Project meta value to use for all segments
		/// </summary>
		public String Project;

		/// <summary>
		/// Domain meta value to use for all segments
		/// </summary>
		public String Domain;

		/// <summary>
		/// Subject meta value to use for all segments
		/// </summary>
		public String Subject;

		/// <summary>
		/// The values of UserNameBehavior (ProcessingService accepts 1 to 4): the user name stored in the TM is always
		/// UserName, or the name of the translator's, reviewer 1's or reviewer 2's commit (UserName where that is empty).
		/// Written from ConfirmAndUpdateController, which compares UserNameBehavior with them.
		/// </summary>
		public static class UserNamePropagationBehavior
		{
			public const int AlwaysSetConfAndUpdUserName = 1;
			public const int FromTranslator = 2;
			public const int FromReviewer1 = 3;
			public const int FromReviewer2 = 4;
		}
	};

	/// <summary>
	/// The flags of ConfirmAndUpdateOptions.SegmentsToStoreInMemory: which rows confirm and update stores in the TM
	/// (ProcessingService refuses zero). Written from ConfirmAndUpdateController, which tests them.
	/// </summary>
	public static class TranslationUpdateSegments
	{
		public const int UpdateSegmentsTranslationState = 1;
		public const int UpdateSegmentsProofreadState = 2;
		public const int UpdateSegmentsConfirmedState = 4;
		public const int UpdateSegmentsFullMatchesState = 8;
		public const int UpdateLockedSegments = 16;
	}

	/// <summary>
	/// TM Import Options, <seealso cref="ITMService.ImportFromTMX"/>
	/// </summary>
	[System.Runtime.InteropServices.Guid("AD56B99D-CF90-49AB-A1D2-1AA1B9CBE985")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class TMImportOptions
	{
		/// <summary>
		/// Use this TMX source culture regardless of 
		/// the presence of xml:lang attribute in the TMX header.
		/// </summary>
		public String TMXSourceLanguageCode;

		/// <summary>
		/// Use this TMX target culture regardless of 
		/// the presence of xml:lang attribute in the TMX header.
		/// </summary>
		public String TMXTargetLanguageCode;

		/// <summary>
		/// Applied speed improvements to process huge 
		/// files imported from Trados TM 2007 and Multiterm systems.
		/// Do not use this option for any other source.
		/// </summary>
		public Boolean TradosImportOptimization;

		/// <summary>
		/// Behavior for unknown property
		/// <see cref="TMImportCustomFieldBehavior"/>
		/// </summary>
		public TMImportCustomFieldBehavior UndefinedPropertyBehavior;

		/// <summary>
		/// Behavior for unknwow enum value of a picklist property
		/// see <see cref="TMImportCustomFieldBehavior"/>
		/// </summary>
		public TMImportCustomFieldBehavior UndefinedPicklistValueBehavior;

		/// <summary>
		/// Behavior for property with wrong type in TU XML
		/// see <see cref="TMImportWrongTypeBehavior"/>
		/// </summary>
		public TMImportWrongTypeBehavior WrongTypeBehavior;

		/// <summary>
		/// Default values of fields
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_DISPATCH)]
		public TMMetaValue[] DefaultValues;

		/// <summary>
		/// Override value of fields that present in input (as <seealso cref="DefaultValues"/>
		/// </summary>
		public Boolean DefaultsOverrideInput;
	};

	/// <summary>
	/// TM information
	/// <seealso cref="ITMService.GetProperties"/>
	/// </summary>
	[System.Runtime.InteropServices.Guid("4224448A-2D62-4F02-8170-587AA1833E48")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TMInfoAll
	{
		// Information which is set at creation and never changes
		public TMInfoFixed InfoFixed;
		
		// Information settable to user
		public TMInfoMutable InfoMutable;

		// Information used internally by the TM engine
		public TMInfoEngine InfoEngine;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="infoFixed"></param>
		/// <param name="infoMutable"></param>
		/// <param name="infoEngine"></param>
		public TMInfoAll(TMInfoFixed infoFixed,
						 TMInfoMutable infoMutable,
						 TMInfoEngine infoEngine)
		{
			// The three parts are stored as given, with no null check; ToString needs all three to
			// be non-null.
			InfoFixed = infoFixed;
			InfoMutable = infoMutable;
			InfoEngine = infoEngine;
		}

		/// <summary>
		/// To string method
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Joins the three parts with CRLF, fixed first, then mutable, then engine; a null part
			// throws NullReferenceException here.
			return InfoFixed.ToString() + "\r\n"
				 + InfoMutable.ToString() + "\r\n"
				 + InfoEngine.ToString();
		}
	};

	/// <summary>
	/// TM engine information
	/// </summary>
	/// <seealso cref="ITMService.GetProperties"/>
	[System.Runtime.InteropServices.Guid("2E897CB5-EE05-4EE8-B87A-53C5766B39E7")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]

	public class TMInfoEngine
	{
		/// <summary>
		/// The Guid-part of the resolved TM id
		/// </summary>
		public Guid Guid;

		/// <summary>
		/// The 'long' entry number of the resolved TM id
		/// </summary>
		public Int32 EntryNumber;

		/// <summary>
		/// Indicate if all TMcontent was sucesfully read
		/// </summary>
		public Boolean Intact;

		/// <summary>
		/// To string method
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Guid prints in its default "D" format, for example "Guid:
			// 00000000-0000-0000-0000-000000000000, EntryNumber: 5, Intact: True".
			return String.Format("Guid: {0}, EntryNumber: {1}, Intact: {2}", Guid, EntryNumber, Intact);
		}
	};

	/// <summary>
	/// TM fixed information
	/// </summary>
	/// <seealso cref="ITMService.GetProperties"/>
	[System.Runtime.InteropServices.Guid("5EABEDF9-4918-487E-B9CD-4CCA6DEFE83C")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TMInfoFixed
	{
		/// <summary>
		/// Short name passed to create TM
		/// </summary>
		public String Name;

		/// <summary>
		/// User name of the creator
		/// </summary>
		public String CreatingUser;

		/// <summary>
		/// Language code of the source language
		/// </summary>
		public String SourceLangCode;

		/// <summary>
		/// Language code of the target language
		/// </summary>
		public String TargetLangCode;

		/// <summary>
		/// True for enabling bilingual context features
		/// </summary>
		public Boolean UseContext;

		/// <summary>
		/// True for one language TM (same source and target languages)
		/// </summary>
		public Boolean IceSpice;

		/// <summary>
		/// True for TM with segment re-recall feature
		/// </summary>
		public Boolean AllowMultipleTranslations;

		/// <summary>
		/// True for TM with segment lookup by target
		/// </summary>
		public Boolean AllowReverseLookup;

		/// <summary>
		/// To string method
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Name is not part of this text; IceSpice is printed under the label IsIcespice.
			return String.Format("CreatingUser: {0}, SourceLangCode: {1}, TargetLangCode: {2}, UseContext: {3}, IsIcespice: {4}, AllowMultipleTranslations: {5}, AllowReverseLookup: {6}",
							 this.CreatingUser, this.SourceLangCode, this.TargetLangCode, this.UseContext, this.IceSpice, this.AllowMultipleTranslations, this.AllowReverseLookup);
		}
	};

	/// <summary>
	/// TM settable information
	/// </summary>
	/// <seealso cref="ITMService.GetProperties"/>
	[System.Runtime.InteropServices.Guid("07CF5C22-CA77-4E4A-8C44-9B4CE05940AE")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TMInfoMutable
	{
		/// <summary>
		/// Description string of the TM
		/// </summary>
		public String Description;

		/// <summary>
		/// Default <seealso cref="TMMetaNames.Project"/> value
		/// </summary>
		public String Project;

		/// <summary>
		/// Default <seealso cref="TMMetaNames.Client"/> value
		/// </summary>
		public String Client;

		/// <summary>
		/// Default <seealso cref="TMMetaNames.Domain"/> value
		/// </summary>
		public String Domain;

		/// <summary>
		/// Default <seealso cref="TMMetaNames.Subject"/> value
		/// </summary>
		public String Subject;

		/// <summary>
		/// True for disabling segment updates
		/// </summary>
		public bool ReadOnly;

		/// <summary>
		/// True for storing document name for every segment
		/// </summary>
		public bool StoreDocumentName;

		/// <summary>
		/// True for storing complete path for every segment
		/// </summary>
		public bool StoreFullPath;

		/// <summary>
		/// New segment storage optimization preference
		/// <seealso cref="TMOptimizationPreference"/>
		/// </summary>
		public TMOptimizationPreference OptimizationPreference;

		/// <summary>
		/// To string method
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Two Format calls are concatenated, and the first ends with ", " so the parts read as
			// one comma-separated list.
			return String.Format("Description: {0}, Project: {1}, Client: {2}, Domain: {3}, Subject: {4}, ReadOnly: {5}, ",
					Description, Project, Client, Domain, Subject, ReadOnly) +
					String.Format("StoreDocumentName: {0}, StoreFullPath: {1}, OptimizationPreference: {2}",
					StoreDocumentName, StoreFullPath, OptimizationPreference);
		}
	};

	/// <summary>
	/// Document status report
	/// <seealso cref="IProcessingService.GetStatusReport"/>
	/// </summary>
	[System.Runtime.InteropServices.Guid("5AB95BFD-A03D-4E51-81C8-445257DDAD42")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DocumentStatusReport
	{
		/// <summary>
		/// Name of the source bilingual file
		/// </summary>
		public String BilingualFileName;

		/// <summary>
		/// Total number of segments
		/// </summary>
		public Int32 SegmentsAll;

		/// <summary>
		/// Number of locked segments
		/// </summary>
		public Int32 SegmentsLocked;

		/// <summary>
		/// Number of proofread segments
		/// </summary>
		public Int32 SegmentsProofread;

		/// <summary>
		/// Number of confirmed segments
		/// </summary>
		public Int32 SegmentsConfirmed;

		/// <summary>
		/// Number of not-started segments
		/// </summary>
		public Int32 SegmentsNotStarted;

		/// <summary>
		/// Number of pre-translated segments
		/// </summary>
		public Int32 SegmentsPreTranslated;

		/// <summary>
		/// Number of assembled segments
		/// </summary>
		public Int32 SegmentsFragmentAssembled;

		/// <summary>
		/// Number of edited segments
		/// </summary>
		public Int32 SegmentsEdited;

		/// <summary>
		/// Number of segments with errors
		/// </summary>
		public Int32 SegmentsWithErrors;
	};
}
