// The filter's registration, written from its callers (no part holds it): DocumentConverterFactory (082) finds filters by
// this attribute on the RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it.
// The tagger reads no file of its own: it offers no extension and is not listed among the file types.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.RegexTagger;

[assembly: Converter("Regex Tagger", ClassName = "RentaZo.DocConverters.RegexTagger.RegexConverter",
    SupportedFiles = "", NoListing = true, FilterConfigType = typeof(RegexFilterConfiguration))]
