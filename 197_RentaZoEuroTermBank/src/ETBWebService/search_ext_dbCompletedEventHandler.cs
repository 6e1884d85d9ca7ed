using System.CodeDom.Compiler;

namespace RentaZo.EuroTermBank.ETBWebService;

[GeneratedCode("System.Web.Services", "4.6.1038.0")]
public delegate void search_ext_dbCompletedEventHandler(object sender, search_ext_dbCompletedEventArgs e);
