/*
 * Session that stores translation units, either one at a time or as a batch that returns an int
 * array.
 */
using System;
using S = RentaZo.Addins.Common.DataStructures.Segment;

namespace RentaZo.MTInterfaces
{
	public interface ISessionForStoringTranslations : IDisposable
	{
		void StoreTranslation(TranslationUnit transunit);
		int[] StoreTranslation(TranslationUnit[] transunits);
	}
}
