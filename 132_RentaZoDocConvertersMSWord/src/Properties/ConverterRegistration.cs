// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
// The supported files are those of the filter's description (MSWordConverter.ExtensionDescriptionConst).
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MSWord;

[assembly: Converter(MSWordConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.MSWord.MSWordConverter",
    SupportedFiles = "*.doc;*.rtf;*.bak;*.dot", FilterConfigType = typeof(MSWordConverterConfiguration))]
