using System.CodeDom.Compiler;

namespace RentaZo.EuroTermBank.ETBWebService;

[GeneratedCode("System.Web.Services", "4.6.1038.0")]
public delegate void get_entry_ext_dbCompletedEventHandler(object sender, get_entry_ext_dbCompletedEventArgs e);
