/*
 * Exception thrown when a target translation unit's XML structure does not match its source. The
 * internal constructor builds a localized message from the source's context id and both units' raw
 * content.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;
using Res = RentaZo.DocConverters.MuLiXML.Properties.Resources;

namespace RentaZo.DocConverters.MuLiXML
{
	[Serializable]
	public class InconsistentStructureException : Exception
	{
		public InconsistentStructureException() { }
		public InconsistentStructureException(string message) : base(message) { }
		public InconsistentStructureException(string message, Exception inner) : base(message, inner) { }

		internal InconsistentStructureException(TranslationUnit source, TranslationUnit target)
			: base(getDetailedMessage(source, target))
		{
		}

		/// <summary>
		/// Fills the localized template with three arguments, in this order: context id, source
		/// content, target content.
		/// </summary>
		private static string getDetailedMessage(TranslationUnit source, TranslationUnit target)
		{
			var message = RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.InconsistentStructureDetailed.Error");

			return string.Format(message, source.ContextId,
				source.Content, target.Content);
		}

		protected InconsistentStructureException(
			SerializationInfo info,
			StreamingContext context) : base(info, context) { }
	}
}
