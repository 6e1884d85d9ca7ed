/*
 * Keeps an ordered, XML-serializable list of entities and offers lookup by index or by name, plus
 * checks for codes shared by several entities. Entries added by name alone get code -1, and
 * negative codes are left out of every duplicate check. XmlInclude lets XmlSerializer handle the
 * untyped ArrayList's XMLEntity items.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.XML
{
	[Serializable()]
	[XmlInclude(typeof(XMLEntity))]
	public class XMLEntityList
	{
		public ArrayList entities;

		public XMLEntityList()
		{
			entities = new ArrayList();
		}

		/// <summary>
		/// Adds a name-only entity with code -1, unless an entity with this name already exists.
		/// </summary>
		public void addEntity(string name)
		{
            for (int a = 0; a < entities.Count; a++)
            {
                if (((XMLEntity)entities[a]).getName() == name)
                {
                    //dupla
                    return;
                }
            }
                entities.Add(new XMLEntity(name, -1));
            
		}

		/// <summary>
		/// Appends without any duplicate check, so the same name or code can occur more than once.
		/// </summary>
		public void addEntity(string name, string charvalue, int cod)
		{
			entities.Add(new XMLEntity(name, charvalue, cod));
		}

		public int getCount()
		{
			return entities.Count;
		}

		public XMLEntity getEntity(int i)
		{
			return (XMLEntity)entities[i];
		}

        /// <summary>
        /// Returns the code of the first entity with this name, or -1 when none matches. An entity
        /// stored with code -1 gives the same result as a missing name.
        /// </summary>
        public int getEntity(string name)
        {
            int cod = -1;
            for (int i = 0; i < entities.Count; i++)
            {
                if (((XMLEntity)entities[i]).getName() == name)
                {
                    cod = ((XMLEntity)entities[i]).getCod();
                    return cod;
                }
            }
            return cod;
        }

        /// <summary>
        /// Returns false as soon as a non-negative code repeats. For codes 3, -1, -1 and 5 it
        /// returns true, and for 3, 5, 3 it returns false when it reaches the second 3.
        /// </summary>
        public bool CheckConsistency()
        {
            ArrayList finds = new ArrayList();
           foreach (Object o in this.entities)
            {
                XMLEntity xe = o as XMLEntity;
                if (finds.Contains(xe.cod) && xe.cod>=0)
                return false;
                finds.Add(xe.cod);
            }
            return true;
        }

        /// <summary>
        /// The first pass records each non-negative code seen a second or later time. The second
        /// pass copies every entity carrying such a code, the first occurrence included. For codes
        /// 3, 5, 3 the result holds both entities with code 3.
        /// </summary>
        public XMLEntityList GetInconsistentEntities()
        {
            XMLEntityList ret = new XMLEntityList();
            ArrayList inconsistent = new ArrayList();
            ArrayList checkedalready = new ArrayList();
            foreach (Object o in this.entities)
            {
                XMLEntity xe = o as XMLEntity;
                if (!checkedalready.Contains(xe.cod) && xe.cod >= 0)
                    checkedalready.Add(xe.cod);
                else
                    if (xe.cod >= 0)
                        inconsistent.Add(xe.cod);
            }
            foreach (Object o in this.entities)
            {
                XMLEntity xe = o as XMLEntity;
                // Each copy reuses the name as its character value, and its code is non-negative,
                // so it is never marked as a tag.
                if (inconsistent.Contains(xe.cod) && xe.cod>=0)
                    ret.addEntity(xe.name, xe.name, xe.cod);

            }
            return ret;
        }
	}
	
}
