/*
 * Pairs a project activity with a daily amount. The activity values are 1000, 2000 and 3000, so a
 * default-constructed instance has Activity 0, which matches no named member.
 */
namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  public class LTDailyThroughput
  {
    public enum ProjectActivities
    {
      Translator  = 1000,
      Reviewer1   = Translator + 1000,
      Reviewer2   = Reviewer1 + 1000
    };


    public LTDailyThroughput() { }


    public LTDailyThroughput(ProjectActivities activity, int amount)
    {
      Activity = activity;
      Amount = amount;
    }


    /// <summary>
    /// Returns a new array on each call: Translator 2500, Reviewer1 and Reviewer2 4000 each.
    /// </summary>
    public static LTDailyThroughput[] GetDefaultSettings()
    {
      return new LTDailyThroughput[]
      {
        new LTDailyThroughput(ProjectActivities.Translator, 2500),
        new LTDailyThroughput(ProjectActivities.Reviewer1, 4000),
        new LTDailyThroughput(ProjectActivities.Reviewer2, 4000)
      };
    }


    public ProjectActivities Activity;
    public int Amount;
  }
}
