using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// This class is needed to be able to serialize the used entities in the ntf file
	/// </summary>
	[Serializable]
	[XmlInclude( typeof( ImportedEntityCollection_v2.Entity_v2 ) )]
	public class ImportedEntityCollection_v2
	{
		private const string Tag_ImportedEntities = "ImportedEntities";
		private const string Tag_ImportedEntitie = "ImportedEntitie";
		private const string Att_Name = "name";
		private const string Att_Value = "value";

		// container for chars
		public ArrayList chars = new ArrayList();

		public ImportedEntityCollection_v2()
		{
		}

		/// <summary>
		/// Gets the name of the char.
		/// </summary>
		/// <param name="unicode">The unicode code.</param>
		public string GetNameOfChar( int unicode )
		{
			foreach ( Entity_v2 entity in this.chars )
			{
				if ( entity.val == unicode )
				{
					return entity.name;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds the specified value.
		/// </summary>
		/// <param name="val">The value.</param>
		/// <param name="name">The name.</param>
		public void Add( int val, string name, List<string> customXmlPredefinedNames )
		{
			// Names the filter lists as custom are kept even if they are predefined XML names or
			// predefined characters.
			if ( !customXmlPredefinedNames.Contains( name ) )
			{
				if ( name == "amp" || name == "lt" || name == "gt" || name == "apos" || name == "quot" )
				{
					// not saving this entity
					return;
				}

				// Code points 38, 60, 62, 39 and 34 are skipped whatever their name. The cast to
				// ushort means only the low 16 bits are compared.
				if ( (ushort)val == 38 || (ushort)val == 60 || (ushort)val == 62 || (ushort)val == 39 || (ushort)val == 34 )
				{
					// not saving this entity
					return;
				}
			}

			Entity_v2 entity = new Entity_v2 { name = name, val = val };

			// no two instances of the same
			foreach ( Entity_v2 ent in this.chars )
			{
				if ( ent.val == entity.val )
				{
					return;
				}
			}

			chars.Add( entity );
		}

		internal void Save( XmlWriter config )
		{
			config.WriteStartElement( Tag_ImportedEntities );
			foreach ( Entity_v2 entity in this.chars )
			{
				config.WriteStartElement( Tag_ImportedEntitie );
				config.WriteAttributeString( Att_Name, entity.name );
				config.WriteAttributeString( Att_Value, entity.val.ToString() );
				config.WriteEndElement();
			}
			// Full end element keeps the closing tag explicit even when the collection is empty.
			config.WriteFullEndElement();
		}

		/// <summary>
		/// Returns null when the file has no ImportedEntities element. A value that is not an
		/// integer makes int.Parse throw. Load does not remove duplicates, unlike Add.
		/// </summary>
		internal static ImportedEntityCollection_v2 Load( XmlTextReader config )
		{
			ImportedEntityCollection_v2 collection = new ImportedEntityCollection_v2();

			if ( !config.ReadToFollowing( Tag_ImportedEntities ) )
			{
				return null;
			}

			// Reads node by node until the closing ImportedEntities tag. An element lacking either
			// attribute is skipped.
			while ( !( config.NodeType == XmlNodeType.EndElement && config.Name == Tag_ImportedEntities ) )
			{
				// loading values from file, create the new entity
				config.Read();
				if ( config.Name == Tag_ImportedEntitie )
				{
					if ( config.MoveToAttribute( Att_Name ) )
					{
						Entity_v2 entity = new Entity_v2 { name = config.Value };

						if ( config.MoveToAttribute( Att_Value ) )
						{
							entity.val = int.Parse( config.Value );

							collection.chars.Add( entity );
						}
					}
				}
			}
			return collection;
		}

		[Serializable]
		public class Entity_v2
		{
			// name of the entity
			public string name;

			// its value
			public int val;
		}
	}
}
