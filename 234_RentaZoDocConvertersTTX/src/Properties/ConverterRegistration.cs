// The filter's registration (in no part): DocumentConverterFactory (082) finds filters by this attribute on the
// RentaZo.DocConverters.*.dll files beside it (DocConverterNames.TTX2 names the class), and a configuration's ConverterName
// reads it. The TTX filter of this build is TTXConverter2 (110's slice); the older TTXConverter stays out (see the project).
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.TTX;

[assembly: Converter(TTXConverter2.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.TTX.TTXConverter2",
    SupportedFiles = "*.ttx", IsBilingual = TTXConverter2.IsBilingualConst, FilterConfigType = typeof(TTXConverterConfig))]
