/*
 * Defines a three-state formatting flag and a helper that returns the folder
 * IOHelper.GetUniqueSubfolder gives for the TempPathHelper temporary path and the name "ODTTmp".
 */
using System.Data.Common;
using System.IO.Abstractions;
using System.Security.Cryptography;
using Bridarix.Utils;

using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Tables;
using System.Data.SqlTypes;

namespace RentaZo.DocConverters.ODT
{
  internal class ODTCommon
  {
    internal enum FormatingType
    {
      Undetermined = 0,
      Off = 1,
      On = 2
    }

    internal static string GetTempraryFolderPath() {
      string tmpPath = TempPathHelper.GetTempPathC();
      return IOHelper.GetUniqueSubfolder(tmpPath,"ODTTmp");
    }
  }
}
