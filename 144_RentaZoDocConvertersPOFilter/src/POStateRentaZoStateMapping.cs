/*
 * Holds a serializable pairing of a PO state string with the mapped state string, written as one
 * StateMapping element with two attributes and read back from it. The display name comes from a
 * resource lookup keyed on the mapped state.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.POFilter
{
	#region "Class definition"

	[Serializable]
	internal class POStateRentaZoStateMapping : ICloneable
	{
		internal const string Tag_StateMapping = "StateMapping";

		private const string Att_POState = "poState";
		private const string Att_RentaZoState = "rentaZoState";

		public string POState { get; set; }
		public string RentaZoState { get; set; }

		public string RentaZoStatePrettyName
		{
			// The resource key is the fixed prefix plus RentaZoState, so a state of "Draft" is
			// looked up as "POFilter.TranslationStates.Draft".
			get { return RentaZo.Common.RentaZoResourceManager.Instance.GetString("POFilter.TranslationStates." + RentaZoState); }
		}

		#endregion

		#region "Save/Load"

		internal void SaveDataContent(XmlTextWriter writer)
		{
			writer.WriteStartElement(Tag_StateMapping);
			writer.WriteAttributeString(Att_POState, POState);
			writer.WriteAttributeString(Att_RentaZoState, RentaZoState);
			writer.WriteEndElement();
		}

		internal static POStateRentaZoStateMapping LoadDataContent(XmlTextReader reader)
		{
			// The caller must already have positioned the reader on the StateMapping start
			// element.
			if (reader.NodeType != XmlNodeType.Element || reader.Name != Tag_StateMapping)
				throw new ApplicationException("Unexpected element");

			POStateRentaZoStateMapping ret = new POStateRentaZoStateMapping();
			reader.MoveToAttribute(Att_POState);
			ret.POState = reader.Value;
			// After this returns, the reader sits on an attribute rather than on the element.
			reader.MoveToAttribute(Att_RentaZoState);
			ret.RentaZoState = reader.Value;
			return ret;
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// Strings are immutable, so copying both properties yields a fully independent clone.
			return new POStateRentaZoStateMapping()
			{
				RentaZoState = this.RentaZoState,
				POState = this.POState
			};
		}

		#endregion
	} 
}
