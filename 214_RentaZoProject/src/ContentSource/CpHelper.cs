/*
 * Builds the content and file manager service URLs from a provider address, validates such
 * addresses, and splits a content id into an import path and a version. Both URL getters go
 * through getServiceUrl. It checks that the address is an absolute http or https URL, appends a
 * fixed relative service path, and checks the result again.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ContentSource
{
	public static class CpHelper
	{
		private const string contentManagerServiceAddress = "memoqcps/content/Content";
		private const string fileManagerServiceAddress = "memoqcps/filemanager/FileManager";
		/// <summary>
		/// Gets the content service URL.
		/// </summary>
		/// <param name="providerAddress">The provider address.</param>
		/// <returns></returns>
		public static string GetContentServiceUrl(string providerAddress)
		{
			return getServiceUrl(providerAddress, "memoqcps/content/Content");
		}

		/// <summary>
		/// Gets the file manager service URL.
		/// </summary>
		/// <param name="providerAddress">The provider address.</param>
		/// <returns></returns>
		public static string GetFileManagerServiceUrl(string providerAddress)
		{
			return getServiceUrl(providerAddress, "memoqcps/filemanager/FileManager");
		}

		/// <summary>
		/// Gets the versioned doc info from contentid.
		/// </summary>
		/// <param name="contentId">The content id.</param>
		/// <returns></returns>
		public static CpVersionedDocInfo GetVersionedDocInfoFromContentId(string contentId)
		{
			string importPath;
			string version;

			// CpPathHelper fills both outputs from the content id, and the returned record just
			// bundles them.
			CpPathHelper.GetImportPathAndVersion(contentId, out importPath, out version);
			return new CpVersionedDocInfo(importPath, version);
		}


        public static bool IsValidProviderAddress(string providerAddress)
        {
            return isHttpOrHttpsUrl(providerAddress);
        }

        /// <summary>
        /// Throws ArgumentException naming providerAddress for any address that isHttpOrHttpsUrl
        /// rejects.
        /// </summary>
        public static void AssertValidProviderAddress(string providerAddress)
        {
            if (!isHttpOrHttpsUrl(providerAddress))
            {
                throw new ArgumentException("The Content Connector address must be an absolute http or https URL.", "providerAddress");
            }
        }

        private static string getServiceUrl(string providerAddress, string relativeAddress)
		{
            AssertValidProviderAddress(providerAddress);

            string url = string.Format("{0}{1}{2}", providerAddress, providerAddress.EndsWith("/") ? "" : "/", relativeAddress);
            // The joined string is checked again and raises the same ArgumentException if it does
            // not parse as an http or https URL.
            if (!isHttpOrHttpsUrl(url))
            {
                throw new ArgumentException("The Content Connector address must be an absolute http or https URL.", "providerAddress");
            }

            return url;
        }

        private static bool isHttpOrHttpsUrl(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }

            if (!Uri.TryCreate(address, UriKind.Absolute, out var parsedUrl))
            {
                return false;
            }

            return string.Equals(parsedUrl.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)
                || string.Equals(parsedUrl.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
        }
	}
}
