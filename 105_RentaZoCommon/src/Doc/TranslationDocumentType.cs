/*
 * Defines the three byte codes for a translation document's type and checks them. Code 0 is local,
 * and codes 1 and 2 both count as server documents.
 */
using System;
using RentaZo.Common.Utils;
using RentaZo.Common.ResFx;

namespace RentaZo.Common.Doc
{
	public static class TranslationDocumentType
	{
		public const byte Local = 0;
        public const byte OnlineLive = 1;
        public const byte OnlineDesktop = 2;

		public static bool IsLocal(byte docType)
		{
            return docType == Local;
		}

		public static bool IsServer(byte docType)
		{
            return docType == OnlineLive || docType == OnlineDesktop;
		}

		public static void AssertValidValue(byte docType)
		{
            // Any other byte, such as 3, throws an ArgumentException.
            if (docType != Local && docType != OnlineLive && docType != OnlineDesktop)
				throw new ArgumentException("Invalid translation document type value.");
		}
	}
}
