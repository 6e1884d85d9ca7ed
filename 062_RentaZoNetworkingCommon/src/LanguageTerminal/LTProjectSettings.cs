/*
 * Serializable settings record holding daily throughput per role, one integer weight per match
 * category, and the choice of weight unit and weighting mode; warning 618 is switched off so
 * obsolete-use warnings stay silent in this file.
 */
using Bridarix.Utils;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using System;

#pragma warning disable 618
namespace RentaZo.Networking.Common.LanguageTerminal {
  [Serializable]
  [Obsolete("This class is for compatibility reasons only (for rentaZo clients with version greater than or equal to 7.8.150 and less than 8.0).")]
  public class LTProjectSettings {
    public enum Weights {
      Words,
      Characters
    }

    public enum Weightings {
      Weighted,
      Total
    }

    public int DailyThroughputReviewer1;
    public int DailyThroughputReviewer2;
    public int DailyThroughputTranslator;
    public bool IsDisplayingWorkerAvailabilityEnabled;

    public int Weight100;
    public int Weight50_74;
    public int Weight75_84;
    public int Weight85_94;
    public int Weight95_99;
    public int WeightContextMatch;
    public int WeightNoMatch;
    public int WeightRepetition;
    public int WeightXTranslated;

    /// <summary>
    /// Weight and Weighting start at their zero members, Words and Weighted, until assigned.
    /// </summary>
    public Weights Weight;
    public Weightings Weighting;
  }
}
#pragma warning restore 618
