/*
 * Declares a data contract class whose two integer fields are each serialized through their
 * DataMember attribute.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
namespace RentaZo.TranslationMemory.Common {
    [DataContract()]
    public class TestClass2 {

        [DataMember()]
        public int A;

        [DataMember()]
        public int B;
    }
}
