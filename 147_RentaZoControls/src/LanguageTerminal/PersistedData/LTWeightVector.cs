/*
 * Immutable set of nine byte weights, one per match band from no match through exact, context,
 * repetition and XTranslated. Each weight ranges from 0 to 255. The only constructor sets these
 * readonly fields, so the values are fixed once an instance is built.
 */
namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  public class LTWeightVector
  {
    public LTWeightVector(byte noMatch, byte match50_74, byte match75_84, byte match85_94, byte match95_99, byte exactMatch, byte contextMatch, byte repetition, byte xTranslated)
    {
      NoMatch = noMatch;
      Match50_74 = match50_74;
      Match75_84 = match75_84;
      Match85_94 = match85_94;
      Match95_99 = match95_99;
      ExactMatch = exactMatch;
      ContextMatch = contextMatch;
      Repetition = repetition;
      XTranslated = xTranslated;
    }


    public readonly byte NoMatch;
    public readonly byte Match50_74;
    public readonly byte Match75_84;
    public readonly byte Match85_94;
    public readonly byte Match95_99;
    public readonly byte ExactMatch;
    public readonly byte ContextMatch;
    public readonly byte Repetition;
    public readonly byte XTranslated;
  }
}
