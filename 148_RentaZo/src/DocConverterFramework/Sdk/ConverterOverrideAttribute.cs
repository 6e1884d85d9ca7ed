using System;

namespace RentaZo.DocConverterFramework.Sdk
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true, Inherited=false)]
	public class ConverterOverrideAttribute : System.Attribute
	{
		#region Properties
    // gets or sets the name of the baseconverter that needs to be overriden
    public string BaseConverterClassName { get; set; }
    
    // gets or sets the name of the CharBasedConverter class that can override the base converter
    public string OverrideClassName { get; set; }
    #endregion
	}
}
