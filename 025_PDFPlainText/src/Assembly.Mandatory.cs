using System.Reflection;
using System.Runtime.InteropServices;

#region Mandatories.

[assembly: ComVisible( false )]
[assembly: AssemblyTitle("PDFPlainText")]
[assembly: AssemblyDescription("RentaZo PDF to Plain Text converter")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Company Ltd.")]
[assembly: AssemblyProduct("rentaZo Software")]
[assembly: AssemblyCopyright("")]



#endregion
