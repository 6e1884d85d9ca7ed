// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MicrosoftVisioCharts;

[assembly: Converter(MicrosoftVisioChartsConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter",
    SupportedFiles = "*.vdx", FilterConfigType = typeof(MicrosoftVisioChartsConfig))]
