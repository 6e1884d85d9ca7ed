// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Visio;

[assembly: Converter(VisioConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.Visio.VisioConverter",
    SupportedFiles = "*.vdx;*.vsd;*.vsdx;*.vsdm;*.vss;*.vssx;*.vssm;*.vtx;*.vstm;*.vdw;*.vst;*.vstx;*.vsx", FilterConfigType = typeof(VisioConfiguration))]
