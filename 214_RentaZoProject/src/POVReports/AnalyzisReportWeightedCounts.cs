/*
 * Turns raw source counts into weighted counts, where a weight is the percentage of a count that
 * is charged. One overload weights a single ReportItem by one integer weight and records that
 * weight. The other sums ten match categories of an AnalysisReportItem, each at its own weight
 * from a WeightConfig, and leaves Weight at its default of 0. Both divide by 100 in double
 * arithmetic, so results keep fractions.
 */
namespace RentaZo.Project.POVReports;
using RentaZo.Common;

public class AnalyzisReportWeightedCounts
{
    /// <summary>
    /// Percentage behind a single-item result; stays 0 when the result is built from a
    /// WeightConfig.
    /// </summary>
    public int Weight = 0;
    public double WeightedCharCount = 0;
    public double WeightedWordCount = 0;	
    public double WeightedNonAsianWordCount = 0;	
    public double WeightedAsianCharCount = 0;	

    /// <summary>
    /// Each field is count * weight / 100; e.g. 200 source words at weight 75 give 150.0, and
    /// weight 0 gives 0 in every field. Converting the count to double before multiplying keeps
    /// large products from overflowing int.
    /// </summary>
    public static AnalyzisReportWeightedCounts GetWeightedCounts(ReportItem item, int weight)
    {
        AnalyzisReportWeightedCounts res = new AnalyzisReportWeightedCounts();    
        res.Weight = weight;
        res.WeightedCharCount = ((double)item.SourceCharCount * weight) / 100;
        res.WeightedWordCount = ((double)item.SourceWordCount * weight) / 100;
        res.WeightedNonAsianWordCount = ((double)item.SourceNonAsianWordCount * weight) / 100;
        res.WeightedAsianCharCount = ((double)item.SourceAsianCharCount * weight) / 100;
        return res;
    }
    /// <summary>
    /// Sums XTranslated, TMHits101, TMRepetition, TMHits100, TMHits95_99, TMHits85_94, TMHits75_84,
    /// TMHits50_74, TMNoHits and MachineTranslated, each count times its own weight, then divides
    /// by 100. For example, 100 TMNoHits words at weight 100 plus 100 TMHits100 words at weight 30
    /// give (10000 + 3000) / 100 = 130.0 weighted words. Config weights are converted to double
    /// here, while the single-item overload receives them already cast to int by its caller.
    /// </summary>
    public static AnalyzisReportWeightedCounts GetWeightedCounts(AnalysisReportItem report, WeightConfig weightConfig)
    {
        AnalyzisReportWeightedCounts res = new AnalyzisReportWeightedCounts();
        res.WeightedCharCount = ((report.XTranslated.SourceCharCount * (double)weightConfig.XTranslated) + (report.TMHits101.SourceCharCount * (double)weightConfig.TMHits101) 
                        + (report.TMRepetition.SourceCharCount * (double)weightConfig.TMRepetition) + (report.TMHits100.SourceCharCount * (double)weightConfig.TMHits100) 
                        + (report.TMHits95_99.SourceCharCount * (double)weightConfig.TMHits95_99) + (report.TMHits85_94.SourceCharCount * (double)weightConfig.TMHits85_94)
                        + (report.TMHits75_84.SourceCharCount * (double)weightConfig.TMHits75_84) + (report.TMHits50_74.SourceCharCount * (double)weightConfig.TMHits50_74)
                        + (report.TMNoHits.SourceCharCount * (double)weightConfig.TMNoHits) + (report.MachineTranslated.SourceCharCount * (double)weightConfig.MachineTranslated)) / 100;
        res.WeightedWordCount = ((report.XTranslated.SourceWordCount * (double)weightConfig.XTranslated) + (report.TMHits101.SourceWordCount * (double)weightConfig.TMHits101) 
                        + (report.TMRepetition.SourceWordCount * (double)weightConfig.TMRepetition) + (report.TMHits100.SourceWordCount * (double)weightConfig.TMHits100) 
                        + (report.TMHits95_99.SourceWordCount * (double)weightConfig.TMHits95_99) + (report.TMHits85_94.SourceWordCount * (double)weightConfig.TMHits85_94)
                        + (report.TMHits75_84.SourceWordCount * (double)weightConfig.TMHits75_84) + (report.TMHits50_74.SourceWordCount * (double)weightConfig.TMHits50_74)
                        + (report.TMNoHits.SourceWordCount * (double)weightConfig.TMNoHits) + (report.MachineTranslated.SourceWordCount * (double)weightConfig.MachineTranslated)) / 100;
        res.WeightedNonAsianWordCount = ((report.XTranslated.SourceNonAsianWordCount * (double)weightConfig.XTranslated) + (report.TMHits101.SourceNonAsianWordCount * (double)weightConfig.TMHits101) 
                        + (report.TMRepetition.SourceNonAsianWordCount * (double)weightConfig.TMRepetition) + (report.TMHits100.SourceNonAsianWordCount * (double)weightConfig.TMHits100) 
                        + (report.TMHits95_99.SourceNonAsianWordCount * (double)weightConfig.TMHits95_99) + (report.TMHits85_94.SourceNonAsianWordCount * (double)weightConfig.TMHits85_94)
                        + (report.TMHits75_84.SourceNonAsianWordCount * (double)weightConfig.TMHits75_84) + (report.TMHits50_74.SourceNonAsianWordCount * (double)weightConfig.TMHits50_74)
                        + (report.TMNoHits.SourceNonAsianWordCount * (double)weightConfig.TMNoHits) + (report.MachineTranslated.SourceNonAsianWordCount * (double)weightConfig.MachineTranslated)) / 100;
        res.WeightedAsianCharCount = ((report.XTranslated.SourceAsianCharCount * (double)weightConfig.XTranslated) + (report.TMHits101.SourceAsianCharCount * (double)weightConfig.TMHits101) 
                        + (report.TMRepetition.SourceAsianCharCount * (double)weightConfig.TMRepetition) + (report.TMHits100.SourceAsianCharCount * (double)weightConfig.TMHits100) 
                        + (report.TMHits95_99.SourceAsianCharCount * (double)weightConfig.TMHits95_99) + (report.TMHits85_94.SourceAsianCharCount * (double)weightConfig.TMHits85_94)
                        + (report.TMHits75_84.SourceAsianCharCount * (double)weightConfig.TMHits75_84) + (report.TMHits50_74.SourceAsianCharCount * (double)weightConfig.TMHits50_74)
                        + (report.TMNoHits.SourceAsianCharCount * (double)weightConfig.TMNoHits)+ (report.MachineTranslated.SourceAsianCharCount * (double)weightConfig.MachineTranslated)) / 100;
        return res;
    }
}
