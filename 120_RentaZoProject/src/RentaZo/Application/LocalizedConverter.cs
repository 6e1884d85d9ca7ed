/*
 * Pairs a document converter with a display name that is looked up once from resources using the
 * converter's own text; ToString returns that name.
 */
using System;
using System.Reflection;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Application
{
	public struct LocalizedConverter
	{
		string LocalizedName;
		public IDocumentConverter Converter;
		public LocalizedConverter( IDocumentConverter conv )
		{
			LocalizedName = RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "DocConverters." + conv.ToString() );
			Converter = conv;
		}
		public override string ToString()
		{
			return LocalizedName;
		}
	}
}
