namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  /// <summary>
  /// Holds some organizational information for the projects where the team
  /// member is to do the work.
  /// </summary>
  public class LTOrganizationInfoSnapshot
  {
    public enum DefaultUnits
    {
      TotalWordCount,
      TotalCharacterCount,
      WeightedWordCount,
      WeightedCharacterCount
    }


    /// <summary>
    /// Projects are created with a default unit (word, character, weighted
    /// word/character count). PMs can override this later when it's time
    /// to pay.
    /// 
    /// If empty, the default unit wasn't configured on server at time of
    /// sync. We shouldn't show anything in this case. Also, if this code
    /// is inside a bigger UI framework, it shouldn't even show the related
    /// buttons.
    /// </summary>
    public readonly DefaultUnits DefaultUnit;


    /// <summary>
    /// Holds daily standard throughput for the team member, filtered for
    /// project activities.
    /// 
    /// If empty, data wasn't configured on server at time of sync. We
    /// shouldn't show anything in this case. Also, if this code is inside
    /// a bigger UI framework, it shouldn't even show the related buttons.
    /// </summary>
    public readonly LTDailyThroughput[] LinguistThroughput;


    /// <summary>
    /// Set together with DefaultUnit, which already names weighted or total counts, so the two can
    /// disagree.
    /// </summary>
    public readonly bool UseWeightedCounts;


    /// <summary>
    /// The throughput array is stored as given, not copied, so changes by the caller show through.
    /// </summary>
    public LTOrganizationInfoSnapshot(DefaultUnits defaultUnit, LTDailyThroughput[] linguistThroughput, bool useWeightedCounts)
    {
      DefaultUnit = defaultUnit;
      LinguistThroughput = linguistThroughput;
      UseWeightedCounts = useWeightedCounts;
    }
  }
}
