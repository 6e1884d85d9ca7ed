/*
 * Stores the language elements of the search grammar by ID, together with a registry of data
 * types. Adding an element with an ID that already exists replaces the old one. Adding a Property
 * also sets its data type from the registry at that moment, so types must be registered before the
 * properties that use them. GetPossibleTypes lets every registered type try to parse the words at
 * a position and returns the types that succeed, without moving the position.
 */
using RentaZo.Common.FreeTextSearchLogic.Language;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    //This class handles all the language elements
    public class ElementRepository
    {
        public Dictionary<String, LanguageElement> elements;
        private List<DataType> typeRegistry;

        public void RegisterType(DataType type) { typeRegistry.Add(type); }

        /// <summary>
        /// First throws InvalidOperationException when no registered type has this ID.
        /// </summary>
        public DataType GetDataTypeById(string id) { return typeRegistry.First(t => t.ID == id); }

        public DataType GetDataType(Type type)
        {

            // Among the compatible types the lowest Priority wins: priorities 5 and 2 give the
            // type with 2. OrderBy is stable, so ties go to the earlier registration. Returns null
            // if no type is compatible.
            return typeRegistry.Where(t => t.IsCompatibleType(type)).OrderBy(ty => ty.Priority).FirstOrDefault();
        }

        public List<DataType> GetDataTypes()
        {
            // Returns the registry list itself, so a caller that changes it changes the registry.
            return typeRegistry;
        }

        public ElementRepository()
        {
            elements = new Dictionary<String, LanguageElement>();
            typeRegistry = new List<DataType>();
        }

        //Returns a language element cast into a specific type, or null if it is not of that type
        public T GetElement<T>(String id) where T : class
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown id. Only a type
            // mismatch produces null.
            return elements[id] as T;
        }

        public LanguageElement GetElement(String id)
        {
            return elements[id];
        }

        public List<Property> GetProperties()
        {
            return elements.Where(e => e.Value is Property).Select(ee => ee.Value as Property).ToList();
        }

        //Inserts a language element into the repository.
        public void AddElement(LanguageElement elem)
        {
            // A duplicate ID overwrites the earlier element instead of throwing.
            if (elements.ContainsKey(elem.ID))
                elements[elem.ID] = elem;
            else
                elements.Add(elem.ID, elem);

        }

        /// <summary>
        /// C# picks the overload from the compile-time type. A Property passed as a LanguageElement
        /// goes to the other overload and gets no data type.
        /// </summary>
        public void AddElement(Property elem)
        {
            if (elements.ContainsKey(elem.ID))
            {
                elements[elem.ID] = elem;
            }
            else
            {
                elements.Add(elem.ID, elem);

            }

            // GetDataType may return null, and that null is passed on unchanged.
            elem.SetDataType(GetDataType(elem.Type));
        }

        public void AddLocalizableTextKeys(params string[] locaKeys)
        {
            foreach (var k in locaKeys)
            {
                // Each key becomes a SpecialText element. A repeated key replaces its earlier
                // element.
                AddElement(new SpecialText(k));
            }
        }

        public IEnumerable<DataType> GetPossibleTypes(ref int pos, List<Word> words, Scope scope)
        {
            ParseState st = new ParseState();
            st.Phase = ParsePhase.ArgumentTest;
            List<DataType> result = new List<DataType>();
            int originalPost = pos;
            foreach (var t in typeRegistry)
            {
                // Every type starts parsing from the same position, because a successful Parse
                // advances pos.
                pos = originalPost;
                if (t.Parse(ref pos, words, scope, st))
                {
                    result.Add(t);
                }
            }

            // Restores pos so the caller sees it unchanged; this is only a trial, not a parse.
            pos = originalPost;
            return result.OrderBy(t => t.Priority);
        }
    }
}
