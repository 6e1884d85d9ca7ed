using System;
using System.Collections;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// This class is needed to be able to serialize the used entities in the ntf file
	/// </summary>
	[Serializable]
	[XmlInclude( typeof( ImportedEntityCollection.Entity ) )]
	public class ImportedEntityCollection
	{
		// container for chars
		public ArrayList chars;

		public ImportedEntityCollection()
		{
			chars = new ArrayList();
		}

		/// <summary>
		/// Linear search that returns the first entry with this code point, or null when none
		/// matches.
		/// </summary>
		public string GetNameOfChar( int unicode )
		{
			for ( int i = 0; i < chars.Count; i++ )
			{
				if ( ( (Entity)chars[ i ] ).val == unicode )
				{
					return ( (Entity)chars[ i ] ).name;
				}
			}
			return null;
		}

		/// <summary>
		/// The five predefined XML entity names are skipped, since they need no declaration when
		/// saving.
		/// </summary>
		public void Add( int val, string name )
		{
			if ( name == "amp" || name == "lt" || name == "gt" || name == "apos" || name == "quot" )
			{
				// not saving this entity
				return;
			}

			Entity entity = new Entity();
			entity.name = name;
			entity.val = val;

			chars.Add( entity );
		}

		[Serializable]
		public class Entity
		{
			// name of the entity
			public string name;

			// its value
			public int val;
		}
	}
}
