using System;

namespace RentaZo.Activator.Common
{
	public class Edition
	{
        /// <summary>
        /// Members after edRentaZoDemo take consecutive values, so inserting a member in the
        /// middle shifts every later value.
        /// </summary>
        public enum EditionTypes
        {
			edUnknown = 0,
            edRentaZoDemo = 1,
            edRentaZoFreelance,
            edRentaZoNetwork,
            edRentaZoCorporate,
            edRentaZoServerStandard,
            edRentaZoServerCommStandard,
            edRentaZoServerOfflineStandard,
            edRentaZoServerModTBStandard,
            edMemoQQAStandard,
            edRentaZoLocStandard,
            edMemoQELMStandard,
            edRentaZoServerOnlineStandard,
            edRentaZoJapStandard,
            edMemoQWSStandard,
            edGoogleMTStandard,
            edMiroNexTransStandard,
            edMemoQQTermStandard,
            edRentaZoServerAOStandard,
            edRentaZoServerWSTMStandard,
            edRentaZoServerSubVendor,
            edRentaZoStandaloneCAL,
            edMemoQXMLLeverageStandard,
            edCustomerPortalStandard,
            edWordpressIntegrationStandard,
            edCPFileSystemStandard,
            edCPFileSystemEnterprise,
            edCPSubVersionStandard,
            edCPSubVersionEnterprise,
            edCPGitStandard,
            edCPGitEnterprise
        };

		public EditionTypes EditionType;

		public Edition(EditionTypes editionType)
		{
			this.EditionType = editionType;
		}

		public override string ToString()
		{
			return EditionType.ToString();
		}
	}
}
