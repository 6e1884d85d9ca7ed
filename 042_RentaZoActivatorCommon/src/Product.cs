namespace RentaZo.Activator.Common
{
	/// <summary>
	/// Provides a strongly typed base for many operations of the activator and the activator server.
	/// </summary>
	public class Product
	{
		/// <summary>
		/// All the possible product types that can be given to the activator server.
		/// </summary>
		public ProductTypes ProductType;

		#region Constructor, destructor

		/// <summary>
		/// Initializes the product with the given product type.
		/// </summary>
		/// <param name="productType">The product type to query.</param>
		public Product(ProductTypes productType)
		{
			this.ProductType = productType;
		}

		#endregion

		#region Operations

		/// <summary>
		/// Get the key string for the localization file as said by activator localization instructions.
		/// </summary>
		/// <returns>The key to use for this localized string.</returns>
		public string ProductTypeNameKey()
		{
			// Unlisted values fall back to the Unknown key; the content-provider cases use a
			// different key prefix.
			switch (ProductType)
			{
				case ProductTypes.prUnknown:
					return "Project.ActivationForm.Product.Unknown";
				case ProductTypes.prRentaZo: 
					return "Project.ActivationForm.Product.RentaZo";
				case ProductTypes.prRentaZoServer: 
					return "Project.ActivationForm.Product.RentaZoServer";
				case ProductTypes.prRentaZoServerModTB: 
					return "Project.ActivationForm.Product.RentaZoServerModTB";
				case ProductTypes.prRentaZoServerOffline: 
					return "Project.ActivationForm.Product.RentaZoServerOffline";
				case ProductTypes.prRentaZoServerCommunication: 
					return "Project.ActivationForm.Product.RentaZoServerCommunication";
				case ProductTypes.prMemoQQA: 
					return "Project.ActivationForm.Product.MemoQQA";
				case ProductTypes.prRentaZoLoc: 
					return "Project.ActivationForm.Product.RentaZoLoc";
				case ProductTypes.prRentaZoServerELM: 
					return "Project.ActivationForm.Product.RentaZoServerELM";
				case ProductTypes.prRentaZoServerOnline: 
					return "Project.ActivationForm.Product.RentaZoServerOnline";
				case ProductTypes.prRentaZoJap:
					return "Project.ActivationForm.Product.RentaZoJap";
				case ProductTypes.prRentaZoServerWS:
					return "Project.ActivationForm.Product.RentaZoServerWS";
				case ProductTypes.prRentaZoServerWebTrans:
					return "Project.ActivationForm.Product.RentaZoServerWebTrans";
				case ProductTypes.prRentaZoServerQTerm:
					return "Project.ActivationForm.Product.RentaZoServerQTerm";
				case ProductTypes.prGoogleMT:
					return "Project.ActivationForm.Product.GoogleMT";
				case ProductTypes.prRentaZoServerAO:
					return "Project.ActivationForm.Product.RentaZoServerAO";
				case ProductTypes.prRentaZoServerWSTM:
					return "Project.ActivationForm.Product.RentaZoServerWSTM";
				case ProductTypes.prRentaZoServerSubVendor:
					return "Project.ActivationForm.Product.RentaZoServerSubVendor";
				case ProductTypes.prRentaZoStandaloneCAL:
					return "Project.ActivationForm.Product.StandaloneCAL";
				case ProductTypes.prMemoQXMLLeverage:
					return "Project.ActivationForm.Product.MemoQXMLLeverage";
				case ProductTypes.prCustomerPortal:
					return "Project.ActivationForm.Product.CustomerPortal";
				case ProductTypes.prWordpressIntegration:
					return "Project.ActivationForm.Product.WordpressIntegration";
				case ProductTypes.prCPFileSystem:
					return "CP.Product.FileSystem";
				case ProductTypes.prCPSubVersion:
					return "CP.Product.SubVersion";
				case ProductTypes.prCPGit:
					return "CP.Product.Git";
				default:
					return "Project.ActivationForm.Product.Unknown";
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The string that represents the strongly typed enumeration of the product
		/// types in human readable format. NOT LOCALIZED!
		/// </summary>
		/// <returns>The string representation of the product type.</returns>
		public override string ToString()
		{
			return this.ProductType.ToString();
		}

		#endregion

		#region Enclosed types

		/// <summary>
		/// All the possible product types that can be given to the activator server.
		/// </summary>
		public enum ProductTypes
		{
			prUnknown = 0,
			prRentaZo = 1,
			prRentaZoServer = 2,
			prRentaZoServerModTB = 3,
			prRentaZoServerOffline = 4,
			prRentaZoServerCommunication = 5,
			prMemoQQA = 6,
			prRentaZoLoc = 7,
			prRentaZoServerELM = 8,
			prRentaZoServerOnline = 9,
			prRentaZoJap = 10,
			prRentaZoServerWS = 11,
			prGoogleMT = 12,
			prRentaZoServerWebTrans = 13,
			prRentaZoServerQTerm = 14,
			prRentaZoServerAO = 15,
			prRentaZoServerWSTM = 16,
			prRentaZoServerSubVendor = 17,
			prRentaZoStandaloneCAL = 18,
			prMemoQXMLLeverage = 19,
			prCustomerPortal = 20,
			prWordpressIntegration = 21,
			prCPFileSystem = 22,
			prCPSubVersion = 23,
			prCPGit = 24,
			// The concordance server product; its PROJECTTERM edition shows under the customer portal name (ELMFunctions).
			CONCORDANCESERVER = 25,
			// Names callers give the desktop and server products (telemetry edition, server edition checks).
			ProCollab = prRentaZo,
			// The desktop client product (server-selector, TM and backup edition checks).
			Client = prRentaZo,
			// The same desktop client under the name 120's edition checks (ProjectDocument, TranslationDocDisplayedRecord, ManageProjectsForm) give it.
			RentaZoClient = prRentaZo,
			// The older name of the desktop product that 108's AppMenuServerConnector checks the edition of.
			Ruby = prRentaZo,
			Server = prRentaZoServer,
			// 120's and 147's edition checks (NewProjectForm, UpgradeManager, WindowCommandManager, LicensesAndUpdatesViewModel): the desktop product
			RentaZo = prRentaZo,
			// 147's MainWindowManager: the resource/project management product whose edition shows the dashboard button
			RMP = 26,
			// 120's POVGeneralCtrl: the workgroup product whose edition shows the handoff check and language parts.
			Workgroup = 27,
			// 147's HeavyResourceControl add-to-project check; parsed by name from licences, so a value of its own that no edition is granted for.
			RentaZoDesktopTranslatorProduct = 28,
			// 120's NpContentSourceControl: the translator platform server product, whose edition limits content-source connections.
			TranslatorPlatformServer = 29,
			// 120's LocalProjectSourceFilesControl: the project-manager plug-in product, whose edition (Personal, ProjectManager)
			// shows the assignment commands; a value of its own that no edition is granted for.
			prmplugin = 30,
			// 108's older CommandManager: the document assembler product, whose edition (above 3) shows the workflow ribbon page; a value of its own that no edition is granted for.
			DocumentAssembler = 31
		}

		#endregion
	}
}
