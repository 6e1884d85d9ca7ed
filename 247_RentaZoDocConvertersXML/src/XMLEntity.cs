/*
 * Stores one named entity with an integer code and an optional character value. Its public fields
 * and empty constructor let XmlSerializer write and read it.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.XML
{
	[Serializable()]
	public class XMLEntity
	{
		public string name;
		public int cod;
		public string charvalue;
		public bool tag;
		

		public XMLEntity()
		{
		}
		
        public XMLEntity(string name, int cod)
		{
			this.name = name;
			this.cod = cod;
			tag = false;
		}

		public XMLEntity(string name, string charvalue, int cod)
		{
			this.name = name;
			this.charvalue = charvalue;
			this.cod = cod;
			tag = false;
			// A code of -2 marks the entity as a tag; every other code leaves tag false.
			if(cod == -2)
			{
				tag = true; 
			}
		}

		public string getName()
		{
			return name;
		}

		public bool isTag()
		{
			return tag;
		}

		public int getCod()
		{
			return cod;
		}


		public string getCharValue()
		{
			return charvalue;
		}



	}
}
