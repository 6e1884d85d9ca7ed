/*
 * Selects the response parser for an add-in format name; GetForFormat returns one static instance
 * per format, so the same processor object serves every response of that format.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.QA.QAAddins;

using System;
using System.IO;

namespace RentaZo.QA
{
  public abstract class QAAddinResponseProcessor
  {
    private static readonly MQXliffResponseProcessor xliffProcessor = new MQXliffResponseProcessor();
    private static readonly XliffDocResponseProcessor xliffDocProcessor = new XliffDocResponseProcessor();

    public static QAAddinResponseProcessor GetForFormat(string format)
    {
      switch (format)
      {
        case "RentaZo-Xliff":
          return xliffProcessor;
        case "xliff:doc":
          return xliffDocProcessor;
        default:
          // Any format other than the two handled names is rejected.
          throw new ArgumentOutOfRangeException("format");
      }
    }

    public abstract void ProcessResponse(Stream stream, DocumentToExport originalDoc, IProgressContext progress, IQAAddinManagerContext addinManagerContext, QAAddins.QAAddinCheckResult checkResult);
  }
}
