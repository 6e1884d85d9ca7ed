/*
 * Holds the registered DataType handlers and looks them up by word, by Type or by operator. Init
 * must be called after construction to add the five built-in types, each with operators fetched by
 * name from the operator collection. Each enum added through RegisterEnumType gets the "="
 * operator and uses its full name as its id. Every lookup scans the list in insertion order.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class TypeRegistry
    {
        private OperatorCollection operatorCollection;
        public List<DataType> DataTypeList { get; set; }

        public TypeRegistry(OperatorCollection operatorCollection)
        {
            DataTypeList = new List<DataType>();
            this.operatorCollection = operatorCollection;
        }

        public void Init()
        {
            DataTypeList.Add(new StringType(new List<Operator> { operatorCollection.GetOperator("Contains") }, "string"));
            DataTypeList.Add(new DateType(new List<Operator> { operatorCollection.GetOperator("=") }, "date"));
            DataTypeList.Add(new NumberType(new List<Operator> { operatorCollection.GetOperator("=") }, "number"));
            DataTypeList.Add(new BoolType(new List<Operator> { operatorCollection.GetOperator("=") }, "bool"));
            DataTypeList.Add(new EnumerableType(new List<Operator> { operatorCollection.GetOperator("Contains") }, "enumerable"));
        }

        public void RegisterEnumType(System.Type t)
        {
            DataTypeList.Add(new EnumType(new List<Operator>{operatorCollection.GetOperator("=")}, t, t.FullName));
        }

        public List<DataType> GetPossibleTypes(string word)
        {
            // Several types can accept the same word, so all matches are returned. EnumerableType
            // never matches here.
            var resultList = DataTypeList.Where(t => t.IsMyType(word)).ToList();
            return resultList;
        }

        public DataType GetDataType(System.Type type)
        {
            // The first match wins, so registration order decides between types that accept the
            // same Type. Built-ins added by Init come before enums registered afterwards.
            return DataTypeList.FirstOrDefault(t => t.IsMyType(type));
        }

        public List<DataType> GetPossibleTypesForOperator(Operator op)
        {
            // Returns each type whose operator list contains the given operator. An empty list
            // means no type accepts it.
            return DataTypeList.Where(t => t.CompatibleOperators.Contains(op)).ToList();
        }
    }
}
