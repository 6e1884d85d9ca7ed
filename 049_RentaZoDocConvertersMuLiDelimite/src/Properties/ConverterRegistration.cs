// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
// Files: the delimited text kinds no other filter takes (.txt is the plain text filter's, workbooks the XLSX filter's).
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MuLiDelimited;

[assembly: Converter(MuLiDelimitedConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter",
    SupportedFiles = "*.csv;*.tsv", IsBilingual = MuLiDelimitedConverter.IsBilingualConst, FilterConfigType = typeof(MuLiDelimitedConfig))]
