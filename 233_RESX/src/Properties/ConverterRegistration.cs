// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
// ResXConverter holds no description constant: the text is the one the other RESX filter (077, RESXFlood) carries.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.RESX;

[assembly: Converter("ResX Files (*.resx)", ClassName = "RentaZo.DocConverters.RESX.ResXConverter",
    SupportedFiles = "*.resx", FilterConfigType = typeof(ResXFilterConfiguration))]
