using System;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.ContentService;

namespace RentaZo.Common.LanguageTerminal.ContentService
{
    /// <summary>
    /// This class holds the configuration with which the Language Terminal Content Service operates.
    /// </summary>
    public class LTContentServiceConfig : ConfigBase<LTContentServiceConfig>
	{
		/// <summary>
		/// An explicit static constructor stops the type from being marked beforefieldinit, which
		/// keeps static initialization lazy.
		/// </summary>
		static LTContentServiceConfig()
		{
		}

		public static LTContentServiceConfig Instance
		{
			get
			{
				// The null check is repeated inside the lock so that threads which waited do not
				// call Init again once instance is set.
				if (instance == null)
				{
					lock (typeof(LTContentServiceConfig))
					{ 
						if (instance == null)
						{
							Init("LTContentServiceConfig.xml", false, null);
						}
					}
 
				}
				return instance;
			}
		}

		/// <summary>
		/// Unknown XML elements are kept here, so elements written by a newer configuration survive
		/// a load and save.
		/// </summary>
		[System.Xml.Serialization.XmlAnyElement]
		public System.Xml.XmlElement[] __forwardCompatibleElements;
		
        /// <summary>
        /// Determines the <code>IContentService</code> implementation to use.
        /// </summary>
		private ContentServiceType contentServiceType = ContentServiceType.WebService;

        /// <summary>
        /// The ContentService instance to use. Defaults to the Web Service ContentService.
        /// </summary>
		public ContentServiceType ContentServiceType
		{
			get { return contentServiceType; }
			set { contentServiceType = value; }
		}

        /// <summary>
        /// The directory where the local file system ContentService should store the content. Defaults to 
        /// "c:\_ContentServer_\Content".
        /// </summary>
        private string fileSystemContentServiceRoot = String.Format("{0}\\_ContentServer_\\Content", @"c:");
		/// <summary>
		/// Paths stored by FileSystemContentService are relative to this root. Changing it makes
		/// earlier URIs resolve elsewhere.
		/// </summary>
		public string FileSystemContentServiceRoot
		{
			get { return fileSystemContentServiceRoot; }
			set { fileSystemContentServiceRoot = value; }
		}

        /// <summary>
        /// The root directory where the sample content and output files of the <code>ContentService.Demo</code> are stored. 
        /// Defaults to "c:\_ContentServer_\Demo".
        /// </summary>
        private string sampleDataRoot = String.Format("{0}\\_ContentServer_\\Demo", @"c:");
		public string SampleDataRoot
		{
			get { return sampleDataRoot; }
			set { sampleDataRoot = value; }
		}

        /// <summary>
        /// Whether or not self signed certificates should be accepted's. If set to true, certificates that are found not 
        /// valid are accepted anyway.
        /// </summary>
		private bool acceptSelfSignedCertsFromLT = false;
		/// <summary>
		/// Defaults to false, so certificates found not valid are rejected unless the configuration
		/// sets this value.
		/// </summary>
		public bool AcceptSelfSignedCertsFromLT
		{
			get { return acceptSelfSignedCertsFromLT; }
			set { acceptSelfSignedCertsFromLT = value; }
		}
    }
}
