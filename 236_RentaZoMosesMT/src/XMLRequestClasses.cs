using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RentaZo.MosesMT
{

    /// <summary>
    /// Base of an XML-RPC call, contains the encoded value of &lt;methodName&gt;&lt;/methodName&gt;
    /// </summary>
    public abstract class MethodCall
    {
        /// <summary>
        /// Empty namespace keeps the element unqualified as the XML-RPC format expects.
        /// </summary>
        [XmlElement("methodName", Namespace = "")]
        public string Method { get; set; }
    }

    /// <summary>
    /// Contains encoded value of &lt;methodCall&gt;&lt;/methodCall&gt;
    /// </summary>
    [XmlRoot("methodCall", Namespace = "")]    
    public class Request: MethodCall
    {
        /// <summary>
        /// Contains encoded value of &lt;params&gt;&lt;/params&gt; &lt;params&gt;&lt;/params&gt;
        /// </summary>
        [XmlArray("params", Namespace = "")]
        [XmlArrayItem("param", Namespace = "")]
        public List<Param> Params { get; set; }

    }   

    /// <summary>
    /// One positional parameter; here it always holds a struct.
    /// </summary>
    public class Param
    {
        [XmlElement("value", Namespace = "")]
        public Value Value { get; set; }      
    }

    public class Value
    {
        /// <summary>
        /// Serializes as value/struct/member..., so the parameter is a named-member struct.
        /// </summary>
        [XmlArray("struct", Namespace = "")]
        [XmlArrayItem("member", Namespace = "")]
        public List<Member> Member { get; set; }        
    }

    public class Member
    {
        /// <summary>
        /// Member elements carry no explicit namespace and inherit the unqualified default from
        /// their parents.
        /// </summary>
        [XmlElement("name")]
        public string Name { get; set; }
        
        [XmlElement("value")]
        public MemberValue Value { get; set; }
        
    }

    public class MemberValue
    {
        /// <summary>
        /// The serializer picks the element name from ValueChoice when writing and sets ValueChoice
        /// when reading; both must be kept in step.
        /// </summary>
        [XmlChoiceIdentifier("ValueChoice")]
        [XmlElement("int", typeof(int), Namespace = "")]
        [XmlElement("i4", typeof(int), Namespace = "")]
        [XmlElement("string", typeof(string), Namespace = "")]
        [XmlElement("dateTime.iso8601", typeof(DateTime), Namespace = "")]
        [XmlElement("double", typeof(Double), Namespace = "")]
        [XmlElement("base64", typeof(String), Namespace = "")]
        [XmlElement("array", typeof(System.Collections.ArrayList), Namespace = "")]
        public Object Value { get; set; }


         #region Enumeration
        /// <summary>
        /// Member names (or their XmlEnum names) must match the XmlElement names above, since the
        /// choice identifier maps by name.
        /// </summary>
        public enum ValueType
        {
            @string,
            @int,
            i4,
            [XmlEnum("dateTime.iso8601")]
            datetime,
            @double,
            /// <summary>
            /// Declared as a string element, so base64 content is not decoded into bytes.
            /// </summary>
            @base64,
            array,
        }
        #endregion 

        #region Properties
        /// <summary>
        /// Excluded from the XML itself; it only tells the serializer which element to use for
        /// Value.
        /// </summary>
        [XmlIgnore]
        public virtual ValueType ValueChoice { get; set; }
        #endregion

    }

    /// <summary>
    /// Contains encoded value of &lt;methodResponse&gt;&lt;/methodResponse&gt;
    /// </summary>
    [XmlRoot("methodResponse", Namespace = "")]
    public class Response
    {
        /// <summary>
        /// Set only when the server returns a fault; Params is then empty or null.
        /// </summary>
        [XmlElement("fault", Namespace = "")]
        public Fault Fault { get; set; }

        /// <summary>
        /// Contains encoded value of &lt;params&gt;&lt;/params&gt; &lt;params&gt;&lt;/params&gt;
        /// </summary>
        [XmlElement("params", Namespace = "")]
        public List<ResponseParams> Params { get; set; }

    }

    public class ResponseParams
    {
        /// <summary>
        /// Contains encoded value of &lt;param&gt;&lt;/param&gt;
        /// </summary>
        [XmlElement("param", Namespace = "")]
        public ResponseParam Param { get; set; }
    }

    public class ResponseParam
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [XmlElement("value", Namespace = "")]
        public ResponseValue Value { get; set; }
    }

    public class ResponseValue
    {
        [XmlArray("struct", Namespace = "")]
        [XmlArrayItem("member", Namespace = "")]
        public List<Member> Member { get; set; }
    }
    

    /// <summary>
    /// Fault details arrive as a struct of named members, reusing Member.
    /// </summary>
    public class Fault
    {
        [XmlElement("value", Namespace = "")]
        public FaultValue Value { get; set; }
    }
    
    public class FaultValue
    {
        [XmlArray("struct", Namespace = "")]
        [XmlArrayItem("member", Namespace = "")]
        public List<Member> Member { get; set; }
    }
}
