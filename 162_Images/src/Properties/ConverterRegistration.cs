// The filter's registration, written from its callers (no part holds it): DocumentConverterFactory (082) finds filters by
// this attribute on the RentaZo.DocConverters.*.dll files beside it; IsImage makes its extensions the ones embedded
// images are extracted for (082's SupportedExtensionsForEmbeddedImages, read by the DOCX filter's examination).
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Images;

[assembly: Converter(ImagesConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.Images.ImagesConverter",
    SupportedFiles = "*.bmp;*.dib;*.gif;*.jpg;*.jpeg;*.jpe;*.jif;*.jfif;*.jfi;*.png;*.tif;*.tiff", IsImage = true,
    FilterConfigType = typeof(ImagesConfig))]
