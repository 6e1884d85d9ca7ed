/*
 * A Systran profile, identified by code and name, with an optional source and target language. It
 * can be XML-serialized, and unknown XML elements are carried along in
 * __forwardCompatibleElements.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.SystranMT
{
    public class Profile
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        
        public string Code;
        public string Name;
        public string Source;
        public string Target;

        private Profile() { }

        public Profile(string code, string name, string source = null, string target = null)
        {
            this.Code = code;
            this.Name = name;
            this.Source = source;
            this.Target = target;
        }

        public bool Equals(Profile obj)
        {
            if (obj == null) return false;
            // All four fields must match. GetHashCode uses only Code, which stays consistent
            // because equal profiles always share a Code.
            return obj.Code.Equals(Code) && obj.Name.Equals(Name) && obj.Source == Source && obj.Target == Target;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Profile);
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }
    }
}
