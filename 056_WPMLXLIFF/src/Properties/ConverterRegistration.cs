// The filter's registration (in no part): DocumentConverterFactory (082) finds filters by this attribute on the
// RentaZo.DocConverters.*.dll files beside it (DocConverterNames.WPMLXLIFF names the class; the XLIFF filter's examination
// asks for it by that name for the files WPML wrote). It lists no files of its own: .xliff files go to the XLIFF filter.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.WPMLXLIFF;

[assembly: Converter(WPMLXLIFFConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.WPMLXLIFF.WPMLXLIFFConverter",
    SupportedFiles = "", IsBilingual = true, NoListing = true, FilterConfigType = typeof(WPMLXLIFFConfig))]
