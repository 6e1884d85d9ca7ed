using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Information about this assembly is defined by the following attributes. 
// Change them to the values specific to your project.
[assembly: AssemblyTitle(Constants.RENTAZO_TS_AUTO_UPDATE_SERVICEEXECUTABLETITLE)]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany(Constants.RENTAZO_COMPANYNAME)]
[assembly: AssemblyProduct(Constants.RENTAZO_PRODUCTNAME)]
[assembly: AssemblyCopyright("Copyright © 2003-2016 All Rights Reserved.")]
[assembly: AssemblyTrademark(Constants.RENTAZO_TRADEMARK)]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("910BE5CD-6182-417c-857F-D535BFC8D10C")]
