// The filter's registration (in no part): DocumentConverterFactory (082) finds filters by this attribute on the
// RentaZo.DocConverters.*.dll files beside it (DocConverterNames.Zip names the class); the examination also hands it
// archives under other names (082's zip probe).
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.ZipFilter;

[assembly: Converter(ZipFilter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.ZipFilter.ZipFilter",
    SupportedFiles = "*.zip", FilterConfigType = typeof(ZipFilterConfiguration))]
