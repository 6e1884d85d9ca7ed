/*
 * Holds one pairing of a RentaZo state with an XLIFF document state, plus the RentaZo state's
 * localized text, and round-trips it through one StateMapping XML element. SaveDataContent writes
 * only the two state codes as attributes; LoadDataContent reads them back and rebuilds the
 * localized text from a resource lookup, so that text never lives in the XML.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.XliffDoc
{
	[Serializable]
	internal class RentaZoStateXliffDocStateMapping : ICloneable
	{
		#region internal variables
		internal const string		Tag_StateMapping	= "StateMapping";
		private const string		Att_XliffDocState	= "XliffDocState";
		private const string		Att_RentaZoState		= "rentaZoState";
		#endregion
  
		#region public properties
		public string			RentaZoState { get; set; }

		public string			XliffDocState { get; set; }

		public string			RentaZoStateLocalized { get; set; }
		#endregion
		
		#region internal methods
		internal void SaveDataContent( XmlTextWriter writer )
		{
			writer.WriteStartElement( Tag_StateMapping );
			writer.WriteAttributeString( Att_XliffDocState, XliffDocState );
			writer.WriteAttributeString( Att_RentaZoState, RentaZoState );
			writer.WriteEndElement();
		}

		internal static RentaZoStateXliffDocStateMapping LoadDataContent( XmlTextReader reader )
		{
			// The reader must already sit on a StateMapping element; any other node type or
			// element name throws.
			if( reader.NodeType != XmlNodeType.Element || reader.Name != Tag_StateMapping )
				throw new ApplicationException( "Unexpected element" );

			RentaZoStateXliffDocStateMapping sidm = new RentaZoStateXliffDocStateMapping();

			reader.MoveToAttribute( Att_XliffDocState );
			sidm.XliffDocState = reader.Value;

			reader.MoveToAttribute( Att_RentaZoState );
			sidm.RentaZoState = reader.Value;
			// The resource key is built from the state code, e.g. state "Draft" looks up
			// "POFilter.TranslationStates.Draft".
			sidm.RentaZoStateLocalized = Common.RentaZoResourceManager.Instance.GetString("POFilter.TranslationStates." + reader.Value);

			return sidm;
		}
		#endregion

		#region ICloneable Members
		public object Clone()
		{
			return new RentaZoStateXliffDocStateMapping
			{
				XliffDocState = this.XliffDocState,
				RentaZoState = this.RentaZoState,
				RentaZoStateLocalized = this.RentaZoStateLocalized
			};
		}
		#endregion
	}
}
