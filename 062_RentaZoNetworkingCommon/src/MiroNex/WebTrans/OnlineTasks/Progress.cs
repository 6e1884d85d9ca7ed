/*
 * Three Int32 progress counts, for characters, segments and words, stored without range checks.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class Progress
    {
        /// <summary>
        /// The serialized member name follows the field name, so renaming it changes the contract.
        /// </summary>
        [DataMember]
        public readonly Int32 CharachterProgress;
        [DataMember]
        public readonly Int32 SegmentProgress;
        [DataMember]
        public readonly Int32 WordsProgress;

        public Progress(Int32 charachterProgress, Int32 segmentProgress, Int32 wordsProgress)
        { 
            CharachterProgress = charachterProgress;
            SegmentProgress = segmentProgress;
            WordsProgress = wordsProgress;
        }
    }
}
