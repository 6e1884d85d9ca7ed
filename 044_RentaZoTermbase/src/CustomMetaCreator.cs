/*
 * Turns the text of one imported field into termbase meta info objects, choosing the parse by the
 * runtime class of the matching meta definition. The constructor pairs each definition with its
 * class name once. CreateTBMetaInfo then looks the definition up by name and scope, parses the
 * value, and returns a list of TBMetaInfo. On bad input it returns null and sets the error code
 * and log level out parameters. Image values must name an existing file under the image directory,
 * and value-set text yields one entry per semicolon-separated item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;
using RentaZo.Termbase.General.Import;

namespace RentaZo.Termbase
{
  public class CustomMetaCreator
  {
    /// <summary>
    /// Built once in the constructor and only read afterwards; getMetaDef searches it for every
    /// call.
    /// </summary>
    private List<TBMetaDefinitionEx> tbMetaDefList;
    /// <summary>
    /// Base directory for relative image file names; null or empty means the current directory.
    /// </summary>
    private string imageDirPath;

    public CustomMetaCreator(List<TBMetaDefinition> tbMetaDefList, string imageDirPath)
    {
      // GetType().Name is the runtime class name, so a subclass of a known definition type carries
      // its own name and reaches the default branch of the switch below.
      this.tbMetaDefList = tbMetaDefList.Select(m => new TBMetaDefinitionEx(m, m.GetType().Name)).ToList();
      this.imageDirPath = imageDirPath;
    }

    public List<TBMetaInfo> CreateTBMetaInfo(string metaName, TBMetaScope metaScope, string value, out TBImportErrorCode errorCode, out TBImportLogLevel logLevel)
    {
      // Success defaults, overwritten only on the failure paths, which all return null.
      errorCode = TBImportErrorCode.NoError;
      logLevel = TBImportLogLevel.None;
      // First() throws InvalidOperationException when no definition has this name and scope; it is
      // not caught here.
      TBMetaDefinitionEx metaDef = getMetaDef(metaName, metaScope);

      List<TBPolymorphicValue> polyVals = new List<TBPolymorphicValue>();

      switch (metaDef.TypeName)
      {
        case "TBBooleanMetaDefinition":
          {
            bool val;
            // bool.TryParse accepts "true" or "false" in any casing with surrounding white space;
            // anything else is a type mismatch.
            if (!bool.TryParse(value, out val))
            {
              errorCode = TBImportErrorCode.MetaTypeMismatch;
              logLevel = TBImportLogLevel.Error;
              return null;
            }
            polyVals.Add(new TBBooleanValue(val));
            break;
          }
        case "TBCaseSenseMetaDefinition":
          {
            TBCaseSense val;
            if (!TermbaseFieldParser.TryParseStringToCaseSense(value, out val))
            {
              errorCode = TBImportErrorCode.InvalidMetaValue;
              logLevel = TBImportLogLevel.Error;
              return null;
            }
            polyVals.Add(new TBCaseSenseValue(val));
            break;
          }
        case "TBDateTimeMetaDefinition":
          {
            DateTime val;
            if (!TermbaseFieldParser.TryParseDateTime(value, out val))
            {
              errorCode = TBImportErrorCode.InvalidDateValue;
              logLevel = TBImportLogLevel.Error;
              return null;
            }
            polyVals.Add(new TBDateTimeValue(val));
            break;
          }
        case "TBFloatingPointMetaDefinition":
          {
            Double val;
            // Double.TryParse and int.TryParse below use the current culture, so "1,5" is a valid
            // floating-point value only where comma is the decimal separator.
            if (!Double.TryParse(value, out val))
            {
              errorCode = TBImportErrorCode.InvalidFloatingPointNumber;
              logLevel = TBImportLogLevel.Error;
              return null;
            }
            polyVals.Add(new TBFloatingPointValue(val));
            break;
          }
        case "TBImageMetaDefinition":
          {
            string imagePath = null;
            try
            {
              // If value is a rooted path, Path.Combine returns it unchanged, and the directory
              // check is what then rejects it.
              imagePath = Path.Combine(imageDirPath, value);

              if (!isInsideImageDir(imagePath) || !File.Exists(imagePath))
              {
                errorCode = TBImportErrorCode.CouldNotOpenImageFile;
                logLevel = TBImportLogLevel.Error;
                return null;
              }

              polyVals.Add(new TBImageValue(new TBSatelliteProxy<TBImage>(TBImage.FromFile(imagePath))));
            }
            catch (Exception)
            {
              // Invalid path characters, access errors and image load failures all map to the same
              // error code as a missing file.
              errorCode = TBImportErrorCode.CouldNotOpenImageFile;
              logLevel = TBImportLogLevel.Error;
              return null;
            }
            break;
          }
        case "TBIntegerMetaDefinition":
          {
            int val;
            if (!int.TryParse(value, out val))
            {
              errorCode = TBImportErrorCode.InvalidIntegerNumber;
              logLevel = TBImportLogLevel.Error;
              return null;
            }
            polyVals.Add(new TBIntegerValue(val));
            break;
          }
        case "TBIntegerVectorMetaDefinition":
          {
            int[] vals;
            if (!TermbaseFieldParser.TryParseIntArray(value, out vals))
            {
              errorCode = TBImportErrorCode.MetaInvalidIntVector;
              logLevel = TBImportLogLevel.Error;
              return null;
            }
            polyVals.Add(new TBIntegerVectorValue(vals));
            break;
          }
        case "TBPartialMatchMetaDefinition":
          {
            TBPartialMatch val;
            if (!TermbaseFieldParser.TryParseStringToPartialMatch(value, out val))
            {
              errorCode = TBImportErrorCode.InvalidMetaValue;
              logLevel = TBImportLogLevel.Error;
              return null;
            }
            polyVals.Add(new TBPartialMatchValue(val));
            break;
          }
        case "TBStringMetaDefinition":
          {
            polyVals.Add(new TBStringValue(value));
            break;
          }
        case "TBValueSetMetaDefinition":
          {
            // "red;Blue" with allowed values {"Red","Blue"} gives two items, each matched ignoring
            // case and stored with the allowed spelling, "Red" and "Blue", so two TBMetaInfo are
            // returned.
            string[] vals = value.Split(';');
            for (int i = 0; i < vals.Length; i++)
            {
              string item = vals[i];
              TBValueSetMetaDefinition tbVSMetaDef = (TBValueSetMetaDefinition)metaDef.Definition;
              var avVal = tbVSMetaDef.AllowedValues.FirstOrDefault(v => v.ToLower() == item.ToLower());
              // An item with no match, including an empty item from "a;;b", fails the whole value
              // rather than being skipped.
              if (!string.IsNullOrEmpty(avVal))
              {
                polyVals.Add(new TBStringValue(avVal));
              }
              else
              {
                errorCode = TBImportErrorCode.InvalidMetaValue;
                logLevel = TBImportLogLevel.Error;
                return null;
              }
            }
            break;
          }
        default:
          // Reached for any definition class name not listed above; this is thrown, not reported
          // through errorCode.
          throw new ArgumentException("Unsupported TBMetaDefinition type.");
      }

      // Both branches build one TBMetaInfo per parsed value with the same name and scope.
      if (polyVals.Count == 1)
      {
        var result = new List<TBMetaInfo>();
        result.Add(new TBMetaInfo(metaName, metaScope, polyVals[0]));
        return result;
      }
      else if (polyVals.Count > 1)
      {
        return polyVals
            .Select(polyVal => new TBMetaInfo(metaName, metaScope, polyVal))
            .ToList();
      }
      else
        return null;
    }

    /// <summary>
    /// Resolves both paths to full form and tests the prefix. The base gets a trailing separator so
    /// "C:\img" does not admit "C:\imgOther\a.png", while "C:\img\..\x.png" resolves to "C:\x.png"
    /// and fails.
    /// </summary>
    private bool isInsideImageDir(string path)
    {
      string baseDir = Path.GetFullPath(string.IsNullOrEmpty(imageDirPath) ? "." : imageDirPath);
      if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
        baseDir += Path.DirectorySeparatorChar;
      string fullPath = Path.GetFullPath(path);
      // Ignoring case means differently cased spellings of the base directory still match.
      return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
    }

    private TBMetaDefinitionEx getMetaDef(string name, TBMetaScope scope)
    {
      return tbMetaDefList
                       .Where(m => m.Definition.Scope == scope
                                && m.Definition.Name == name)
                        .First();
    }

    /// <summary>
    /// Pairs a definition with the class name captured at construction, which is the key of the
    /// switch in CreateTBMetaInfo.
    /// </summary>
    private class TBMetaDefinitionEx
    {
      public TBMetaDefinition Definition { get; set; }
      public string TypeName { get; set; }

      public TBMetaDefinitionEx(TBMetaDefinition tbMetaDefinition, string typeName)
      {
        Definition = tbMetaDefinition;
        TypeName = typeName;
      }
    }
  }
}
