/*
 * Converts between the engine type enum and its short text tags, "tm" and "tm+", in both
 * directions.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Common
{
  public class TMEngineTypeConv
  {
    private const string TagOldTMEngine = "tm";
    private const string TagNGTMTMEngine = "tm+";
    public static String toString(TMEngineType value)
    {
      switch (value)
      {
        case TMEngineType.OldTMEngine:
          return TagOldTMEngine;
        case TMEngineType.NGTMEngine:
          return TagNGTMTMEngine;
        // Enum values without a tag give null.
        default:
          return null;
      }
    }
    public static TMEngineType? toEnum(String value)
    {
      switch (value)
      {
        case TagOldTMEngine:
          return TMEngineType.OldTMEngine;
        case TagNGTMTMEngine:
          return TMEngineType.NGTMEngine;
        // Matching is exact and case-sensitive, so "TM", "tm " or null all give null.
        default:
          return null;
      }
    }
  }
}
