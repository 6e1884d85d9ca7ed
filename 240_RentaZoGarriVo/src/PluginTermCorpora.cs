/*
 * Copies a term corpus's id, title and status from the API TermCorpus into a plain plugin object
 * through an explicit cast, with no checks or changes.
 */
using System;
using RentaZo.GarriVo.GarriVoAPI;

namespace RentaZo.GarriVo
{
    public class PluginTermCorpora
    {
        public String ID { get; set; }
        public String Name { get; set; }
        public String Status { get; set; }

        public static explicit operator PluginTermCorpora(TermCorpus apiTerm)
        {
            return new PluginTermCorpora()
            {
                ID = apiTerm.CorpusId,
                Name = apiTerm.Title,
                Status = apiTerm.Status
            };
        }
    }
}
