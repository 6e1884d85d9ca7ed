/*
 * Carries the reply of the getSubjects operation as a wrapped WCF message: the client's explicit
 * getSubjects returns this object, and its public getSubjects hands back only the return field.
 */
namespace RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3 {
    
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        [global::System.ServiceModel.MessageContractAttribute(WrapperName="getSubjectsResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
        public class getSubjectsResponse {
            
            /// <summary>
            /// The @ prefix lets the C# keyword serve as the field name, and the serialized element
            /// is named "return", unqualified.
            /// </summary>
            [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
            [global::System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
            public subject[] @return;
            
            /// <summary>
            /// Deserialization needs this parameterless constructor to create the object before
            /// filling the field.
            /// </summary>
            public getSubjectsResponse() {
            }
            
            /// <summary>
            /// Stores the given array, null included, without checking it.
            /// </summary>
            public getSubjectsResponse(subject[] @return) {
                this.@return = @return;
            }
        }
}
