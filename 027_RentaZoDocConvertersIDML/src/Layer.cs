/*
 * Holds a layer's id, name and visibility, and writes or reads it as a single Layer element in the
 * converter's XML stream. DeserializeFromStream expects the reader to sit on an element written by
 * SerializeToStream.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.IDML
{
	[Serializable()]
	class Layer
	{
		public string Self { get; private set; }

		public string Name { get; private set;}
		public bool Visible { get; set; }

		public Layer(string self, string name, bool visible)
		{
			Name = name;
			Self = self;
			Visible = visible;
		}

		public override string ToString()
		{
			return Name;
		}

		internal void SerializeToStream(System.Xml.XmlTextWriter dest)
		{
			dest.WriteStartElement("Layer");
			dest.WriteAttributeString("Name", Name);
			dest.WriteAttributeString("self", Self);
			// bool.ToString gives "True" or "False", which bool.Parse in DeserializeFromStream
			// accepts.
			dest.WriteAttributeString("Visible", Visible.ToString());
			dest.WriteFullEndElement();
		}

		internal static Layer DeserializeFromStream(System.Xml.XmlTextReader orig)
		{
			if (orig.Name != "Layer")
			{
				return null;
			}

			orig.MoveToAttribute("Name");
			string currentName = orig.Value;

			orig.MoveToAttribute("self");
			string currentSelf = orig.Value;

			orig.MoveToAttribute("Visible");
			bool currentVisible = bool.Parse(orig.Value);

			// Leaves the attribute position so that ReadEndElement can consume the closing tag
			// that WriteFullEndElement always emits.
			orig.Read();

			orig.ReadEndElement();

			Layer result = new Layer(currentSelf, currentName, currentVisible);
			return result;
		}
	}
}
