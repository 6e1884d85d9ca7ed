using System;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.AddinAdapters
{
    /// <summary>
    /// A TM plug-in's hit in the program's form: a fuzzy hit on the program's segments, with the plug-in that gave it.
    /// </summary>
    public class TMPluginHit : IFuzzyHit
    {
        private readonly TMPluginEntry entry;

        public TMPluginHit(TMPluginEntry entry)
        {
            this.entry = entry;
        }

        public string PluginID { get; set; }
        public string PluginName { get; set; }

        public TMPluginEntry GetEntry()
        {
            return entry;
        }

        public int MatchRate { get; set; }
        public Roles Role { get; set; }
        public bool BelowFuzzyThreshold { get; set; }
        public NearExactFreckles NearExactFreckles { get; set; }
        public bool FragmentHit { get; set; }
        public int FragmentStart { get; set; }
        public int FragmentLength { get; set; }
        public DateTime LastModified { get; set; }
        public string UserName { get; set; }
        public Segment SourceSegment { get; set; }
        public Segment TargetSegment { get; set; }
        public Guid SourceResourceGuid { get; set; }
        public string SourceResourceName { get; set; }
        public TextCompareData TextCompareData { get; set; }
        public UnambiguityCheckResult Unambiguity { get; set; }
        public string Description { get; set; }

        public Segment GetText1
        {
            get { return SourceSegment; }
        }

        public Segment GetText2
        {
            get { return TargetSegment; }
        }

        public void ChangeFragmentLength(int newFragmentLength)
        {
            FragmentLength = newFragmentLength;
        }

        public IFuzzyHit Clone()
        {
            return (IFuzzyHit)MemberwiseClone();
        }
    }
}
