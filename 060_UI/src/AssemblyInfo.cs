using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("RentaZo.DocConverters.ChainedConverter.UI")]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyInformationalVersion("1.0.0.1_2a0046f")]
