using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("RentaZo.DocConverters.Wrapper")]
[assembly: AssemblyDescription("Sample word document conversion library, C#")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Bridarix")]
[assembly: AssemblyProduct("RentaZo.DocConverters.Wrapper")]
[assembly: AssemblyCopyright("Bridarix Ltd.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("BA28216C-ACF8-4A77-B9E0-FF245BBCE177")]
