/*
 * WCF service contract exposing six operations: listing languages and termbases, searching,
 * fetching an image, and getting pretty-print CSS and pretty-printed output. Each operation takes
 * one parameter object except GetPrettyPrintCss, which takes none.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace RentaZo.Termbase.Common.Server.MorphoWidget;

[ServiceContract(Namespace="http://bridarix.com/rentazo/v1")]
public interface IMorphoWidgetService
{
	[OperationContract]
	QTermLanguages ListQTermLanguages(ListQTermLanguagesParams param);

	[OperationContract]
	List<TermBaseInfo> ListTBs(ListTBsParams param);

	[OperationContract]
	SearchResult Search(SearchParams param);

	[OperationContract]
	TBImage GetImage(GetImageParams param);

	[OperationContract]
	string GetPrettyPrintCss();

	[OperationContract]
	string GetPrettyPrint(GetPrettyPrintParams param);
}
