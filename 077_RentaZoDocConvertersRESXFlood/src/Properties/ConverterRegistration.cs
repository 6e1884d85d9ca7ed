// The filter's registration (in no part): DocumentConverterFactory (082) finds filters by this attribute on the
// RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it. No file extension: .resx files are the RESX filter's (233); this older XML-based one is imported by choosing it.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.RESXFlood;

[assembly: Converter(RESXConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.RESXFlood.RESXConverter",
    SupportedFiles = "", FilterConfigType = typeof(RESXConfig))]
