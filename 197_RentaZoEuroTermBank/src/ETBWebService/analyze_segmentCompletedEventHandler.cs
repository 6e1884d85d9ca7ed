using System.CodeDom.Compiler;

namespace RentaZo.EuroTermBank.ETBWebService;

[GeneratedCode("System.Web.Services", "4.6.1038.0")]
public delegate void analyze_segmentCompletedEventHandler(object sender, analyze_segmentCompletedEventArgs e);
