// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames.HTML names the class); the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.HTML;

[assembly: Converter(HTMLConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.HTML.HTMLConverter",
    SupportedFiles = "*.html;*.htm;*.shtml;*.aspx;*.jsp;*.php;*.inc", FilterConfigType = typeof(HTMLFilterConfiguration))]

// The settings UI (112) sets the import type, an internal member of the configuration.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.DocConverters.HTML.UI")]
