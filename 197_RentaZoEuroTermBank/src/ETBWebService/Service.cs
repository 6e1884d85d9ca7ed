using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace RentaZo.EuroTermBank.ETBWebService
{
	/// <summary>
	/// SOAP client of the term bank web service. Url must be set (the plug-in sets it from
	/// Settings.Url) before a call is made. Every call carries the account's user name and
	/// password hash.
	/// </summary>
	[WebServiceBinding(Name = "ServiceSoap", Namespace = Ns)]
	public class Service : SoapHttpClientProtocol
	{
		private const string Ns = "http://tempuri.org/";

		/// <summary>Returns a positive number when the account is accepted.</summary>
		[SoapDocumentMethod(Ns + "login", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public int login(string uname, string pwd)
		{
			return (int)Invoke("login", new object[] { uname, pwd })[0];
		}

		/// <summary>Returns the hits as results/result_item XML; empty when the login has lapsed.</summary>
		[SoapDocumentMethod(Ns + "search", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string search(string uname, string pwd, string search_text, bool searchInTerm, bool searchInMeaning, bool searchInDefinition, bool searchInExact, string term_language, string subject, string term_type, string normative_authorization, string target_language, int search_type, bool rankOnly)
		{
			return (string)Invoke("search", new object[] { uname, pwd, search_text, searchInTerm, searchInMeaning, searchInDefinition, searchInExact, term_language, subject, term_type, normative_authorization, target_language, search_type, rankOnly })[0];
		}

		/// <summary>Returns the entry as a TBX termEntry.</summary>
		[SoapDocumentMethod(Ns + "get_entry_with_id", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string get_entry_with_id(string uname, string pwd, long entry_id)
		{
			return (string)Invoke("get_entry_with_id", new object[] { uname, pwd, entry_id })[0];
		}

		/// <summary>Returns the segment with each term found marked as a term element holding its hits.</summary>
		[SoapDocumentMethod(Ns + "analyze_segment", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode analyze_segment(string uname, string pwd, string segment, string term_language, string target_language, string subject)
		{
			return (XmlNode)Invoke("analyze_segment", new object[] { uname, pwd, segment, term_language, target_language, subject })[0];
		}
	}
}
