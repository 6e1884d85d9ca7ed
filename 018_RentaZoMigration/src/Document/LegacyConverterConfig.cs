/*
 * Gives migration a serializable converter configuration that keeps only what the base class
 * holds: it reports no converter name and cannot copy from another configuration.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.IO.Compression;

using RentaZo.Translation;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.DocConverters.XML;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// DocConverterConfiguration class for migration purposes. 
	/// Part of the port to rentaZo 5.0.
	/// </summary>
	[Serializable]
	class LegacyConverterConfig : DocumentConverterConfigurationBase
	{
		public LegacyConverterConfig()
			: base(false, false, false)
		{
		}

		public override string ConverterName
		{
			get { return null; }
		}

		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			// Any call throws, so this configuration cannot be filled from another one.
			throw new NotSupportedException("not called ever");
		}
	}
}
