// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames.SDLXLIFF names the class); the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.SDLXLIFF;

[assembly: Converter(SDLXLIFFConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter",
    SupportedFiles = "*.sdlxliff", IsBilingual = true, FilterConfigType = typeof(SDLXLIFFConfig))]
