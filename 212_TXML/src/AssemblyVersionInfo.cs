using System.Reflection;

[assembly: AssemblyVersion("12.7.22.0")]
[assembly: AssemblyFileVersion("12.7.22.0")]
[assembly: AssemblyInformationalVersion("12.7.22.0")]
