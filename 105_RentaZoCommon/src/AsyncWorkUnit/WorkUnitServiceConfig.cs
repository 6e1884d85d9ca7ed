/*
 * Settings for the work unit service: the number of worker threads and how long finished jobs are
 * kept before deletion.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RentaZo.Common.AsyncWorkUnit
{
    [Serializable]
    public class WorkUnitServiceConfig
    {
        [System.ComponentModel.Browsable(false)]
        public string DiscardFinishedJobAfterString
        {
            get
            {
                // Writes the duration as an XML duration string, for example "P3D" for the
                // three-day default; the TimeSpan field itself is excluded from XML.
                return System.Xml.XmlConvert.ToString(DiscardFinishedJobsAfter);
            }
            set
            {
                // An empty or null string sets the retention period to zero.
                DiscardFinishedJobsAfter = string.IsNullOrEmpty(value) ? TimeSpan.Zero : System.Xml.XmlConvert.ToTimeSpan(value);
            }
        }

        public static WorkUnitServiceConfig CreateDefault()
        {
            var ret = new WorkUnitServiceConfig();

            // Every default comes from the field initializers.
            return ret;
        }

        private static int GetDefaultNumberOfWorkerThreads()
        {
            var processorCount = Environment.ProcessorCount / 2;
            // Half the processor count, but at least 2: 8 cores give 4, and 3 cores give 1, which
            // is raised to 2.
            return processorCount <= 2 ? 2 : processorCount;
        }

        public int NumberOfWorkerThreads = GetDefaultNumberOfWorkerThreads();

        /// <summary>
        /// Finished jobs are automatically deleted after this duration
        /// </summary>
        /// <remarks>Do not serialize XML, because of rentaZo Server configuration wcf error (Required time period)</remarks>
        [XmlIgnore]
        public TimeSpan DiscardFinishedJobsAfter = TimeSpan.FromDays(3);                        
    }
}
