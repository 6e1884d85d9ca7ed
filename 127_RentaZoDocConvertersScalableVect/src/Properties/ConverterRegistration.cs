// The filter's registration (in no part): DocumentConverterFactory (082) finds filters by this attribute on the
// RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.ScalableVectorGraphics;

[assembly: Converter(ScalableVectorGraphicsConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter",
    SupportedFiles = "*.svg", FilterConfigType = typeof(ScalableVectorGraphicsConfig))]
