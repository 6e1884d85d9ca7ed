/*
 * Holds three progress counters, for characters, segments and words, as DataContract members; the
 * constructor stores them as given with no range check, so negative values pass straight through.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class Progress
    {
        [DataMember]
        public int CharachterProgress { get; private set; }
        [DataMember]
        public int SegmentProgress { get; private set; }
        [DataMember]
        public int WordsProgress { get; private set; }

        public Progress(int charachterProgress, int segmentProgress, int wordsProgress)
        {
            CharachterProgress = charachterProgress;
            SegmentProgress = segmentProgress;
            WordsProgress = wordsProgress;
        }
    }
   
}
